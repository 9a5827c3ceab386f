/// <summary>
/// Defines ItemShadowNinja as the item in the defence category, adding no components and returning
/// only its name text key.
/// </summary>
public class IdentifierItemShadowNinja : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemShadowNinja;
        kind = Kind.Item;
        category = Category.Defence;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemShadowNinja_GetNameTextType;
    }
}
