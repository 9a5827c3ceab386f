/// <summary>
/// Configures ItemShover as an item in the install category. AnimatorItem is its sole added
/// component, and only the name text key is overridden.
/// </summary>
public class IdentifierItemShover : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemShover;
        kind = Kind.Item;
        category = Category.Install;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AnimatorItem>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemShover_GetNameTextType;
    }
}
