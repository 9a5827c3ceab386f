/*
 * List of fragment values, each giving a rarity, a value and a price.
 */
using System.Collections.Generic;

public class XmlFragment : XmlBundle
{
    public List<FragmentValue> fragmentValues = new List<FragmentValue>();

    public class FragmentValue
    {
        public int rarity;
        public int value;
        public int price;
    }
}
