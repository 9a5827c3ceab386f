/*
 * Title backdrop window whose start button, touch-message sprite and title sprite all start
 * hidden. Showing it runs the updater. Complete later reveals the start button and its sprite, and
 * a start click hides them again and begins the first lobby loading stage. ActiveTitle reveals the
 * title sprite and returns the transform that TitleWnd attaches logo effects to.
 */
using UnityEngine;

public class TitleBackWnd : Wnd
{
    private const string ButtonNameStart = "ButtonStart";
    private const string SpriteNameStart = "SpriteNoticeBack";
    private const string SpriteNameTitle = "SpriteTitle";
    private const int TitleCount = 5;

    private UIButton startButton;
    private UISprite spriteStart;
    private UISprite spriteTitle;

    private Main main;
    private StageManager stageManager;
    private Updater updater;

    public override void SetType()
    {
        wndType = WndType.TitleBack;
    }

    protected override void OnInit()
    {
        main = MonoSingleton<UtilManager>.Instance.FindComponent<Main>("Main");
        // Early returns here leave the later children in their prefab state and skip the updater
        // lookup and label registration.
        if (main == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        startButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameStart, transform);
        if (startButton != null)
        {
            // The button stays hidden until Complete is called, so the player cannot start before
            // then.
            startButton.gameObject.SetActive(false);
        }

        spriteStart = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameStart, transform);
        if (spriteStart != null)
        {
            spriteStart.gameObject.SetActive(false);
        }

        spriteTitle = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTitle, transform);
        if (spriteTitle != null)
        {
            spriteTitle.gameObject.SetActive(false);
        }

        updater = MonoSingleton<UtilManager>.Instance.FindComponent<Updater>("Updater");
        if (updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("SpriteNoticeBack/LabelTouchMessage", TextType.TitleBackWnd_InitUILabelSetter01);
    }

    protected override void OnShow()
    {
        if (main == null || updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The updater is started on every show; label texts are applied after it is started.
        updater.Do();
        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameStart) == true)
        {
            if (stageManager == null || startButton == null || spriteStart == null)
            {
                return;
            }

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            // Hiding both at once stops a second tap from starting the load again.
            startButton.gameObject.SetActive(false);
            spriteStart.gameObject.SetActive(false);

            stageManager.Loading(StageManager.LoadingState.LobbyFirst);
        }
    }

    /// <summary>
    /// Public hook that makes the start button and its message visible; if either was not found, it
    /// logs and does nothing.
    /// </summary>
    public void Complete()
    {
        if (startButton == null || spriteStart == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        startButton.gameObject.SetActive(true);
        spriteStart.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns null when the title sprite was not found, and TitleWnd.AddTitleEffect treats that as
    /// an error.
    /// </summary>
    public Transform ActiveTitle()
    {
        if (spriteTitle == null)
        {
            return null;
        }

        spriteTitle.gameObject.SetActive(true);
        
        return spriteTitle.transform;
    }
}
