/*
 * Base help window that fills the parent HelpWnd's explanation panel with labels and sprites
 * described by a tip from XmlTipManager; it also serves the play-mode help with Versus and
 * Practice tabs. OnInit looks up the managers, the parent's panel and this window's scroll view,
 * then calls InitSelf and InitUILabelSetter, which subclasses override for their own tabs. OnShow
 * or a tab click passes a HelpType name to LoadHelpText, which stores the tip in xml, rebuilds the
 * panel's labels and then its sprites, and asks HelpWnd to reset its scroll position.
 */
using System;
using System.Text;
using UnityEngine;

public class HelpPlayModeWnd : Wnd
{
	private enum HelpType { HelpVersus, HelpPractice }

	private const string ButtonNameVersus = "ButtonVersus";
	private const string ButtonNamePractice = "ButtonPractice";

	protected const string PanelNameExplanation = "PanelExplanation";
	/// <summary>
	/// Tab paths are built as TogglePath plus the button name, and captions add ButtonlabelPath,
	/// e.g. Container/Scroll View/Grid/ButtonVersus/Label.
	/// </summary>
	protected const string TogglePath = "Container/Scroll View/Grid/";
	protected const string ButtonlabelPath = "/Label";

	protected const string ScrollViewName = "Container/Scroll View";

	/// <summary>
	/// Found under the parent HelpWnd, not under this window; every help page's items are created
	/// here.
	/// </summary>
	protected UIPanel panelExplanation;
	protected UIScrollView scrollview;

	/// <summary>
	/// Tip last loaded by LoadHelpText. AddLabel and AddSprite read it, so it must be set before
	/// they run.
	/// </summary>
	protected XmlTip xml;

	protected XmlTipManager xmlTipManager;
	protected AtlasManager atlasManager;
	protected HelpWnd helpWnd;

	protected UIToggle toggle;

	protected StringBuilder stringBuilder = new StringBuilder();

	public override void SetType() { wndType = WndType.HelpPlayMode; }

	protected override void OnInit()
	{
		xmlTipManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlTipManager>("XmlTipManager");

		if (xmlTipManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");

		if (atlasManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// The explanation panel is looked up under helpWnd.transform, so this step has to come
		// before that lookup.
		helpWnd = parentWnd.GetComponent<HelpWnd>();

		if (helpWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		panelExplanation = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameExplanation, helpWnd.transform);

		if (panelExplanation == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		scrollview = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollView>(ScrollViewName, transform);

		if (scrollview == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		// Reached only when all five lookups succeed. Any failure logs its number (1 to 5) and
		// leaves the subclass toggle unset, so OnShow then does nothing.
		InitSelf();
		InitUILabelSetter();
	}

	protected virtual void InitSelf()
	{
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameVersus, transform);

		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameVersus + ButtonlabelPath, TextType.LobbyWnd_SetLabel01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNamePractice + ButtonlabelPath, TextType.HelpPlayModeWnd_InitUILabelSetter01);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpVersus.ToString());
	}

	protected void LoadHelpText(string type)
	{
		if (xmlTipManager == null || helpWnd == null) { return; }

		// type is a HelpType member name such as HelpVersus.
		xml = xmlTipManager.Load(type);

		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Labels go before sprites because AddLabel destroys every child of the panel, so running
		// it second would delete the sprites just added.
		AddLabel();
		AddSprite();

		helpWnd.ScrollViewResetPosition();
	}

	protected void AddLabel()
	{
		if (xml == null || panelExplanation == null) { return; }

		// Clears the previous page; with zero textInfos the panel is left empty.
		MonoSingleton<UtilManager>.Instance.DestroyChilds(panelExplanation.transform);

		for (int i = 0; i < xml.textInfos.Count; i++)
		{
			GameObject itemObject = AddLabelItem(HelpWnd.Prefab.LabelItem);
			// A failed item ends the loop and keeps the items already created.
			if (itemObject == null) { return; }

			itemObject.transform.localPosition = xml.textInfos[i].position;

			UILabel labelText = itemObject.GetComponent<UILabel>();
			if (labelText == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}

			labelText.color = xml.textInfos[i].color;
			// Enum.Parse throws if textType is not a TextType member name.
			labelText.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)Enum.Parse(typeof(TextType), xml.textInfos[i].textType));
			labelText.TheFontType = (FontManager.FontType)xml.textInfos[i].fontType;
			labelText.fontSize = xml.textInfos[i].fontSize;

			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(itemObject.transform);
		}
	}

	/// <summary>
	/// Creates an instance of the given HelpWnd prefab under the explanation panel, for both
	/// AddLabel and AddSprite. Returns null when the panel, HelpWnd or prefab is missing.
	/// </summary>
	protected GameObject AddLabelItem(HelpWnd.Prefab type)
	{
		if (panelExplanation == null || helpWnd == null) { return null; }

		GameObject prefab = helpWnd.GetHelpItemPrefab(type);
		if (prefab == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return null;
		}

		GameObject item = NGUITools.AddChild(panelExplanation.gameObject, prefab);
		if (item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return null;
		}

		return item;
	}

	protected void AddSprite()
	{
		if (atlasManager == null || xml == null || panelExplanation == null) { return; }

		for (int i = 0; i < xml.spriteInfos.Count; i++)
		{
			GameObject itemObject = AddLabelItem(HelpWnd.Prefab.SpriteItem);
			if (itemObject == null) { return; }

			itemObject.transform.localPosition = xml.spriteInfos[i].position;

			// 영어일때는 픽셀 좌표를 푸쉬...
			if (xml.spriteInfos[i].enPosition.x != 0 && xml.spriteInfos[i].enPosition.y != 0 && MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean)
			{
				// Reached only when both enPosition coordinates are nonzero and the language is
				// not Korean: enPosition (0, 120) keeps position, while (40, 120) replaces it.
				itemObject.transform.localPosition = xml.spriteInfos[i].enPosition;
			}

			UISprite spriteInfo = itemObject.GetComponent<UISprite>();
			if (spriteInfo == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}

			GameObject loadObject = atlasManager.Load((AtlasManager.AtlasType)xml.spriteInfos[i].tipType, true);
			if (loadObject == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}

			UIAtlas uiAtlas = loadObject.GetComponent<UIAtlas>();
			if (uiAtlas == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}

			spriteInfo.atlas = uiAtlas;
			// Size is truncated by the int cast, e.g. 120.7 becomes 120.
			spriteInfo.width = (int)xml.spriteInfos[i].size.x;
			spriteInfo.height = (int)xml.spriteInfos[i].size.y;
			spriteInfo.spriteName = xml.spriteInfos[i].spriteName;
			spriteInfo.depth = xml.spriteInfos[i].depth;

			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(itemObject.transform);
		}
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameVersus))
		{
			LoadHelpText(HelpType.HelpVersus.ToString());
		}
		else if (buttonName.Equals(ButtonNamePractice))
		{
			LoadHelpText(HelpType.HelpPractice.ToString());
		}
	}

	protected override void OnHide()
	{
		// Skipped when OnInit stopped before finding the scroll view.
		if (scrollview == null) { return; }
		scrollview.ResetPosition();
	}
}
