/// <summary>
/// Holds one ticket's product id and three date values (date, end date and rest date), all kept as
/// int rather than DateTime. The class does no date arithmetic; any relation between the three
/// values is up to the code that sets them.
/// </summary>
public class Ticket
{
    private int productId;
    private int date;
    private int endDate;
    private int restDate;

    public Ticket()
    {

    }

    public int ProductID
    {
        get
        {
            return productId;
        }
        set
        {
            productId = value;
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

    public int EndDate
    {
        get
        {
            return endDate;
        }
        set
        {
            endDate = value;
        }
    }


    public int RestDate
    {
        get
        {
            return restDate;
        }
        set
        {
            restDate = value;
        }
    }
}
