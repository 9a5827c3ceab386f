/*
 * Stores only the roulette's open date, a DateTime that defaults to DateTime.MinValue.
 */
using System;

public class Roulette
{
    private DateTime openDate;

    public Roulette()
    {

    }

    public DateTime OpenDate
    {
        get
        {
            return openDate;
        }
        set
        {
            openDate = value;
        }
    }
}
