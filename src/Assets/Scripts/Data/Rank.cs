/*
 * Holds a player's ranked-match record: point, rank tier, streak, games played, wins, top point
 * and ranking position. Every value is a plain settable property with no checks.
 */
using System;

public class Rank
{
    /// <summary>
    /// Tiers from None (0) upward, with three steps per metal that count down from 3 to 1. So
    /// Bronze3 is 1, Bronze1 is 3, Silver3 is 4, and MillenniumStar1 is 18, the highest value.
    /// </summary>
    public enum Type : int
    {
        None = 0,
        Bronze3,
        Bronze2,
        Bronze1,
        Silver3,
        Silver2,
        Silver1,
        Gold3,
        Gold2,
        Gold1,
        Platinum3,
        Platinum2,
        Platinum1,
        Diamond3,
        Diamond2,
        Diamond1,
        MillenniumStar3,
        MillenniumStar2,
        MillenniumStar1
    }

    private int point;
    /// <summary>
    /// Unlike the other fields, this is stored as the enum, so it defaults to None.
    /// </summary>
    private Type type;
    private int streak;
    private int played;
    private int win;
    private int topPoint;
    private int ranking;

    public Rank()
    {

    }

    public int Point
    {
        get
        {
            return point;
        }
        set
        {
            point = value;
        }
    }

    public Type TheType
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public int Streak
    {
        get
        {
            return streak;
        }
        set
        {
            streak = value;
        }
    }

    public int Played
    {
        get
        {
            return played;
        }
        set
        {
            played = value;
        }
    }

    public int Win
    {
        get
        {
            return win;
        }
        set
        {
            win = value;
        }
    }

    public int TopPoint
    {
        get
        {
            return topPoint;
        }
        set
        {
            topPoint = value;
        }
    }
    
    public int Ranking
    {
        get
        {
            return ranking;
        }
        set
        {
            ranking = value;
        }
    }
}
