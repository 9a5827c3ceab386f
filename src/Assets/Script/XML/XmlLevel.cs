/*
 * Accumulated experience totals, read from XML as one list.
 */
using System.Collections.Generic;

// Mini Hero 
public class XmlLevel : XmlBundle
{
    public List<int> accumulationExps = new List<int>();
}
