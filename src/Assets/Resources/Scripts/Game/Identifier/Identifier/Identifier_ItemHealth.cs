/// <summary>
/// Defines ItemHealth as an item in the buff category with no extra components, returning only its
/// name text key.
/// </summary>
public class IdentifierItemHealth : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemHealth;
        kind = Kind.Item;
        category = Category.Buff;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemHealth_GetNameTextType;
    }
}
