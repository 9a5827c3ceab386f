using System.Collections.Generic;

//***********************************************************
// XmlText
//  텍스트 표. TextType 멤버 이름 하나에 텍스트 하나.
//  <XmlText><texts><TextInfo><type>LobbyWnd_OnClick01</type><text>...</text></TextInfo>...</texts></XmlText>
//  전체 표 : 번들 x/t/xtext_kr, x/t/xtext_en (TextManager.LoadText)
//  업데이트 표 : Resources XML/UpdateText_kr, XML/UpdateText_en (TextManager.LoadUpdateText)
//***********************************************************
public class XmlText : XmlBundle
{
	public List<TextInfo> texts = new List<TextInfo>();

	public class TextInfo
	{
		public string type = string.Empty;
		public string text = string.Empty;
	}
}
