/*
 * Runs a currency help window with gold, gem and fragment topics. InitSelf holds the gold button's
 * UIToggle. If that toggle is missing, the failure is logged and OnShow later does nothing.
 * Otherwise OnShow selects the toggle and loads the gold topic. Each click plays the common click
 * sound and, for a known button name, passes the matching HelpType member's name to the base
 * window's LoadHelpText.
 */
using UnityEngine;

public class HelpGameMoneyWnd : HelpPlayModeWnd
{
    private enum HelpType
    {
        HelpGameMoneyGold,
        HelpGameMoneyGem,
        HelpGameMoneyFragment,
    }

    const string ButtonNameGold = "ButtonGold";
    const string ButtonNameGem = "ButtonGem";
    const string ButtonNameFragment = "ButtonFragment";

    public override void SetType() { wndType = WndType.HelpGameMoney; }

    protected override void InitSelf()
    {
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Container/Scroll View/Grid/ButtonGold", transform);

        if (null == toggle)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonGold/Label", TextType.HelpGameMoneyWnd_InitUILabel01);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonGem/Label", TextType.HelpGameMoneyWnd_InitUILabel02);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonFragment/Label", TextType.HelpGameMoneyWnd_InitUILabel03);

        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        if (null == toggle)
        {
            return;
        }

        // Turning the gold toggle on keeps the highlighted button in step with the gold text
        // loaded next.
        toggle.value = true;

        LoadHelpText(HelpType.HelpGameMoneyGold.ToString());
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The sound plays before the name check, so an unrecognized button still clicks but loads
        // nothing.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (buttonName.Equals(ButtonNameGold))
        {
            LoadHelpText(HelpType.HelpGameMoneyGold.ToString());
        }
        else if (buttonName.Equals(ButtonNameGem))
        {
            LoadHelpText(HelpType.HelpGameMoneyGem.ToString());
        }
        else if (buttonName.Equals(ButtonNameFragment))
        {
            LoadHelpText(HelpType.HelpGameMoneyFragment.ToString());
        }
    }
}
