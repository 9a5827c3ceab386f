/// <summary>
/// Derives from IdentifierChicken and overrides its type, category, child components and name key
/// with Lamb's own. It inherits every other member unchanged.
/// </summary>
public class IdentifierLamb : IdentifierChicken
{
    protected override void SetType()
    {
        type = Type.Lamb;
        kind = Kind.Unit;
        category = Category.Summon;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AbilityLamb>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierLamb_GetNameTextType;
    }
}
