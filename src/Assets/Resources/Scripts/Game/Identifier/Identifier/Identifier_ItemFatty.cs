/// <summary>
/// Configures ItemFatty as an item in the install category that, unlike ItemEnt or ItemHider,
/// attaches no AnimatorItem.
/// </summary>
public class IdentifierItemFatty : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemFatty;
        kind = Kind.Item;
        category = Category.Install;
    }
    
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemFatty_GetNameTextType;
    }
}
