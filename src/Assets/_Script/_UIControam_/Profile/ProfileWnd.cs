/*
 * Profile screen that swaps between the profile panel and a rank table. OnInit wires up the rank
 * table, profile panel and title label and initialises ProfileUISetter on the profile panel;
 * OnShow fills the profile and opens the ProfileNation child window. The rank-table button hides
 * the profile and nation child and retitles the window; Back returns to the profile if the table
 * is open, otherwise changes to the lobby.
 */
using UnityEngine;
using System;

public class ProfileWnd : Wnd
{
    private const string PanelNameProfile = "PanelProfile";
    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameRankTable = "ButtonRankTable";
    private const string GameObjectNameRankTable = "PanelRankTable";

    private UIPanel panelProfile;
    private UILabel labelTitle;
    private RankTableSetter rankTableSetter;    
    private ProfileUISetter profileUISetter = new ProfileUISetter();

    public ProfileWnd()
        : base()
    {
    }

    public override void SetType()
    {
        wndType = WndType.Profile;
    }

    protected override void OnInit()
    {
        // Set before any lookup, so the back-button name is known even if a later lookup fails.
        backButtonName = "backButton";

        rankTableSetter = MonoSingleton<UtilManager>.Instance.GetChild<RankTableSetter>(GameObjectNameRankTable, transform);
        if (rankTableSetter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // The rank table is initialised only once it is found.
        rankTableSetter.Init();

        panelProfile = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameProfile, transform);
        if (panelProfile == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        labelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("PanelBackGround/Label", transform);
        if (labelTitle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // ProfileUISetter looks for its sprites under the profile panel, so it needs that
        // transform and must be initialised before OnShow calls Show.
        profileUISetter.Init(panelProfile.transform);

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelBronzeRank", TextType.RankTableSetter_SetRankName01);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelSilverRank", TextType.RankTableSetter_SetRankName02);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelGoldRank", TextType.RankTableSetter_SetRankName03);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelPlatinumRank", TextType.RankTableSetter_SetRankName04);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelDiamondRank", TextType.RankTableSetter_SetRankName05);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankTable/TransformRankLabel/LabelMillenniumStarRank", TextType.RankTableSetter_SetRankName06);
        uiLabelSetter.AddLabelPathAndTextType("PanelBackGround/Label", TextType.ProfileWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/LabelCurrent", TextType.ProfileWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/SpriteRank/LaelPointName", TextType.ProfileWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/SpriteRankTop/LaelPointName", TextType.ProfileWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/SpriteLevel/LaelPointName", TextType.ProfileWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/ButtonRankTable/Label", TextType.ProfileWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("PanelProfile/LabelTop", TextType.ProfileWnd_InitUILabelSetter06);
        
        uiLabelSetter.SetUILabelText();
    }
    /// <summary>
    /// Fills the profile, opens the nation child and records a "Profile" screen log through GA.
    /// </summary>
    protected override void OnShow()
    {
        profileUISetter.Show();
        ShowChild(WndType.ProfileNation);

        MonoSingleton<GA>.Instance.LogScreen("Profile");
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // Needs all three widgets; otherwise it logs and ignores the click without playing a
        // sound.
        if (rankTableSetter == null || panelProfile == null || labelTitle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // Either name counts as Back, and the title is reset in both branches.
        if (buttonName.Equals(backButtonName) || buttonName.Equals(ButtonNameBack))
        {
            labelTitle.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ProfileWnd_InitUILabelSetter01);
            // With the rank table open, Back closes it and restores the profile and nation child
            // instead of leaving the window.
            if (rankTableSetter.gameObject.activeSelf)
            {
                rankTableSetter.gameObject.SetActive(false);                
                panelProfile.gameObject.SetActive(true);
                ShowChild(WndType.ProfileNation);
            }
            else
            {
                Change(wndType, WndType.Lobby);
            }
        }
        else if (buttonName.Equals(ButtonNameRankTable))
        {
            // The reverse of Back: the title, panels and nation child are switched toward the rank
            // table.
            labelTitle.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ProfileWnd_OnClick01);
            panelProfile.gameObject.SetActive(false);
            rankTableSetter.gameObject.SetActive(true);
            HideChild(WndType.ProfileNation);
        }
    }
}
