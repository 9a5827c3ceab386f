/// <summary>
/// Configures ItemHider as an item in the install category that adds an AnimatorItem component and
/// returns its own name text key.
/// </summary>
public class IdentifierItemHider : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemHider;
        kind = Kind.Item;
        category = Category.Install;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AnimatorItem>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemHider_GetNameTextType;
    }
}
