/*
 * Pairs of second and exp values plus accumulated experience totals, all read from XML.
 */
using System.Collections.Generic;

// Mini Hero 
public class XmlEntityLevel : XmlBundle
{
    public List<playTimeData> playTimeDatas = new List<playTimeData>();
    public List<int> accumulationExps = new List<int>();

    public class playTimeData
    {
        public int second;
        public int exp;
    }
}
