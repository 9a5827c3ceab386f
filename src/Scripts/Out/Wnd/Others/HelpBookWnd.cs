/*
 * Runs a help window with a single topic button. On init it finds that button's UIToggle and sets
 * the button's label from localized text. Each time the window is shown, it switches the toggle on
 * and passes the name of the only HelpType member to the base window's LoadHelpText. Clicking that
 * button plays the click sound and reloads the same topic.
 */
using UnityEngine;

public class HelpBookWnd : HelpPlayModeWnd
{
    private enum HelpType
    {
        HelpBook,
    }

    const string ButtonNameBook = "ButtonBook";

    public override void SetType() { wndType = WndType.HelpBook; }

    protected override void InitSelf()
    {
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Container/Scroll View/Grid/ButtonBook", transform);

        if (null == toggle)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Container/Scroll View/Grid/ButtonBook/Label", TextType.HelpBookWnd_InitUILabel01);
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        // If InitSelf did not find the toggle, showing the window loads nothing.
        if (null == toggle)
        {
            return;
        }

        toggle.value = true;

        LoadHelpText(HelpType.HelpBook.ToString());
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameBook))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

            LoadHelpText(HelpType.HelpBook.ToString());
        }
    }
}
