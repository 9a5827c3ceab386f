/// <summary>
/// Marks ItemAttack as an item in the buff category that adds no components and supplies only a
/// name text key.
/// </summary>
public class IdentifierItemAttack : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemAttack;
        kind = Kind.Item;
        category = Category.Buff;
    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemAttack_GetNameTextType;
    }
}
