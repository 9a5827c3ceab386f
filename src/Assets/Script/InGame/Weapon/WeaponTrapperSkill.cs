/// <summary>
/// Reuses WeaponGrenade with the TrapperSkill type and a speed of 80.
/// </summary>
public class WeaponTrapperSkill : WeaponGrenade
{
	#region Overide public methods
	protected override void SetType()
	{
		type = Type.TrapperSkill;
	}
	
	protected override void OnInit()
	{
		speed = 80.0f;
	}
	#endregion Overide public methods
};
