/*
 * Runs the training chapter-selection window, which shows one of two chapter child windows and
 * keeps the Chapter 02 button locked until the player's training level is at least 3 and challenge
 * level is at least 5. OnInit caches the currency child windows, the managers and the panel, and
 * OnShow refreshes the currency, the lock and which chapter is selected from the player's levels.
 * A chapter click starts the alpha fade, restyles both buttons at once and sets state to
 * ProcessWait. OnUpdate then swaps the child windows once Length seconds have passed, using the
 * shared lapse, state and wndTypeSelect fields.
 */
using UnityEngine;

/// <summary>
///   <para>훈련소 Wnd</para>
/// </summary>
public class TrainingWnd : Wnd
{
    /// <summary>
    /// None means idle. ProcessWait means a chapter click is waiting out Length before the child
    /// windows are swapped.
    /// </summary>
    private enum State
    {
        None = 0,
        ProcessWait
    }

    private const string ButtonNameBack = "ButtonBack";
    private const string ButtonNameChapter01 = "ButtonChapter01";
    private const string ButtonNameChapter02 = "ButtonChapter02";

    private const string GameObjectNameSpriteLock = "SpriteLock";
    private const string GameObjectNameSpriteAlpha = "SpriteAlpha";

    private const string SpriteNameSelected = "LobbySingleStoryChapterSelected";
    private const string SpriteNameUnSelected = "LobbySingleStoryChapterUnselected";

    /// <summary>
    /// Seconds between a chapter click and the child-window swap, measured from lapse, which holds
    /// Time.time at the click. For a click at 10.0, the swap happens on the first OnUpdate where
    /// Time.time is 10.5 or later.
    /// </summary>
    private const float Length = 0.5f;
    private float lapse;

    private State state;

    private PlayerGoldWnd playerGoldWnd = null;
    private PlayerGemWnd playerGemWnd = null;
    private PlayerFragmentWnd playerFragmentWnd = null;

    private UserManager userManager = null;
    private TrainingManager trainingManager = null;
    private StageManager stageManager = null;

    private TweenAlpha tweenAlpha = null;
    private UIPanel panel = null;

    /// <summary>
    /// Chapter chosen by the most recent click, read by OnProcessWait when the wait ends.
    /// </summary>
    private WndType wndTypeSelect;

    public override void SetType()
    {
        wndType = WndType.Training;
    }

