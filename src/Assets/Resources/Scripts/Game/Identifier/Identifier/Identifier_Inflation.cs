/// <summary>
/// Configures Inflation as a buff of the magic kind rather than a unit. It overrides no weapon
/// table and attaches only AbilityInflation and MagicInflation. Its name and explanation come from
/// the Inflation text keys.
/// </summary>
public class IdentifierInflation : Identifier
{
    protected override void SetType()
    {
        type = Type.Inflation;
        kind = Kind.Magic;
        category = Category.Buff;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityInflation>();
        gameObject.AddComponent<MagicInflation>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierInflation_GetNameTextType;
    }

    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierInflation_GetExplanationTextType;
    }
}
