/// <summary>
/// Defines a summon-category unit of type HongGildongDummy that borrows the HongGildong
/// illustration. Its weapon table maps Normal01 to Warrior, Normal02 to HongGildong and Skill01 to
/// IgnoreBuffNotDamageText. It reports itself as a token with a fast die action. It returns
/// HongGildongAttack as its attack effect and HongGildongSkill as its die effect.
/// AbilityHongGildongDummy is its only added child component.
/// </summary>
public class IdentifierHongGildongDummy : Identifier
{
    protected override void SetType()
    {
        type = Type.HongGildongDummy;
        kind = Kind.Unit;
        illustrationType = Type.HongGildong;
        category = Category.Summon;
    }

    protected override void SetWeaponType()
    {
        weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
        weaponTypes.Add(Weapon.Kind.Normal02, Weapon.Type.HongGildong);
        weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffNotDamageText);
    }

    public override bool IsToken()
    {
        return true;
    }

    public override Effect.Type GetAttackEffect()
    {
        return Effect.Type.HongGildongAttack;
    }

    public override Effect.Type GetDieEffect()
    {
        return Effect.Type.HongGildongSkill;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityHongGildongDummy>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierHongGildongDummy_GetNameTextType;
    }

    public override bool IsFastDieAction()
    {
        return true;
    }
}
