/*
 * Single-tab help window for leaders. It finds the one toggle, captions it, selects it and loads
 * the HelpMyLeader content on show, and relies on HelpPlayModeWnd for loading and layout.
 */
using UnityEngine;

public class HelpMyLeaderWnd : HelpPlayModeWnd
{
	private enum HelpType { HelpMyLeader }

	private const string ButtonNameLeader = "ButtonLeader";

	public override void SetType() { wndType = WndType.HelpMyLeader; }

	protected override void InitSelf()
	{
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameLeader, transform);

		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameLeader + ButtonlabelPath, TextType.HelpMyLeaderWnd_InitUILabel01);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpMyLeader.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// Unlike the multi-tab windows, the click sound plays only when the leader button itself
		// is clicked, and any other name is ignored without a sound.
		if (buttonName.Equals(ButtonNameLeader))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			LoadHelpText(HelpType.HelpMyLeader.ToString());
		}
	}
}
