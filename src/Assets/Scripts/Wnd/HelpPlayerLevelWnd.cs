/*
 * Single-tab help window for the player level. It reuses HelpPlayModeWnd's loading and layout and
 * supplies only its toggle, caption, default page and click handling.
 */
using UnityEngine;

public class HelpPlayerLevelWnd : HelpPlayModeWnd
{
	private enum HelpType { HelpPlayerLevel }

	private const string ButtonNamePlayerLevel = "ButtonPlayerLevel";

	public override void SetType() { wndType = WndType.HelpPlayerLevel; }

	protected override void InitSelf()
	{
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNamePlayerLevel, transform);

		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNamePlayerLevel + ButtonlabelPath, TextType.HelpPlayerLevelWnd_InitUILabel01);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		// Selecting the only tab keeps its highlight in step with the page loaded next.
		toggle.value = true;
		LoadHelpText(HelpType.HelpPlayerLevel.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The click sound and reload happen only for the player level button, and any other name
		// does nothing.
		if (buttonName.Equals(ButtonNamePlayerLevel))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			LoadHelpText(HelpType.HelpPlayerLevel.ToString());
		}
	}
}
