/*
 * Login choice window offering a Google sign-in and a guest path. OnInit looks up the two login
 * managers before registering label texts. OnClick hides the window, plays the click sound and
 * hands off to the manager that matches the pressed button. The guest path runs three Android
 * manager calls in a fixed sequence.
 */
using UnityEngine;

public class LoginSelectWnd : Wnd
{
    private const string ButtonNameGoogle = "ButtonGoogle";
    private const string ButtonNameGuest = "ButtonGuest";

    private GoogleLoginManager googleLoginManager;
    private AndroidManager androidManager;

    public override void SetType()
    {
        wndType = WndType.LoginSelect;
    }

    protected override void OnInit()
    {
        googleLoginManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<GoogleLoginManager>("GoogleLoginManager");
        // If a lookup fails, returning here also skips InitUILabelSetter, so the window's labels
        // are never registered.
        if (googleLoginManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
        if (androidManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonGuest/Label", TextType.LoginSelectWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonGoogle/Label", TextType.LoginSelectWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteTitle/Label", TextType.LoginSelectWnd_InitUILabelSetter03);
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // Hide runs before the button name is checked, so any click closes the window, even one
        // matching neither button.
        Hide();
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // The null checks repeat OnInit's because OnInit may have returned early and left a
        // manager unset.
        if (buttonName.Equals(ButtonNameGoogle) == true)
        {
            if (googleLoginManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(1);
                return;
            }

            googleLoginManager.Login();
        }
        else if (buttonName.Equals(ButtonNameGuest) == true)
        {
            if (androidManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            // Init, PluginInit and PluginAndroidId run in this order on every guest click.
            androidManager.Init();
            androidManager.PluginInit();
            androidManager.PluginAndroidId();
        }
    }
}