    /// <summary>
    /// Each lookup stops at the first missing item and logs its own code from 1 to 7, leaving the
    /// later fields null. OnShow checks those fields and then does nothing, and InitUILabelSetter
    /// runs only when every lookup succeeded.
    /// </summary>
    protected override void OnInit()
    {
        backButtonName = ButtonNameBack;

        playerGoldWnd = GetComponentInChildren<PlayerGoldWnd>();
        if (playerGoldWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        playerGoldWnd.InitDesendants();

        playerGemWnd = GetComponentInChildren<PlayerGemWnd>();
        if (playerGemWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        playerGemWnd.InitDesendants();

        playerFragmentWnd = GetComponentInChildren<PlayerFragmentWnd>();
        if (playerFragmentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        playerFragmentWnd.InitDesendants();

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        panel = GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // Found by name under the panel. UpdateAlpha replays this fade on each chapter click.
        tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameSpriteAlpha, panel.transform);

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        // Init clears any earlier registrations, so the paths must be added after it.
        // SetUILabelText writes the texts and empties the list again.
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelTraining", TextType.PracticeWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonChapter01/Label", TextType.TrainingWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonChapter02/Label", TextType.TrainingWnd_InitUILabelSetter02);

        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        if (playerGoldWnd == null || playerGemWnd == null || playerFragmentWnd == null || userManager == null || trainingManager == null || stageManager == null || tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        playerGoldWnd.SetGold();
        playerGemWnd.SetGem();
        playerFragmentWnd.SetFragment();

        // Halts any fade still running from a chapter click made on an earlier visit.
        tweenAlpha.enabled = false;

        // 버튼 활성화 / 비활성화
        SetEnableButton();

        // In the training game type, trainingManager.Level replaces the stored account level when
        // choosing which chapter is shown. SetEnableButton still uses the stored level for the
        // lock. With a stored level of 2, a trainingManager.Level of 3 and challenge level 5,
        // chapter 2 is shown while its button stays grey and locked.
        int trainingLevel = userManager.Player.GetTrainingLevel(userManager.MyAccount);
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            trainingLevel = trainingManager.Level;
        }

        // Both conditions are needed, with the challenge level cast to int. Training 3 with
        // challenge 4 falls to the chapter 1 branch.
        if (3 <= trainingLevel && 5 <= (int)userManager.Player.GetChallengeLevel(userManager.MyAccount))
        {
            UpdateButton(Vector3.one, new Vector3(1.2f, 1.2f),
                         Color.white, new Color(0.878f, 0.749f, 0.278f),
                         SpriteNameUnSelected, SpriteNameSelected);

            HideChild(WndType.TrainingChapter01);
            ShowChild(WndType.TrainingChapter02);
        }
        else
        {
            // GetColor(3) gives the Chapter 02 label white only when the stored training level is
            // at least 3, and grey otherwise.
            UpdateButton(new Vector3(1.2f, 1.2f), Vector3.one,
                         new Color(0.878f, 0.749f, 0.278f), GetColor(3),
                         SpriteNameSelected, SpriteNameUnSelected);

            ShowChild(WndType.TrainingChapter01);
            HideChild(WndType.TrainingChapter02);
        }

        // The NPC child is shown only while the tutorial stage equals StoryGameBefore.
        if (TutorialStage.TutorialStageType.StoryGameBefore == userManager.Player.GetTutorialStage(userManager.MyAccount))
        {
            ShowChild(WndType.TrainingNPC);
        }
        else
        {
            HideChild(WndType.TrainingNPC);
        }

        // Cancels any swap still pending from a click made before the window was last hidden.
        state = State.None;
    }

    /// <summary>
    /// Applies the same unlock rule as OnShow, but always from the stored account level.
    /// </summary>
    private void SetEnableButton()
    {   
        if (3 <= userManager.Player.GetTrainingLevel(userManager.MyAccount) 
            && 5 <= (int)userManager.Player.GetChallengeLevel(userManager.MyAccount))
        {
            SetColor(ButtonNameChapter02, Color.white, true);
        }
        else
        {
            SetColor(ButtonNameChapter02, new Color(0.3f, 0.3f, 0.3f), false);
        }
    }

    /// <summary>
    /// Gives the named button one tint across its sprites and its normal, hover and pressed colors,
    /// so pressing it doesn't change the tint. The lock sprite is shown only when enable is false.
    /// This is visual only, so OnClick checks the unlock rule again on its own.
    /// </summary>
    private void SetColor(string theName, Color color, bool enable)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(theName, panel.transform);
        if (sprite == null)
        {
            return;
        }

        // This also tints the lock sprite along with the other child sprites, which is why its
        // color is put back below.
        SetSpriteColor(sprite.transform, color);

        UIButton button = sprite.GetComponent<UIButton>();
        if (button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        button.defaultColor = color;
        button.hover = color;
        button.pressed = color;

        // 자물쇠 모습 설정
        UISprite lockSprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteLock, button.transform);
        if (lockSprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // Undoes the tint that SetSpriteColor just applied to the lock.
        lockSprite.color = Color.white;
        lockSprite.gameObject.SetActive(!enable);

        if (enable)
        {
            SetButtonLabelColor(theName, new Color(0.878f, 0.749f, 0.278f));
        }
        else
        {
            SetButtonLabelColor(theName, new Color(0.3f, 0.3f, 0.3f));
        }
    }

    private void SetSpriteColor(Transform theTransform, Color color)
    {
        // By default this includes a sprite on theTransform itself and skips inactive children.
        UISprite[] sprites = theTransform.GetComponentsInChildren<UISprite>();
        if (sprites == null)
        {
            return;
        }

        foreach (UISprite sprite in sprites)
        {
            sprite.color = color;
        }
    }

    private void SetButtonLabelColor(string theName, Color color)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(theName, panel.transform);
        if (sprite == null)
        {
            return;
        }

        // Takes the first UILabel found under the button, which includes the button's own object.
        UILabel label = sprite.GetComponentInChildren<UILabel>();
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        label.color = color;
    }
    
    /// <summary>
    /// Returns white when the stored training level is at least theLevel, and grey when it is lower
    /// or a manager is missing. For example, level 2 with theLevel 3 gives grey.
    /// </summary>
    private Color GetColor(int theLevel)
    {
        if (userManager == null || stageManager == null)
        {
            return new Color(0.3f, 0.3f, 0.3f);
        }

        // 훈련 레벨을 확인한다.
        int level = userManager.Player.GetTrainingLevel(userManager.MyAccount);
        if (level < theLevel)
        {
            return new Color(0.3f, 0.3f, 0.3f);
        }

        return Color.white;
    }

    /// <summary>
    /// The first pair of each argument goes to Chapter 01 and the second pair to Chapter 02.
    /// Callers pass scale 1.2, a gold label and the selected sprite for the chosen chapter, and
    /// scale 1 with the unselected sprite for the other.
    /// </summary>
    private void UpdateButton(Vector3 scaleChapter01, Vector3 scaleChapter02,
                              Color colorChapter01, Color colorChapter02,
                              string spriteNameChapter01, string spriteNameChapter02)
    {
        SetButtonScale(ButtonNameChapter01, scaleChapter01);
        SetButtonScale(ButtonNameChapter02, scaleChapter02);

        SetButtonLabelColor(ButtonNameChapter01, colorChapter01);
        SetButtonLabelColor(ButtonNameChapter02, colorChapter02);

        SetSprite(ButtonNameChapter01, spriteNameChapter01);
        SetSprite(ButtonNameChapter02, spriteNameChapter02);
    }

    private void SetButtonScale(string theName, Vector3 to)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        TweenScale tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(theName, panel.transform);
        if (tweenScale == null)
        {
            return;
        }

        // Starting from the current scale lets a tween interrupted halfway, say at 1.1, ease on to
        // the new target instead of jumping. A tweenFactor of 0 restarts the tween from `from`.
        tweenScale.from = tweenScale.transform.localScale;
        tweenScale.to = to;
        tweenScale.tweenFactor = 0;
        tweenScale.PlayForward();
    }

