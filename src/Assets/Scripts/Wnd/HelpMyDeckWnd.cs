/*
 * Help window with four deck tabs, built on HelpPlayModeWnd. It supplies its own toggle lookup,
 * tab captions, default tab and click routing, and the base class loads and lays out the help
 * content. Each tab maps to a HelpType member whose name is the key given to LoadHelpText.
 */
using UnityEngine;

public class HelpMyDeckWnd : HelpPlayModeWnd
{
	/// <summary>
	/// Member names are turned into strings with ToString, so renaming one changes the key that
	/// LoadHelpText loads.
	/// </summary>
	private enum HelpType { HelpMyDeckEntering, HelpMyDeckCreate, HelpMyDeckEdit, HelpMyDeckDelete }

	private const string ButtonNameEntering = "ButtonEntering";
	private const string ButtonNameCreate = "ButtonCreate";
	private const string ButtonNameEdit = "ButtonEdit";
	private const string ButtonNameDelete = "ButtonDelete";

	public override void SetType() { wndType = WndType.HelpMyDeck; }

	protected override void InitSelf()
	{
		// Only the Entering tab toggle is kept, and OnShow switches it on so that tab shows as
		// selected when the window opens.
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameEntering, transform);
		
		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameEntering + ButtonlabelPath, TextType.HelpMyDeckWnd_InitUILabel01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameCreate + ButtonlabelPath, TextType.HelpMyDeckWnd_InitUILabel02);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameEdit + ButtonlabelPath, TextType.HelpMyDeckWnd_InitUILabel03);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameDelete + ButtonlabelPath, TextType.HelpMyDeckWnd_InitUILabel04);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpMyDeckEntering.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The click sound plays for any button name, even one that matches no tab.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameEntering))
		{
			LoadHelpText(HelpType.HelpMyDeckEntering.ToString());
		}
		else if (buttonName.Equals(ButtonNameCreate))
		{
			LoadHelpText(HelpType.HelpMyDeckCreate.ToString());
		}
		else if (buttonName.Equals(ButtonNameEdit))
		{
			LoadHelpText(HelpType.HelpMyDeckEdit.ToString());
		}
		else if (buttonName.Equals(ButtonNameDelete))
		{
			LoadHelpText(HelpType.HelpMyDeckDelete.ToString());
		}
	}
}
