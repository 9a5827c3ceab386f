/*
 * Describes one present: who sent it, what kind of reward it is (type and subType), how many,
 * which text to show, and until when it is valid. All values are set once in the constructor and
 * are read-only afterwards.
 */
using System;

public class PresentData
{
    /// <summary>
    /// Reward kinds for the type field. Pack and Leader take the values after Card, so they are 4
    /// and 5, and Fragment is 6.
    /// </summary>
    public enum Type : int
    {
        Gold = 1,
        Gem = 2,
        Card = 3,
        Pack,
        Leader,
        Fragment = 6

    }

    private int id;
    private string sendNickname;
    private int type;
    private int subType;
    private int quantity;
    private int textType;
    private DateTime limitDate;

    public PresentData(int theId, string theSendNickname, int theType, int theSubType, int theQuantity, int theTextType, DateTime thelimitDate)
    {
        this.id = theId;
        this.sendNickname = theSendNickname;
        this.type = theType;
        this.subType = theSubType;
        this.quantity = theQuantity;
        this.textType = theTextType;
        this.limitDate = thelimitDate;
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public string SendNickname
    {
        get
        {
            return sendNickname;
        }
    }

    public int TheType
    {
        get
        {
            return type;
        }
    }

    public int SubType
    {
        get
        {
            return subType;
        }
    }

    public int Quantity
    {
        get
        {
            return quantity;
        }
    }

    public int TextType
    {
        get
        {
            return textType;
        }
    }

    public DateTime LimitDate
    {
        get
        {
            return limitDate;
        }
    }
}
