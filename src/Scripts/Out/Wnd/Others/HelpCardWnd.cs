/*
 * Runs a card help window with six topic buttons. Init holds the first button's UIToggle and sets
 * every button label from localized text. Showing the window turns that toggle on and loads the
 * HelpCardKind topic. OnClick maps a clicked button name to a HelpType member and passes that
 * member's name string to the base window's LoadHelpText. The enum names themselves are therefore
 * the strings handed over, so renaming a member changes what is requested.
 */
using UnityEngine;

public class HelpCardWnd : HelpPlayModeWnd
{
    /// <summary>
    /// The member names matter here, not their order: ToString() turns each one into the string
    /// passed to LoadHelpText.
    /// </summary>
    private enum HelpType
    {
        HelpCardKind,
        HelpCardCategory,
        HelpCardRange,
        HelpCardMana,
        HelpCardStat,
        HelpCardEntityLevel,
    }

    const string ButtonNameKind = "ButtonKind";
    const string ButtonNameCategory = "ButtonCategory";
    const string ButtonNameMana = "ButtonMana";
    const string ButtonNameStat = "ButtonStat";
    const string ButtonNameEntityLevel = "ButtonEntityLevel";
    const string ButtonNameRange = "ButtonRange";

    public override void SetType() { wndType = WndType.HelpCard; }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonKind/Label", TextType.BookCardInfo_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonCategory/Label", TextType.BookCardInfo_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonRange/Label", TextType.BookCardInfo_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonStat/Label", TextType.HelpCardWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonEntityLevel/Label", TextType.HelpCardWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonMana/Label", TextType.HelpRuleWnd_InitUILabelSetter05);

        uiLabelSetter.SetUILabelText();
    }

    protected override void InitSelf()
    {
        // Only the Kind button's toggle is held, because OnShow turns it on to match the
        // HelpCardKind text that it loads.
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Container/Scroll View/Grid/ButtonKind", transform);

        if (null == toggle)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void OnShow()
    {
        // Without the toggle found in InitSelf, the window shows with no topic loaded.
        if (null == toggle)
        {
            return;
        }

        toggle.value = true;

        LoadHelpText(HelpType.HelpCardKind.ToString());
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for every button name, including names that match no branch below;
        // those leave the text unchanged.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (buttonName.Equals(ButtonNameKind))
        {
            LoadHelpText(HelpType.HelpCardKind.ToString());
        }
        else if (buttonName.Equals(ButtonNameCategory))
        {
            LoadHelpText(HelpType.HelpCardCategory.ToString());
        }
        else if (buttonName.Equals(ButtonNameRange))
        {
            LoadHelpText(HelpType.HelpCardRange.ToString());
        }
        else if (buttonName.Equals(ButtonNameMana))
        {
            LoadHelpText(HelpType.HelpCardMana.ToString());
        }
        else if (buttonName.Equals(ButtonNameStat))
        {
            LoadHelpText(HelpType.HelpCardStat.ToString());
        }
        else if (buttonName.Equals(ButtonNameEntityLevel))
        {
            LoadHelpText(HelpType.HelpCardEntityLevel.ToString());
        }
    }
}
