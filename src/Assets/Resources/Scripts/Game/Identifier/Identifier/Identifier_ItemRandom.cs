/// <summary>
/// Defines ItemRandom as an item in the buff category that adds no components and supplies only a
/// name text key.
/// </summary>
public class IdentifierItemRandom : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemRandom;
        kind = Kind.Item;
        category = Category.Buff;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemRandom_GetNameTextType;
    }
}
