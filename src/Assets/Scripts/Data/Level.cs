/// <summary>
/// Holds a level number and an experience amount, each with a plain getter and setter and no range
/// checks.
/// </summary>
public class Level
{
    private int level;
    private int exp;

    public Level()
    {

    }

    public int TheLevel
    {
        get
        {
            return level;
        }
        set
        {
            level = value;
        }
    }

    public int Exp
    {
        get
        {
            return exp;
        }
        set
        {
            exp = value;
        }
    }
}
