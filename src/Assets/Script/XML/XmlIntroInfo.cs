/*
 * Ordered intro steps, each with from and to positions, delays, atlas, depth and flags; type
 * defaults to 1 and atlasType to 20001.
 */
using UnityEngine;
using System.Collections.Generic;

public class XmlIntroInfo : XmlBundle
{
    public List<IntroInfo> introInfos = new List<IntroInfo>();

    public class IntroInfo
    {
        public int type = 1;
        public Vector2 from = Vector2.zero;
        public Vector2 to = Vector2.zero;
        public float alphaDelay;
        public float positionDelay;
        public int atlasType = 20001;
        public int depth;
        public bool clear;
        public bool reverse;
        public bool next;
    }
}
