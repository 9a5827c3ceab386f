/// <summary>
/// Defines ItemLandmineRobot as an item in the install category that adds no components, unlike the
/// install items built on AnimatorItem.
/// </summary>
public class IdentifierItemLandmineRobot : Identifier
{
    protected override void SetType()
    {
        type = Type.ItemLandmineRobot;
        kind = Kind.Item;
        category = Category.Install;

    }

    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierItemLandmineRobot_GetNameTextType;
    }
}
