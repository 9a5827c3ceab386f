/*
 * Terms-of-use consent window. The terms and policy buttons open addresses taken from the text
 * table and leave the window up. Accepting hides the window, records in the saved user file that
 * the terms window is not to be shown, and starts the second lobby loading stage. Cancelling quits
 * the application. Labels are registered in OnInit and get their text on each show.
 */
using UnityEngine;

public class TermsWnd : Wnd
{
    private const string ButtonNameTerms = "ButtonTerms";
    private const string ButtonNamePolicy = "ButtonPolicy";
    private const string ButtonNameOk = "ButtonOk";
    private const string ButtonNameCancel = "ButtonCancel";

    private StageManager stageManager;

    public override void SetType()
    {
        wndType = WndType.Terms;
    }

    protected override void OnInit()
    {
        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        // Returning here also skips label registration, so OnShow would have no labels to fill.
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Label", TextType.TermsWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("SpriteTerms/Label", TextType.TermsWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("SpriteTerms/ButtonTerms/Label", TextType.TermsWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("SpritePolicy/Label", TextType.TermsWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("SpritePolicy/ButtonPolicy/Label", TextType.TermsWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("ButtonOk/Label", TextType.TermsWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.TermsWnd_InitUILabelSetter07);
    }

    protected override void OnShow()
    {
        // Registered labels get their text each time the window is shown, not once at init.
        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if (buttonName.Equals(ButtonNameTerms) == true)
        {
            Application.OpenURL(MonoSingleton<TextManager>.Instance.GetValue(TextType.TermsWnd_OnClick01));
        }
        else if (buttonName.Equals(ButtonNamePolicy) == true)
        {
            Application.OpenURL(MonoSingleton<TextManager>.Instance.GetValue(TextType.TermsWnd_OnClick02));
        }
        else if (buttonName.Equals(ButtonNameOk) == true)
        {
            // Hides the window, then saves the flag, then starts loading; if SaveXml fails it only
            // logs and does not stop the load.
            Hide();
            SaveXml(false);
            stageManager.Loading(StageManager.LoadingState.LobbySecond);
        }
        else if (buttonName.Equals(ButtonNameCancel) == true)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Read-modify-write of user.xml. An existing file is read so its other fields are kept, a
    /// missing file starts from a fresh XmlUser, and only termsShow is changed before writing back.
    /// If reading yields null, the error is logged and nothing is written.
    /// </summary>
    private void SaveXml(bool termsShow)
    {
        XmlUser user = null;

        string fileFullPath = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/user.xml");
        if (System.IO.File.Exists(fileFullPath) == false)
        {
            user = new XmlUser();
        }
        else
        {
            MonoSingleton<XMLController>.Instance.ReadXML<XmlUser>(out user, fileFullPath);
        }

        if (user == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        user.termsShow = termsShow;
        MonoSingleton<XMLController>.Instance.WriteXML<XmlUser>(user, fileFullPath);
    }
}
