/*
 * Rank data: an initHour value and a list of rating points.
 */
using System.Collections.Generic;

public class XmlRank : XmlBundle
{
    public int initHour;
    public List<int> ratingPoints = new List<int>();
}
