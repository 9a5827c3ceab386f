/*
 * Serialized list of RankSecond entries, each pairing a point value with a second count.
 */
using System.Collections.Generic;

// AI Match
public class XmlAIMatch : XmlBundle
{
    public List<RankSecond> rankSeconds = new List<RankSecond>();

    public class RankSecond
    {
        public int point;
        public int second;
    }
}
