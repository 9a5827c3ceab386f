/// <summary>
/// Holds the rotating shop state: three type values, a purchase count and a date stored as an int.
/// All are plain settable properties. AddPurchaseNumber raises the count by one, and the class sets
/// no limit on it and never resets it on its own.
/// </summary>
public class RotationShop
{
    private int type1;
    private int type2;
    private int type3;
    private int purchaseNumber;
    private int date;
    
    public RotationShop()
    {

    }

    public int Type1
    {
        get
        {
            return type1;
        }
        set
        {
            type1 = value;
        }
    }

    public int Type2
    {
        get
        {
            return type2;
        }
        set
        {
            type2 = value;
        }
    }

    public int Type3
    {
        get
        {
            return type3;
        }
        set
        {
            type3 = value;
        }
    }

    public int PurchaseNumber
    {
        get
        {
            return purchaseNumber;
        }
        set
        {
            purchaseNumber = value;
        }
    }

    public int Date
    {
        get
        {
            return date;
        }
        set
        {
            date = value;
        }
    }

    public void AddPurchaseNumber()
    {
        ++purchaseNumber;
    }

}
