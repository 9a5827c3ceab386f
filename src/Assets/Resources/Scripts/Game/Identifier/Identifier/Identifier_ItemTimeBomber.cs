/// <summary>
/// Configures ItemTimeBomber as an item in the install category. AnimatorItem is its sole added
/// component, and only the name text key is overridden.
/// </summary>
public class IdentifierItemTimeBomber : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemTimeBomber;
        kind = Kind.Item;
        category = Category.Install;
    }

    protected override void AttachChildComponents()
    {
        gameObject.AddComponent<AnimatorItem>();
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemTimeBomber_GetNameTextType;
    }
}
