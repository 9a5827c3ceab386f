/*
 * Tip data: an explanation text type, an atlas, a sprite count and length, plus text blocks and
 * sprites placed with Unity Vector2 values. Sprites carry both position and enPosition. Text
 * defaults to white, font type 6 and size 20.
 */
using UnityEngine;
using System.Collections.Generic;

public class XmlTip : XmlBundle
{
	public string textTypeExplanation;
	public int atlasType;
	public int spriteCount = 1;
	public float spriteTipLength = 0.5f;

	public Vector2 explanPosition = Vector2.zero;

	public List<TextInfo> textInfos = new List<TextInfo>();
	public List<SpriteInfo> spriteInfos = new List<SpriteInfo>();

	public class TextInfo
	{
		public string textType;
		public Vector2 position = Vector2.zero;
		public Color color = new Color(1f, 1f, 1f);
		public Vector2 size = Vector2.zero;
		public int fontType = 6;
		public int fontSize = 20;
	}

	public class SpriteInfo
	{
		public int tipType;
		public string spriteName;
		public Vector2 position = Vector2.zero;
        public Vector2 enPosition = Vector2.zero;
        public Vector2 size = Vector2.zero;
		public int depth = 2;
	}
}
