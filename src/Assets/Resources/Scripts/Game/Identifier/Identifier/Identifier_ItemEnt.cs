/// <summary>
/// Configures ItemEnt as an item in the install category whose only added component is
/// AnimatorItem. It supplies a name text key but no explanation override.
/// </summary>
public class IdentifierItemEnt : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemEnt;
        kind = Kind.Item;
        category = Category.Install;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AnimatorItem>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemEnt_GetNameTextType;
    }
}