    private void SetSprite(string child, string spriteName)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UIButton button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(child, panel.transform);
        if (button == null)
        {
            return;
        }

        // All four states get the same sprite, so hover, press and disabled never change the
        // button's image.
        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;
        button.pressedSprite = spriteName;
        button.disabledSprite = spriteName;
    }

    /// <summary>
    /// The click sound plays before any check, so a blocked Back press still makes a sound.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (userManager == null)
        {
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if (buttonName.Equals(ButtonNameBack))
        {
            // Uses the enum's order. Back is ignored until the tutorial reaches Reward and, while
            // chapter 2 is showing, until it reaches End.
            if (userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.Reward)
            {
                return;
            }

            if (IsShowChild(WndType.TrainingChapter02))
            {
                if (userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.End)
                {
                    return;
                }
            }

            Change(wndType, WndType.Lobby);
        }
        else if (buttonName.Equals(ButtonNameChapter01))
        {
            // Chapter 01 has no lock. The fade and button styling start now, but the child swap
            // waits for OnProcessWait.
            UpdateAlpha();
            UpdateButton(new Vector3(1.2f, 1.2f), Vector3.one,
                         new Color(0.878f, 0.749f, 0.278f), GetColor(3),
                         SpriteNameSelected, SpriteNameUnSelected);

            wndTypeSelect = WndType.TrainingChapter01;
            // A repeated click restarts the timer and overwrites wndTypeSelect, so only the last
            // clicked chapter is shown.
            lapse = Time.time;
            state = State.ProcessWait;
        }
        else if (buttonName.Equals(ButtonNameChapter02))
        {
            // The button can still be clicked while it looks locked, so the rule is checked again
            // here and an OK message is shown instead.
            if (3 > userManager.Player.GetTrainingLevel(userManager.MyAccount)
                || 5 > (int)userManager.Player.GetChallengeLevel(userManager.MyAccount))
            {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.TrainingWnd_OnClick), MessageWnd.Type.Ok);
                return;
            }

            UpdateAlpha();
            UpdateButton(Vector3.one, new Vector3(1.2f, 1.2f),
                         Color.white, new Color(0.878f, 0.749f, 0.278f),
                         SpriteNameUnSelected, SpriteNameSelected);

            wndTypeSelect = WndType.TrainingChapter02;
            lapse = Time.time;
            state = State.ProcessWait;
        }
    }

    private void UpdateAlpha()
    {
        if (tweenAlpha == null)
        {
            return;
        }

        // Resetting the factor to 0 replays the fade from the start, even if one is still running.
        tweenAlpha.tweenFactor = 0f;
        tweenAlpha.PlayForward();
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessWait)
        {
            OnProcessWait();
        }
    }

    private void OnProcessWait()
    {
        // 일정 시간 기다린다.
        if (Time.time - lapse < Length)
        {
            return;
        }

        if (wndTypeSelect == WndType.TrainingChapter01)
        {
            ShowChild(WndType.TrainingChapter01);
            HideChild(WndType.TrainingChapter02);
        }
        else if (wndTypeSelect == WndType.TrainingChapter02)
        {
            HideChild(WndType.TrainingChapter01);
            ShowChild(WndType.TrainingChapter02);
        }

        // Back to idle, so later frames skip OnProcessWait until the next chapter click.
        state = State.None;
    }
}
