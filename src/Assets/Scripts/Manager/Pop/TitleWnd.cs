/*
 * Title screen controller. OnInit collects the TitleBack child window, the leader panel, the
 * effect manager, the legacy background under the UI back camera, the version label and the notice
 * manager, and stops at the first one missing. Each show switches the background, shows TitleBack,
 * attaches title effects, plays title music, logs the screen and re-arms a one-shot check.
 * OnUpdate then waits for the notice manager to finish loading and shows the maintenance notice
 * once. The back button toggles an exit prompt, and hiding destroys the effects under the leader
 * panel.
 */
using System.IO;
using UnityEngine;

public class TitleWnd : Wnd
{
    private const string PanelNameLeader = "PanelLeader";
    private const string TransformNameLeaders = "TransformLeaders";
    private const string LabelNameVersion = "LabelVersion";

    private UIPanel panelLeader;

    private TitleBackWnd titleBackWnd;
    private EffectManager effectManager;
    private UILegacyBack uiLegacyBack;
    private NoticeManager noticeManager;

    /// <summary>
    /// Starts armed, and OnShow re-arms it, so the maintenance notice is requested once per showing
    /// after notices load.
    /// </summary>
    private State state = State.MaintenanceNoticeCheck;

    public enum MessageActionType
    {
        Exit,
    }

    private enum State
    {
        None,
        MaintenanceNoticeCheck
    }

    public override void SetType()
    {
        wndType = WndType.Title;
    }

    protected override void OnInit()
    {
        // OnClick compares incoming button names against this value.
        backButtonName = "backButton";

        titleBackWnd = FindChild(WndType.TitleBack) as TitleBackWnd;
        if (titleBackWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panelLeader = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameLeader, transform);
        if (panelLeader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Camera backCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("CameraUIBack");
        if (backCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        uiLegacyBack = backCamera.GetComponentInChildren<UILegacyBack>();
        if (uiLegacyBack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        UILabel uiVersionLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameVersion, transform);
        if (uiVersionLabel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        noticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<NoticeManager>();
        if (noticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // The label shows a fixed version string; the " MY" suffix added below marks that a custom
        // config file exists in the save folder.
        uiVersionLabel.text = "v" + "1.0." + "11770";

        string configFileFullPath = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/CustomConfig.xml");
        if (File.Exists(configFileFullPath) == true)
        {
            uiVersionLabel.text += " MY";
        }
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // Without a message window no click is handled, including the back button.
        if (messageWnd == null)
        {
            return;
        }

        if (buttonName.Equals(backButtonName) == true)
        {
            // Back closes the message window if it is open; otherwise it opens an Ok/Cancel prompt
            // tagged Exit, which MessageAction resolves.
            if (messageWnd.IsShow() == true)
            {
                MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

                messageWnd.Hide();
            }
            else
            {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.TitleWnd_OnClick), MessageWnd.Type.OkCancel, this, MessageActionType.Exit);
            }
        }
    }

    public override void MessageAction(object actionType)
    {
        // The cast expects the MessageActionType value that OnClick passed to Message.
        MessageActionType type = (MessageActionType)actionType;

        if (type == MessageActionType.Exit)
        {
            Application.Quit();
        }
    }

    protected override void OnUpdate()
    {
        // Returns until the notice manager reports its load as done, then clears state so the
        // notice is requested only once.
        if (state == State.None || noticeManager == null || noticeManager.TheCompleteLoad == false)
        {
            return;
        }

        state = State.None;
        noticeManager.ShowNotice(NoticeManager.NoticeType.Maintenance);
    }

    protected override void OnShow()
    {
        if (titleBackWnd == null || uiLegacyBack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        uiLegacyBack.ChangBackGround(UILegacyBack.BackGroundName.TitleBack);
        
        titleBackWnd.Show();
        AddTitleEffect();

        state = State.MaintenanceNoticeCheck;

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BGMTitle);
        MonoSingleton<GA>.Instance.LogScreen("Title");
    }

    public void AddTitleEffect()
    {
        if (panelLeader == null || titleBackWnd == null || effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // ActiveTitle also makes the title sprite visible, so the logos appear together with it;
        // the third effect is parented to the effect manager's own transform.
        Transform titleTransform = titleBackWnd.ActiveTitle();
        if (titleTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager.Create(Effect.Type.UITitleLogo01, titleTransform);
        effectManager.Create(Effect.Type.UITitleLogo02, titleTransform);
        effectManager.Create(Effect.Type.UILobby, effectManager.transform);
    }

    protected override void OnHide()
    {
        base.OnHide();

        if (panelLeader == null)
        {
            return;
        }

        // Only Effect components under the leader panel are collected, and each one's whole
        // GameObject is destroyed.
        Effect[] effects = panelLeader.GetComponentsInChildren<Effect>();
        foreach (Effect effect in effects)
        {
            Destroy(effect.gameObject);
        }
    }
}
