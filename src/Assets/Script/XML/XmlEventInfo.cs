/*
 * Event data: an event type plus text blocks, sprites and value pairs. Unity's Vector2 and Color
 * are serialized through their public fields. Text defaults to opaque white, font type 7 and size
 * 20, and sprites default to depth 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class XmlEventInfo : XmlBundle
{
    public int eventType;
    public List<TextInfo> textInfos = new List<TextInfo>();
    public List<SpriteInfo> spriteInfos = new List<SpriteInfo>();
    public List<EventValue> eventValues = new List<EventValue>();

    public class TextInfo
    {
        public string textType;
        public Vector2 position = Vector2.zero;
        public Vector2 englishPosition = Vector2.zero;
        public Color color = new Color(1f, 1f, 1f);
        public Vector2 size = Vector2.zero;
        public int fontType = 7;
        public int fontSize = 20;
    }

    public class SpriteInfo
    {
        public int atlasType;
        public string spriteName;
        public Vector2 position = Vector2.zero;
        public Vector2 size = Vector2.zero;
        public int depth = 2;
    }

    public class EventValue
    {
        public int value01;
        public int value02;
    }
}
