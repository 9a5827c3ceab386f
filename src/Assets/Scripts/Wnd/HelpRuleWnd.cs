/*
 * Game rules help window with fourteen tabs, from terms to crowd control, built on
 * HelpPlayModeWnd. Each button constant pairs with the HelpType member of the same suffix and with
 * one caption text in InitUILabelSetter. OnShow opens on the Term tab, and OnClick loads the page
 * of the clicked tab.
 */
using UnityEngine;

public class HelpRuleWnd : HelpPlayModeWnd
{
	/// <summary>
	/// Member names are passed as strings to LoadHelpText and so must match the tip names
	/// XmlTipManager loads. The order here is not used by the code.
	/// </summary>
	private enum HelpType
	{
		HelpRuleTerm,
		HelpRuleTile,
		HelpRuleGameStart,
		HelpRuleDraw,
		HelpRuleMana,
		HelpRuleSummon,
		HelpRuleAttackSkill,
		HelpRuleMove,
		HelpRuleCounter,
		HelpRuleItem,
		HelpRuleInfo,
		HelpRuleRespawn,
		HelpRuleWinDefeat,
		HelpRuleCrowdControl
	}

	/// <summary>
	/// Each button name is also the child object name under TogglePath, e.g. Container/Scroll
	/// View/Grid/ButtonTerm.
	/// </summary>
	private const string ButtonNameTerm = "ButtonTerm";
	private const string ButtonNameTile = "ButtonTile";
	private const string ButtonNameGameStart = "ButtonGameStart";
	private const string ButtonNameDraw = "ButtonDraw";
	private const string ButtonNameMana = "ButtonMana";
	private const string ButtonNameSummon = "ButtonSummon";
	private const string ButtonNameAttackSkill = "ButtonAttackSkill";
	private const string ButtonNameMove = "ButtonMove";
	private const string ButtonNameCounter = "ButtonCounter";
	private const string ButtonNameItem = "ButtonItem";
	private const string ButtonNameInfo = "ButtonInfo";
	private const string ButtonNameRespawn = "ButtonRespawn";
	private const string ButtonNameWinDefeat = "ButtonWinDefeat";
	private const string ButtonNameCrowdControl = "ButtonCrowdControl";

	public override void SetType() { wndType = WndType.HelpRule; }

	protected override void InitSelf()
	{
		// Only the Term toggle is held, and the other thirteen tabs are never selected from code.
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameTerm, transform);
		
		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		// Caption paths add ButtonlabelPath, e.g. Container/Scroll View/Grid/ButtonMana/Label gets
		// HelpRuleWnd_InitUILabelSetter05. The numbering follows the order of the button list.
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameTerm + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameTile + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameGameStart + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameDraw + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameMana + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameSummon + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameAttackSkill + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameMove + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter08);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameCounter + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter09);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameItem + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter10);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameInfo + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter11);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameRespawn + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter12);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameWinDefeat + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter13);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameCrowdControl + ButtonlabelPath, TextType.HelpRuleWnd_InitUILabelSetter14);

		// SetUILabelText is called once, after all fourteen paths are registered.
		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		// The first tab is selected and its Term page loaded each time the window is shown.
		toggle.value = true;
		LoadHelpText(HelpType.HelpRuleTerm.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The sound plays before matching, so a name outside the fourteen still clicks but loads
		// nothing and keeps the current page.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		// Names are compared with ordinal, case-sensitive Equals, so ButtonTerm must match the
		// object name exactly.
		if (buttonName.Equals(ButtonNameTerm))
		{
			LoadHelpText(HelpType.HelpRuleTerm.ToString());
		}
		else if (buttonName.Equals(ButtonNameTile))
		{
			LoadHelpText(HelpType.HelpRuleTile.ToString());
		}
		else if (buttonName.Equals(ButtonNameGameStart))
		{
			LoadHelpText(HelpType.HelpRuleGameStart.ToString());
		}
		else if (buttonName.Equals(ButtonNameDraw))
		{
			LoadHelpText(HelpType.HelpRuleDraw.ToString());
		}
		else if (buttonName.Equals(ButtonNameMana))
		{
			LoadHelpText(HelpType.HelpRuleMana.ToString());
		}
		else if (buttonName.Equals(ButtonNameSummon))
		{
			LoadHelpText(HelpType.HelpRuleSummon.ToString());
		}
		else if (buttonName.Equals(ButtonNameAttackSkill))
		{
			LoadHelpText(HelpType.HelpRuleAttackSkill.ToString());
		}
		else if (buttonName.Equals(ButtonNameMove))
		{
			LoadHelpText(HelpType.HelpRuleMove.ToString());
		}
		else if (buttonName.Equals(ButtonNameCounter))
		{
			// Adding a tab needs a new enum member, button constant, caption line and branch here.
			// A missing branch leaves that button with sound only.
			LoadHelpText(HelpType.HelpRuleCounter.ToString());
		}		
		else if (buttonName.Equals(ButtonNameItem))
		{
			LoadHelpText(HelpType.HelpRuleItem.ToString());
		}	
		else if (buttonName.Equals(ButtonNameInfo))
		{
			LoadHelpText(HelpType.HelpRuleInfo.ToString());
		}	
		else if (buttonName.Equals(ButtonNameRespawn))
		{
			LoadHelpText(HelpType.HelpRuleRespawn.ToString());
		}
		else if (buttonName.Equals(ButtonNameWinDefeat))
		{
			LoadHelpText(HelpType.HelpRuleWinDefeat.ToString());
		}
		else if (buttonName.Equals(ButtonNameCrowdControl))
		{
			LoadHelpText(HelpType.HelpRuleCrowdControl.ToString());
		}
	}
}
