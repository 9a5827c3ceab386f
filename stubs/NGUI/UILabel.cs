// Stand-in for NGUI's UILabel and UIFont (NGUI can't be had here): keeps its values; nothing is drawn. The printed
// size is an estimate from the text (a wide character is fontSize wide, others half that), laid out per overflow.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIFont : MonoBehaviour
{
	public int defaultSize = 16;
	public UIAtlas atlas;
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	// Added by the game to NGUI: the font this label is given by the game's FontManager.
	public FontManager.FontType TheFontType;

	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }

	[SerializeField] private UIFont mFont;
	[SerializeField] private FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 16;
	[SerializeField] private Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] private bool mApplyGradient;
	[SerializeField] private Color mGradientTop = Color.white;
	[SerializeField] private Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] private int mMaxLineCount;
	[SerializeField] private bool mEncoding = true;
	public int spacingY;

	private Vector2 mPrinted;
	private int mFinalFontSize;
	private bool mChanged = true;

	private static readonly Regex Encoding = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			Changed();
		}
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont == value) return;
			mFont = value;
			Changed();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize == value) return;
			mFontSize = value;
			Changed();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			if (mOverflow == value) return;
			mOverflow = value;
			Changed();
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { mApplyGradient = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			if (mMaxLineCount == value) return;
			mMaxLineCount = Mathf.Max(value, 0);
			Changed();
		}
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; Changed(); }
	}

	// The size of the printed text in pixels: its widest line by its lines' height.
	public Vector2 printedSize
	{
		get
		{
			if (mChanged) ProcessText();
			return mPrinted;
		}
	}

	// The font size after ShrinkContent has fitted the text in the label.
	public int finalFontSize
	{
		get
		{
			if (mChanged) ProcessText();
			return mFinalFontSize;
		}
	}

	internal override Object drawMaterial
	{
		get { return mFont == null ? null : (mFont.atlas != null ? (Object)mFont.atlas : mFont); }
	}

	protected override void OnResize()
	{
		Changed();
	}

	private void Changed()
	{
		mChanged = true;
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
	}

	// Lays the text out like NGUI's overflow modes do, and resizes the label for the Resize ones.
	private void ProcessText()
	{
		mChanged = false;
		string printed = mEncoding ? Encoding.Replace(mText, "") : mText;
		bool wrap = mOverflow != Overflow.ResizeFreely;
		int size = Mathf.Max(mFontSize, 1);
		List<float> lines;
		for (;;)
		{
			lines = Layout(printed, size, wrap ? mWidth : 0);
			if (mMaxLineCount > 0 && lines.Count > mMaxLineCount && mOverflow != Overflow.ShrinkContent) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
			if (mOverflow == Overflow.ClampContent)
			{
				int fit = Mathf.Max(1, (mHeight + spacingY) / (size + spacingY));
				if (lines.Count > fit) lines.RemoveRange(fit, lines.Count - fit);
			}
			if (mOverflow != Overflow.ShrinkContent || size <= 1) break;
			bool fits = lines.Count * (size + spacingY) - spacingY <= mHeight && (mMaxLineCount == 0 || lines.Count <= mMaxLineCount);
			if (fits) break;
			--size;
		}
		float widest = 0f;
		foreach (float w in lines) widest = Mathf.Max(widest, w);
		mFinalFontSize = size;
		mPrinted = new Vector2(Mathf.Ceil(widest), printed.Length == 0 ? 0f : lines.Count * (size + spacingY) - spacingY);
		if (mOverflow == Overflow.ResizeFreely) SetSizeQuietly(Mathf.RoundToInt(mPrinted.x), Mathf.RoundToInt(mPrinted.y));
		else if (mOverflow == Overflow.ResizeHeight) SetSizeQuietly(mWidth, Mathf.RoundToInt(mPrinted.y));
	}

	private void SetSizeQuietly(int w, int h)
	{
		mWidth = Mathf.Max(w, minWidth);
		mHeight = Mathf.Max(h, minHeight);
	}

	// The widths of the lines the text makes at this size, wrapped at maxWidth (0: only at line breaks).
	private static List<float> Layout(string text, int size, int maxWidth)
	{
		List<float> lines = new List<float>();
		foreach (string paragraph in text.Split('\n'))
		{
			float width = 0f, sinceSpace = 0f;
			bool hasSpace = false;
			foreach (char ch in paragraph)
			{
				float cw = CharWidth(ch, size);
				if (maxWidth > 0 && width + cw > maxWidth && width > 0f)
				{
					if (hasSpace && ch != ' ' && sinceSpace < width)
					{
						lines.Add(width - sinceSpace);
						width = sinceSpace;
					}
					else
					{
						lines.Add(width);
						width = 0f;
					}
					hasSpace = false;
					sinceSpace = width;
					if (ch == ' ') continue;
				}
				width += cw;
				if (ch == ' ')
				{
					hasSpace = true;
					sinceSpace = 0f;
				}
				else
				{
					sinceSpace += cw;
				}
			}
			lines.Add(width);
		}
		return lines;
	}

	private static float CharWidth(char ch, int size)
	{
		bool wide = (ch >= 0x1100 && ch <= 0x11FF) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6);
		return wide ? size : size * 0.5f;
	}
}
