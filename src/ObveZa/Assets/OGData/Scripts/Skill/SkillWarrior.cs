/// <summary>
/// Variant of SkillArcher that sets type Warrior and, when fired, immediately shoots the Skill01
/// weapon from this unit at the inherited identifierTarget, logs the returned damage and ends the
/// action.
/// </summary>
public class SkillWarrior : SkillArcher
{
    ////////////////////////////////////////////////// constructor-destructor

    public SkillWarrior()
    {
    }
    
    ////////////////////////////////////////////////// public, protected function

    protected override void SetType()
    {
        type = Type.Warrior;
    }

    protected override void OnFire()
    {
        WeaponManager.ReturnValue findReturnValue = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        playLogger.LogAttack(identifier, findReturnValue.damage);

        state = State.End;
    }
}
