/*
 * List of creator entries; XmlSerializer reads and writes these properties the same way it handles
 * fields.
 */
using System.Collections.Generic;

public class XmlCreator : XmlBundle
{
    public List<Creator> creator = new List<Creator>();

    public class Creator
    {
        public int type { get; set; }
        public string name { get; set; }
        public string explanation { get; set; }
    }
}
