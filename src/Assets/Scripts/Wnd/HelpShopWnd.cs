/*
 * Shop help window with five tabs over HelpPlayModeWnd. Showing it selects the Shop tab and loads
 * HelpShop, and clicking a tab loads the HelpType page paired with that button.
 */
using UnityEngine;

public class HelpShopWnd : HelpPlayModeWnd
{
	/// <summary>
	/// Names double as tip keys through ToString. The Contract, Gem, Leader and Rotation pages
	/// carry the HelpShop prefix, while their buttons do not.
	/// </summary>
	private enum HelpType { HelpShop, HelpShopContract, HelpShopGem, HelpShopLeader, HelpShopRotation }

	private const string ButtonNameShop = "ButtonShop";
	private const string ButtonNameContract = "ButtonContract";
	private const string ButtonNameGem = "ButtonGem";
	/// <summary>
	/// Same text as HelpMyLeaderWnd's leader button, but here it loads HelpShopLeader, since each
	/// window matches only its own constants.
	/// </summary>
	private const string ButtonNameLeader = "ButtonLeader";
	private const string ButtonNameRotation = "ButtonRotation";

	public override void SetType() { wndType = WndType.HelpShop; }

	protected override void InitSelf()
	{
		// Only the Shop toggle is held, the tab that OnShow selects.
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameShop, transform);
		
		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameShop + ButtonlabelPath, TextType.HelpShopWnd_InitUILabel01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameContract + ButtonlabelPath, TextType.HelpShopWnd_InitUILabel02);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameGem + ButtonlabelPath, TextType.HelpShopWnd_InitUILabel03);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameLeader + ButtonlabelPath, TextType.HelpShopWnd_InitUILabel04);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameRotation + ButtonlabelPath, TextType.HelpShopWnd_InitUILabel05);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpShop.ToString());
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The sound plays for every click, and a name matching none of the five branches leaves
		// the current page.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameShop))
		{
			LoadHelpText(HelpType.HelpShop.ToString());
		}
		else if (buttonName.Equals(ButtonNameContract))
		{
			LoadHelpText(HelpType.HelpShopContract.ToString());
		}
		else if (buttonName.Equals(ButtonNameGem))
		{
			LoadHelpText(HelpType.HelpShopGem.ToString());
		}
		else if (buttonName.Equals(ButtonNameLeader))
		{
			LoadHelpText(HelpType.HelpShopLeader.ToString());
		}
		else if (buttonName.Equals(ButtonNameRotation))
		{
			LoadHelpText(HelpType.HelpShopRotation.ToString());
		}
	}
}
