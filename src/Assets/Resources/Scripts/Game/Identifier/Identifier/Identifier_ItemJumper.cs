/// <summary>
/// Defines ItemJumper as an item in the move category with no extra components and only a name text
/// key.
/// </summary>
public class IdentifierItemJumper : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemJumper;
        kind = Kind.Item;
        category = Category.Move;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemJumper_GetNameTextType;
    }
}
