/*
 * Runs the info tab of the options screen. On init it looks up the web view child, the sibling
 * game-options window, the top and lobby windows, the customer and language panels, and the user,
 * option and loading managers. A failed lookup logs a numbered error and, except for the user
 * manager, stops init there. OnClick routes each button name to one action: a panel, a mail link,
 * a lobby view change, a web page or a language change. A language change goes through
 * SetLanguage, which stores the option, reloads text, relabels the window tree and re-selects the
 * matching toggle from the map built in OnInit.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionInfoWnd : Wnd
{
    const string WndNameWebView = "WebViewWnd";
    const string PanelNameCustmomerPanel = "CustomerPanel";
    const string PanelNameLanguagePanel = "LanguagePanel";
    /// <summary>
    /// These names are compared with the buttonName passed to OnClick, and several also build label
    /// paths in InitUILabelSetter.
    /// </summary>
    const string ButtonNameNotice = "ButtonNotice";
    const string ButtonNameCafe = "ButtonCafe";
    const string ButtonNameCustomerCenter = "ButtonCustomerCenter";
    const string ButtonNameCancelCustomer = "ButtonCancelCustomer";
    const string ButtonNameCancelLanguage = "ButtonCancelLanguage";
    const string ButtonNameGameInquiry = "ButtonGameInquiry";
    const string ButtonNamePayment = "ButtonPayment";
    const string ButtonNameBugInquiry = "ButtonBugInquiry";
    const string ButtonNameRecommend = "ButtonRecommend";
    const string ButtonNameIntro = "ButtonIntro";
    const string ButtonNameCreator = "ButtonCreator";
    const string ButtonNameLanguage = "ButtonLanguage";
    const string ButtonNameKorean = "ButtonKorean";
    const string ButtonNameEnglish = "ButtonEnglish";
    /// <summary>
    /// Prefix of every mail link; OnClick appends a localized query template to it and fills that
    /// template's placeholders with string.Format.
    /// </summary>
    const string EmailForm = "mailto:support@studio.example?";
    WebViewWnd webViewWnd = null;
    OptionGameWnd optionGameWnd = null;
    TopWnd topWnd = null;
    LobbyWnd lobbyWnd = null;
    UIPanel panel = null;
    UIPanel panelLanguage = null;
    UserManager userManager = null;
    GameOptionManager gameOptionManager = null;
    LoadingManager loadingManager = null;
    /// <summary>
    /// Maps each selectable language to its toggle under the language panel; filled in OnInit and
    /// read by SetLanguageToggle to mark the stored language.
    /// </summary>
    Dictionary<TextManager.LanguageType, UIToggle> languageToggle = new Dictionary<TextManager.LanguageType, UIToggle>();

    protected override void OnInit()
    {
        // The web view is hidden as soon as it is found, so it stays out of sight until a Notice
        // or Cafe click calls ShowWebView.
        webViewWnd = MonoSingleton<UtilManager>.Instance.GetChild<WebViewWnd>(WndNameWebView,
                                                                              transform);
        if (null == webViewWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        webViewWnd.gameObject.SetActive(false);

        // Found through parentWnd, so it is the game tab of the same options window;
        // OnApplicationQuit saves settings through it.
        optionGameWnd = parentWnd.FindChild(WndType.OptionGame) as OptionGameWnd;
        if (null == optionGameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameCustmomerPanel, transform);
        if (null == panel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        // Unlike the other lookups, a missing user manager is logged without returning. OnClick's
        // null check then makes every button return early.
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
        }

        panelLanguage = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameLanguagePanel, transform);
        if (null == panelLanguage)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
        if (null == gameOptionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // Clearing first keeps a repeated OnInit from throwing on duplicate keys in Add.
        languageToggle.Clear();
        UIToggle toggle = null;
        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameKorean, panelLanguage.transform);
        if (null == toggle)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        languageToggle.Add(TextManager.LanguageType.Korean, toggle);

        toggle = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>(ButtonNameEnglish, panelLanguage.transform);
        if (null == toggle)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        // The lobby window is reached through the top window; OnClick asks it to switch to the
        // Creator or Intro view.
        lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (null == lobbyWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        languageToggle.Add(TextManager.LanguageType.English, toggle);

        loadingManager = MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>("LoadingManager");
        if (null == loadingManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        // Runs only after the toggle map and the option manager are ready, so the stored
        // language's toggle starts selected.
        SetLanguageToggle();

        InitUILabelSetter();
    }

    /// <summary>
    /// Turns on the toggle of the language held by gameOptionManager. If the manager is missing or
    /// that language has no entry in the map, it logs and changes nothing.
    /// </summary>
    void SetLanguageToggle()
    {
        if (null == gameOptionManager || !languageToggle.ContainsKey(gameOptionManager.Language))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        languageToggle[gameOptionManager.Language].value = true;
    }

    /// <summary>
    /// Each entry pairs a child path under this transform with a text key, and SetUILabelText at
    /// the end writes them all in the current language. The language button and the language panel
    /// title use the same key, so they show the same text.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType(ButtonNameNotice + "/Label", TextType.OptionInfoWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameCafe + "/Label", TextType.OptionInfoWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameCustomerCenter + "/Label", TextType.OptionInfoWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("ButtonIntro/Label", TextType.OptionInfoWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("ButtonCreator/Label", TextType.OptionInfoWnd_InitUILabelSetter05);

        // CustomerPanel
        uiLabelSetter.AddLabelPathAndTextType(PanelNameCustmomerPanel + "/SpriteTitle/Label", TextType.OptionInfoWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameCustmomerPanel + "/ButtonGameInquiry/Label", TextType.OptionInfoWnd_InitUILabelSetter07);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameCustmomerPanel + "/ButtonPayment/Label", TextType.OptionInfoWnd_InitUILabelSetter08);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameCustmomerPanel + "/ButtonBugInquiry/Label", TextType.OptionInfoWnd_InitUILabelSetter09);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameCustmomerPanel + "/ButtonRecommend/Label", TextType.OptionInfoWnd_InitUILabelSetter10);

        // Language
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameLanguage + "/Label", TextType.OptionInfoWnd_InitUILabelSetter11);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameLanguagePanel + "/SpriteTitle/Label", TextType.OptionInfoWnd_InitUILabelSetter11);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameLanguagePanel + "/ButtonKorean/Label", TextType.OptionInfoWnd_InitUILabelSetter12);
        uiLabelSetter.AddLabelPathAndTextType(PanelNameLanguagePanel + "/ButtonEnglish/Label", TextType.OptionInfoWnd_InitUILabelSetter13);

        uiLabelSetter.SetUILabelText();
    }

    public override void SetType()
    {
        wndType = WndType.OptionInfo;
    }

    /// <summary>
    /// Plays the click sound first, even for names it does not handle. Any null reference it may
    /// touch makes it log and return, so one missing piece disables every button. The else-if chain
    /// acts on at most one name, and unknown names fall through with no effect.
    /// </summary>
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (null == webViewWnd ||
            null == userManager ||
            null == panel ||
            null == lobbyWnd ||
            null == panelLanguage)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // CustomerCenter
        if (buttonName.Equals(ButtonNameCustomerCenter))
        {
            panel.gameObject.SetActive(true);
        }
        // 문의하기 - 게임 문의
        else if (buttonName.Equals(ButtonNameGameInquiry))
        {
            // string.Format fills the localized template with the player name, device model,
            // operating system and version string as arguments 0 to 3.
            Application.OpenURL(string.Format(EmailForm + MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick01),
                                              userManager.GetName(userManager.MyAccount),
                                              SystemInfo.deviceModel,
                                              SystemInfo.operatingSystem,
                                              "1.0." + "11770"));
        }
        // 문의하기 - 결제 오류 문의
        else if (buttonName.Equals(ButtonNamePayment))
        {
            // Payment and recommend mails pass only the player name, so their templates may use
            // only {0}. A higher index makes string.Format throw a FormatException.
            Application.OpenURL(string.Format(EmailForm + MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick02),
                                              userManager.GetName(userManager.MyAccount)));
        }
        // 버그 제보하기
        else if (buttonName.Equals(ButtonNameBugInquiry))
        {
            Application.OpenURL(string.Format(EmailForm + MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick03),
                                              userManager.GetName(userManager.MyAccount),
                                              SystemInfo.deviceModel,
                                              SystemInfo.operatingSystem,
                                              "1.0." + "11770"));
        }
        // 개선 사항만 추천하기
        else if (buttonName.Equals(ButtonNameRecommend))
        {
            Application.OpenURL(string.Format(EmailForm + MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick04),
                                              userManager.GetName(userManager.MyAccount)));
        }
        else if (buttonName.Equals(ButtonNameCancelCustomer))
        {
            panel.gameObject.SetActive(false);
        }
        // 제작진
        else if (buttonName.Equals(ButtonNameCreator))
        {
            // Asks the lobby window to change from the Lobby view to the Creator view.
            lobbyWnd.Change(WndType.Lobby, WndType.Creator);
        }

        // Language
        else if (buttonName.Equals(ButtonNameLanguage))
        {
            panelLanguage.gameObject.SetActive(true);
        }
        else if (buttonName.Equals(ButtonNameIntro))
        {
            lobbyWnd.Change(WndType.Lobby, WndType.Intro);
        }
        else if (buttonName.Equals(ButtonNameCancelLanguage))
        {
            panelLanguage.gameObject.SetActive(false);
        }

        else if (buttonName.Equals(ButtonNameKorean))
        {
            SetLanguage(TextManager.LanguageType.Korean);
        }
        else if (buttonName.Equals(ButtonNameEnglish))
        {
            SetLanguage(TextManager.LanguageType.English);
        }

        // WebView
        else if (buttonName.Equals(ButtonNameNotice))
        {
            // The page address is read from the text table, so it follows the current language.
            webViewWnd.ShowWebView(MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick05));
        }
        else if (buttonName.Equals(ButtonNameCafe))
        {
            webViewWnd.ShowWebView(MonoSingleton<TextManager>.Instance.GetValue(TextType.OpitionInfoWnd_OnClick06));
        }
    }

    /// <summary>
    /// Order matters: the option is stored first, then TextManager switches and reloads its table,
    /// and only then does the top window relabel its descendants, so they read the new strings.
    /// After that FireBaseManager.ChangeTopic runs, the toggle is re-synced from the stored option,
    /// and the loading manager gets GameSimple. A missing top window, option manager or loading
    /// manager stops it before anything changes.
    /// </summary>
    void SetLanguage(TextManager.LanguageType type)
    {
        if (null == topWnd ||
            null == gameOptionManager ||
            null == loadingManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        gameOptionManager.SetLanguage(type);

        MonoSingleton<TextManager>.Instance.SetLanguage(type);
        MonoSingleton<TextManager>.Instance.LoadText();
        topWnd.SetLanguageDesendants();
        MonoSingleton<FireBaseManager>.Instance.ChangeTopic();

        SetLanguageToggle();

        loadingManager.SetLoadSoundType(LoadingType.GameSimple);
    }

    /// <summary>
    /// True only when the web view is active in the hierarchy and enabled; false when it was never
    /// found. OptionWnd forwards this result.
    /// </summary>
    public bool ActiveWebView()
    {
        if (null == webViewWnd)
        {
            return false;
        }

        return webViewWnd.isActiveAndEnabled;
    }

    /// <summary>
    /// Unity calls this when the application quits; saving here keeps settings even when the
    /// options window is never hidden.
    /// </summary>
    void OnApplicationQuit()
    {
        if (null != optionGameWnd)
        {
            optionGameWnd.SaveXml();
        }
    }
}
