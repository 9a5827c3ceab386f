/*
 * Shows a refund notice window whose two labels are filled from text table entries and whose terms
 * button opens a URL read from the text table; every click plays the common click sound first.
 */
using UnityEngine;

/// <summary>
/// 구매 환불 고지서 창
/// </summary>
public class RefoundNoticeWnd : Wnd
{
    private const string ButtonNameTerms = "ButtonTerms";

    public override void SetType()
    {
        wndType = WndType.RefoundNotice;
    }

    protected override void OnInit()
    {
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);
        uiLabelSetter.AddLabelPathAndTextType("Label", TextType.RefoundNoticeWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonTerms", TextType.RefoundNoticeWnd_InitUILabelSetter02);
        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // Only the terms button has an action; any other button only makes the click sound.
        if (buttonName.Equals(ButtonNameTerms))
        {
            Application.OpenURL(MonoSingleton<TextManager>.Instance.GetValue(TextType.RefoundNoticeWnd_OnClick01));
        }
    }
}
