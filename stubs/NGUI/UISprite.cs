// Stand-in for NGUI's UISprite and UIAtlas (NGUI can't be had here): a sprite keeps its atlas and sprite name, an
// atlas the list of its sprites' names and sizes; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	// One entry per sprite: its name, optionally followed by its width and height in pixels ("Button 120 48"),
	// which is how a view lists them ("sprites = Button 120 48, Icon").
	public List<string> sprites = new List<string>();

	private readonly Dictionary<string, UISpriteData> mData = new Dictionary<string, UISpriteData>();
	private int mParsed = -1;

	// The sprite of that name, or null when the atlas has none.
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		Parse();
		UISpriteData data;
		return mData.TryGetValue(name, out data) ? data : null;
	}

	private void Parse()
	{
		if (mParsed == sprites.Count) return;
		mData.Clear();
		foreach (string entry in sprites)
		{
			string[] parts = (entry ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) continue;
			UISpriteData data = new UISpriteData { name = parts[0] };
			if (parts.Length >= 3)
			{
				int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out data.width);
				int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out data.height);
			}
			mData[data.name] = data;
		}
		mParsed = sprites.Count;
	}
}

public class UISprite : UIWidget
{
	// Added by the game to NGUI: which of the game's AtlasManager atlases this sprite takes its atlas from.
	public AtlasManager.AtlasType TheAtlasType;

	[SerializeField] private UIAtlas mAtlas;
	[SerializeField] private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public bool isValid
	{
		get { return GetAtlasSprite() != null; }
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
	}

	internal override Object drawMaterial
	{
		get { return mAtlas; }
	}

	// Also takes the size of its sprite in the atlas, when the atlas gives one.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp != null && sp.width > 0 && sp.height > 0) SetDimensions(sp.width, sp.height);
	}
}
