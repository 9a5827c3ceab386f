/*
 * Records whether the ranking tutorial and the roulette tutorial are each still to play or
 * completed. Both start as Play, because that is the enum's zero value.
 */
using System;

public class Tutorial
{
    public enum Type : int
    {
        Play = 0,
        Complete = 1
    }

    private Type ranking;
    private Type roulette;

    public Tutorial()
    {

    }

    public Type Ranking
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

    public Type Roulette
    {
        get
        {
            return roulette;
        }
        set
        {
            roulette = value;
        }
    }
}
