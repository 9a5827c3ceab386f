using System;
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// TextManager
//  언어별 텍스트 표를 읽고 TextType 으로 텍스트를 돌려준다.
//  LoadUpdateText : 번들을 받기 전(타이틀, 업데이트, 로그인)에 쓰는 작은 표.
//                   Resources "XML/UpdateText" + TheLanguage
//  LoadText       : 패치가 끝난 뒤(Updater.Complete), 언어를 바꿀 때 읽는 전체 표.
//                   번들 "x/t/xtext" + TheLanguage (AssetBundleLoader.LoadAssetTextXml)
//  표는 멤버 이름으로 찾는다. (XmlText 참조)
//***********************************************************
public class TextManager : MonoSingleton<TextManager>
{
	//***********************************************************
	// Types
	//***********************************************************

	// None 은 0 이어야 한다. (XmlClientConfiguration.language 기본값 0 = 시스템 언어를 따른다)
	public enum LanguageType
	{
		None = 0,
		Korean,
		English,
	}

	//***********************************************************
	// Constants
	//***********************************************************

	private const string UpdateTextPath = "XML/UpdateText";
	private const string TextShortName = "x/t/xtext";
	private const string LanguageKorean = "_kr";
	private const string LanguageEnglish = "_en";

	//***********************************************************
	// Fields
	//***********************************************************

	private LanguageType languageType = LanguageType.English;
	private Dictionary<TextType, string> texts = new Dictionary<TextType, string>();

	//***********************************************************
	// Properties
	//***********************************************************

	public LanguageType TheLanguageType
	{
		get { return languageType; }
	}

	// 사운드 이름, 파일 이름 뒤에 붙는 언어 표시.
	public string TheLanguage
	{
		get { return languageType == LanguageType.Korean ? LanguageKorean : LanguageEnglish; }
	}

	//***********************************************************
	// Functions
	//***********************************************************

	public void SetLanguage(LanguageType type)
	{
		// None 은 GameOptionManager 가 시스템 언어로 정하지만, 넘어오면 영어로 한다.
		languageType = (type == LanguageType.None) ? LanguageType.English : type;
	}

	// 번들을 받기 전에 쓰는 표를 Resources 에서 읽는다.
	public void LoadUpdateText()
	{
		TextAsset textAsset = Resources.Load(UpdateTextPath + TheLanguage) as TextAsset;
		if (textAsset == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		XmlText xml = Read(textAsset.bytes);
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		texts.Clear();
		Add(xml);
	}

	// 전체 표를 번들에서 읽는다. 읽지 못하면 지금 표를 그대로 둔다.
	public void LoadText()
	{
		AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		TextAsset textAsset = assetBundleLoader.LoadAssetTextXml(TextShortName + TheLanguage);
		if (textAsset == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		XmlText xml = Read(textAsset.bytes);
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		texts.Clear();
		Add(xml);
	}

	// 표에 없으면 멤버 이름을 돌려준다. (None 은 빈 문자열)
	public string GetValue(TextType type)
	{
		string text;
		if (texts.TryGetValue(type, out text))
		{
			return text;
		}

		if (type == TextType.None)
		{
			return string.Empty;
		}

		return type.ToString();
	}

	private XmlText Read(byte[] bytes)
	{
		XmlText xml = null;
		if (XMLController.Instance.ReadMemoryXML<XmlText>(out xml, bytes) == false)
		{
			return null;
		}

		return xml;
	}

	private void Add(XmlText xml)
	{
		if (xml.texts == null)
		{
			return;
		}

		int unknown = 0;
		foreach (XmlText.TextInfo info in xml.texts)
		{
			if (info == null || string.IsNullOrEmpty(info.type))
			{
				continue;
			}

			TextType type;
			if (Enum.TryParse<TextType>(info.type.Trim(), false, out type) == false ||
			    Enum.IsDefined(typeof(TextType), type) == false)
			{
				++unknown;
				continue;
			}

			// 표 안의 "\n" 두 글자는 줄바꿈으로 바꾼다.
			string text = (info.text == null) ? string.Empty : info.text.Replace("\\n", "\n");
			texts[type] = text;
		}

		if (unknown > 0)
		{
			MonoSingleton<CLog>.Instance.Log("TextManager: unknown text types " + unknown);
		}
	}
}
