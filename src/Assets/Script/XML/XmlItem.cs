/*
 * Serialized item data; illustration defaults to 1 and the sprite name to empty.
 */
using System.Collections.Generic;

public class XmlItem : XmlBundle
{
    public int live;
    public List<int> values = new List<int>();

    public int illustration = 1;
    public string illustrationSpriteName = string.Empty;
    public int soundAquireItem;
    public int soundDestroyItem;
}
