/// <summary>
/// Defines ItemPortal as an item that borrows the Portal illustration and, alone among these items,
/// sets no category.
/// </summary>
public class IdentifierItemPortal : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemPortal;
        kind = Kind.Item;
        illustrationType = Type.Portal;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemPortal_GetNameTextType;
    }
}
