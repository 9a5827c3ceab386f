/*
 * Rank help window with three tabs. Rank and Reward load tip pages through LoadHelpText, while
 * Table clears the explanation panel and shows the RankTableSetter panel instead. InitSelf readies
 * the table and rank UI setters before finding the Rank toggle, InitUILabelSetter also captions
 * the six rank names in the table, and OnHide hides the table again.
 */
using UnityEngine;

public class HelpRankWnd : HelpPlayModeWnd
{
	private enum HelpType { HelpRankRank, HelpReward }

	private const string ButtonNameRank = "ButtonRank";
	private const string ButtonNameTable = "ButtonTable";
	private const string ButtonNameReward = "ButtonReward";

	/// <summary>
	/// Child panel holding the rank table; its name also prefixes the six rank-name label paths.
	/// </summary>
	private const string GameObjectNameRankTable = "PanelRankTable";

	private RankTableSetter rankTableSetter;
	private RankUISetter rankUISetter = new RankUISetter();

	public override void SetType() { wndType = WndType.HelpRank; }

	protected override void InitSelf()
	{
		// If the table is missing, InitSelf returns before the toggle lookup, so toggle stays null
		// and OnShow loads nothing.
		rankTableSetter = MonoSingleton<UtilManager>.Instance.GetChild<RankTableSetter>(GameObjectNameRankTable, transform);
		
		if (rankTableSetter == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		rankTableSetter.Init();
		rankUISetter.Init();
		
		toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(TogglePath + ButtonNameRank, transform);
		
		if (toggle == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameRank + ButtonlabelPath, TextType.HelpRankWnd_InitUILabel01);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameTable + ButtonlabelPath, TextType.HelpRankWnd_InitUILabel02);
		uiLabelSetter.AddLabelPathAndTextType(TogglePath + ButtonNameReward + ButtonlabelPath, TextType.HelpRankWnd_InitUILabel03);

		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelBronzeRank", TextType.RankTableSetter_SetRankName01);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelSilverRank", TextType.RankTableSetter_SetRankName02);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelGoldRank", TextType.RankTableSetter_SetRankName03);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelPlatinumRank", TextType.RankTableSetter_SetRankName04);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelDiamondRank", TextType.RankTableSetter_SetRankName05);
		uiLabelSetter.AddLabelPathAndTextType(GameObjectNameRankTable + "/TransformRankLabel/LabelMillenniumStarRank", TextType.RankTableSetter_SetRankName06);

		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (toggle == null) { return; }

		toggle.value = true;
		LoadHelpText(HelpType.HelpRankRank.ToString());
	}

	/// <summary>
	/// Replaces the base OnHide, so this window's scroll view is not reset here. Hiding the table
	/// means it is closed when the window reopens on the Rank tab.
	/// </summary>
	protected override void OnHide()
	{
		rankTableSetter.gameObject.SetActive(false);
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// Without the table or the panel, no tab works and no click sound plays.
		if (rankTableSetter == null || panelExplanation == null) { return; }

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		if (buttonName.Equals(ButtonNameRank))
		{
			LoadHelpText(HelpType.HelpRankRank.ToString());

			// 랭크 설명 할때는 테이블 감추기
			rankTableSetter.gameObject.SetActive(false);
		}
		else if (buttonName.Equals(ButtonNameTable))
		{
			// The Table tab loads no tip. It only empties the panel so the previous page does not
			// overlap the table, and xml keeps the last loaded tip.
			MonoSingleton<UtilManager>.Instance.DestroyChilds(panelExplanation.transform);

			// 랭크 테이블 하단에 표시하기
			rankTableSetter.gameObject.SetActive(true);
		}
		else if (buttonName.Equals(ButtonNameReward))
		{
			LoadHelpText(HelpType.HelpReward.ToString());

			// 보상 설명 할때는 테이블 감추기
			rankTableSetter.gameObject.SetActive(false);
		}
	}
}
