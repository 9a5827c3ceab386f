/*
 * Serialized buff data; skillIcon stays 1001 when the XML omits it.
 */
using System.Collections.Generic;

public class XmlBuff : XmlBundle
{
    public int live;
    public List<int> values = new List<int>();
    public int skillIcon = 1001;
    public int soundBuffFire;
    public int soundBuffLoop;
    public int soundBuffClear;
}
