/*
 * Season rewards, one entry per rankType, each holding DisPlay items with a type, subtype and
 * quantity.
 */
using System.Collections.Generic;

public class XmlSeasonReward : XmlBundle
{
    public List<SeasonReward> seasonRewards = new List<SeasonReward>();

    public class SeasonReward
    {
        public int rankType;
        public List<DisPlay> disPlays = new List<DisPlay>();
    }

    public class DisPlay
    {
        public int type;
        public int subType;
        public int quantity;
    }
}
