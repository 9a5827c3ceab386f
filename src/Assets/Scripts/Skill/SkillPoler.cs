/// <summary>
/// Archer variant whose firing uses fields inherited from SkillArcher. It shoots the Skill01 weapon
/// from this unit at the inherited target, logs the damage and ends at once.
/// </summary>
public class SkillPoler : SkillArcher
{
    public SkillPoler()
    {
    }
    
    protected override void SetType()
    {
        type = Type.Poler;
    }
    
    public override TextType GetNameTexType()
    {
        return TextType.SkillPoler_GetNameTexType;
    }

    protected override void OnFire()
    {
        if (weaponManager == null || identifier == null || identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        WeaponManager.ReturnValue returnValue = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue);

        playLogger.LogAttack(identifier, returnValue.damage);

        state = State.End;
    }
}
