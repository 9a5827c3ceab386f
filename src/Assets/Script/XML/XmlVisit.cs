/*
 * List of visit rewards; each entry gives a day and amounts of gold, gem, pack and fragment.
 */
using System.Collections.Generic;

public class XmlVisit : XmlBundle
{
    public List<Reward> rewards = new List<Reward>();

    public class Reward
	{
        public int day;
        public int gold;
        public int gem;
        public int pack;
        public int fragment;
	}
}
