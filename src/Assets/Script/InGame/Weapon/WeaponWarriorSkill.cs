/// <summary>
/// WeaponWarrior's shot, differing only in its WarriorSkill type.
/// </summary>
public class WeaponWarriorSkill : WeaponWarrior
{
	#region Overide public methods
	protected override void SetType()
	{
		type = Type.WarriorSkill;
	}
	#endregion Overide public methods
};
