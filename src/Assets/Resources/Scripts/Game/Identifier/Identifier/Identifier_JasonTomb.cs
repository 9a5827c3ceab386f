/// <summary>
/// Defines the JasonTomb summon token, which adds no weapon entries and keeps its own owner id.
/// That id starts at -1 until SetOwnerId stores one, and GetOwnerId returns it. It overrides
/// AttachComponents rather than AttachChildComponents. The override lists the animator, the action
/// manager, the damage and die actions, the aimer, its ability, skill and birth components, and a
/// PositionCorrector.
/// </summary>
public class IdentifierJasonTomb : Identifier
{
    protected override void SetType()
    {
        type = Type.JasonTomb;
        kind = Kind.Unit;
        category = Category.Summon;
    }

    protected override void SetWeaponType()
    {
    }

    public override bool IsToken()
    {
        return true;
    }

    public override int GetOwnerId() { return ownerId; }
    public override void SetOwnerId(int theOwnerId) { ownerId = theOwnerId; }
    int ownerId = -1;

    protected override void AttachComponents()
    {
        gameObject.AddComponent<AnimatorUnit>();
        gameObject.AddComponent<ActionManager>();
        gameObject.AddComponent<DamageAction>();
        gameObject.AddComponent<DieAction>();
        gameObject.AddComponent<AimerUnit>();
        gameObject.AddComponent<AbilityJasonTomb>();
        gameObject.AddComponent<SkillJasonTomb>();
        gameObject.AddComponent<BirthJasonTomb>();
        gameObject.AddComponent<PositionCorrector>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierJasonTomb_GetNameTextType;
    }
}
