/// <summary>
/// Defines ItemMove as an item in the buff category with no extra components, returning only its
/// name text key.
/// </summary>
public class IdentifierItemMove : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemMove;
        kind = Kind.Item;
        category = Category.Buff;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemMove_GetNameTextType;
    }
}
