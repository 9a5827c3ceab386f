/// <summary>
/// Holds an x,y grid position, which is -1,-1 until set, and converts to and from a single map
/// index through MapManager's GetX, GetY and GetMapIndex. PlusX, PlusY and PlusMapIndex return
/// offset results without changing the stored position. PlusMapIndex treats another Coordinate as
/// the offset.
/// </summary>
public class Coordinate
{
    private int x = -1;
    private int y = -1;

    public Coordinate()
    {

    }

    public Coordinate(int theX, int theY)
    {
        SetCoordinate(theX, theY);
    }

    public Coordinate(int mapIndex)
    {
        SetCoordinate(mapIndex);
    }

    public int X
    {
        get { return x; }
    }

    public int Y
    {
        get { return y; }
    }

    public void SetCoordinate(int mapIndex)
    {
        x = MapManager.GetX(mapIndex);
        y = MapManager.GetY(mapIndex);
    }

    public void SetCoordinate(int theX, int theY)
    {
        x = theX;
        y = theY;
    }

    public int PlusX(int value)
    {
        return x + value;
    }

    public int PlusY(int value)
    {
        return y + value;
    }

    public int GetMapIndex()
    {
        return MapManager.GetMapIndex(x, y);
    }

    public int PlusMapIndex(Coordinate value)
    {
        return MapManager.GetMapIndex(PlusX(value.X), PlusY(value.Y));
    }
}
