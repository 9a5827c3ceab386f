/*
 * Help window with Daily and Achievement tabs on top of HelpPlayModeWnd. Showing it selects the
 * Daily tab and loads HelpQuestDaily, and a click loads the page whose HelpType name matches the
 * button.
 */
using UnityEngine;

public class HelpQuestWnd : HelpPlayModeWnd
{
	/// <summary>
	/// Names are the tip keys passed to LoadHelpText.
	/// </summary>
	private enum HelpType { HelpQuestDaily, HelpQuestAchievement }

	private const string ButtonNameDaily = "ButtonDaily";
	private const string ButtonNameAchievement = "ButtonAchievement";

	public override void SetType() { wndType = WndType.HelpQuest; }

	protected override void InitSelf()
	{
		// Only the Daily toggle is kept, since OnShow opens on that tab.
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameDaily, transform);
		
		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameDaily + ButtonlabelPath, TextType.HelpQuestWnd_InitUILabel01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameAchievement + ButtonlabelPath, TextType.HelpQuestWnd_InitUILabel02);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpQuestDaily.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The sound plays before the name check, so unmatched buttons still click.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameDaily))
		{
			LoadHelpText(HelpType.HelpQuestDaily.ToString());
		}
		else if (buttonName.Equals(ButtonNameAchievement))
		{
			LoadHelpText(HelpType.HelpQuestAchievement.ToString());
		}
	}
}
