/*
 * Shows a quick tip panel once, early in a match, to players with fewer than MAXPlayed recorded
 * games, and lets them page through seven tips by hand. Each frame OnUpdate first hides a timed
 * panel after Length seconds. Then, while state is None and the game type is normal, AI or
 * friendly match, it passes the player's turn order to UpdateQuickTip. On the matching turn,
 * SetState moves state to QuickTip01 and raises show, and UpdateQuickTip fades the panel in and
 * fills it through SetQuickTip. OnShow and OnHide both call Reset, which returns state to None and
 * preloads tip 01, so the automatic tip can fire again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines the <see cref="QuickTipWnd" />
/// </summary>
public class QuickTipWnd : Wnd
{
    #region Variables

    #region Constant Variables

    /// <summary>
    /// 플레이 횟수 한계치
    /// </summary>
    private const int MAXPlayed = 5;

    /// <summary>
    /// SpriteQuickTip
    /// </summary>
    private const string SpriteNameQuickTip = "SpriteQuickTip";

    /// <summary>
    /// LabelExplanation
    /// </summary>
    private const string LabelNameExplanation = "LabelExplanation";

    /// <summary>
    /// ButtonQuick
    /// </summary>
    private const string ButtonNameQuick = "ButtonQuick";

    /// <summary>
    /// ButtonLeft
    /// </summary>
    private const string ButtonNameLeft = "ButtonLeft";

    /// <summary>
    /// ButtonRight
    /// </summary>
    private const string ButtonNameRight = "ButtonRight";

    /// <summary>
    /// ButtonVictory
    /// </summary>
    private const string ButtonNameVictory = "ButtonVictory";

    /// <summary>
    /// ButtonSummon
    /// </summary>
    private const string ButtonNameSummon = "ButtonSummon";

    /// <summary>
    /// ButtonActing
    /// </summary>
    private const string ButtonNameActing = "ButtonActing";

    /// <summary>
    /// PanelSprite
    /// </summary>
    private const string PanelNameSprite = "PanelSprite";

    /// <summary>
    /// QuickMenu
    /// </summary>
    private const string GameObjectNameQuickMenu = "QuickMenu";

    /// <summary>
    /// LabelSummon
    /// </summary>
    private const string LabelNameLabelSummon = "LabelSummon";

    /// <summary>
    /// 대기 시간
    /// </summary>
    private const float Length = 5;

    #endregion

    /// <summary>
    /// ProcessState를 나타냅니다.
    /// </summary>
    private enum ProcessState
    {
        /// <summary>
        /// No timed hide is pending, so the panel stays as the buttons leave it.
        /// </summary>
        None = 0,
        /// <summary>
        /// Set when UpdateQuickTip shows the panel automatically; OnUpdate hides the panel once
        /// Length seconds have passed since lapse.
        /// </summary>
        OnWait = 1,
    }

    /// <summary>
    /// 상태
    /// </summary>
    private enum State
    {
        /// <summary>
        /// Idle value set by Reset. OnUpdate only looks for the automatic tip while state is None,
        /// and the Left and Right buttons treat None as if tip 01 were on screen.
        /// </summary>
        None = 0,
        /// <summary>
        /// The name of each tip value is used as the sprite name in the quick tip atlas, and
        /// SetTextType maps each one to its text. A new tip therefore needs a sprite of the same
        /// name and a dictionary entry.
        /// </summary>
        QuickTip01 = 1,
        QuickTip02,
        QuickTip03,
        QuickTip04,
        QuickTip05,
        QuickTip06,
        QuickTip07,
        /// <summary>
        /// One past the last tip. The Right button wraps back to QuickTip01 when it reaches this
        /// value, and SetQuickTip stops early for it because it has no text entry.
        /// </summary>
        MAX,
    }

    /// <summary>
    /// 마지막 시간
    /// </summary>
    private float lapse = 0;

    /// <summary>
    /// GameObjectQuickMenu
    /// </summary>
    private GameObject gameObjectQuickMenu = null;

    /// <summary>
    /// QuickTipPanel
    /// </summary>
    private UIPanel panel = null;

    /// <summary>
    /// UserManager
    /// </summary>
    private UserManager userManager = null;

    /// <summary>
    /// StageManager
    /// </summary>
    private StageManager stageManager = null;

    /// <summary>
    /// TurnManager
    /// </summary>
    private TurnManager turnManager = null;

    /// <summary>
    /// AtlasManager
    /// </summary>
    private AtlasManager atlasManager = null;

    /// <summary>
    /// SpriteQuickTip
    /// </summary>
    private UISprite spriteQuickTip = null;

    /// <summary>
    /// LabelExplanation
    /// </summary>
    private UILabel labelExplanation = null;

    /// <summary>
    /// LabelSumMon
    /// </summary>
    private UILabel labelSummon = null;

    /// <summary>
    /// State
    /// </summary>
    private State state = State.None;

    /// <summary>
    /// Tween
    /// </summary>
    private TweenAlpha tweenAlpha = null;

    /// <summary>
    /// ProcessState
    /// </summary>
    private ProcessState processState = ProcessState.None;

    /// <summary>
    /// 보여주기
    /// </summary>
    private bool show = false;

    /// <summary>
    /// TextType
    /// </summary>
    private Dictionary<State, TextType> textType = new Dictionary<State, TextType>();

    #endregion

    public override void SetType()
    {
        this.wndType = WndType.QuickTip;
    }

    /// <summary>
    /// Init를 진행합니다.
    /// </summary>
    protected override void OnInit()
    {
        // Each lookup below logs its own error code and stops initialisation at the first failure,
        // leaving every later field null.
        var transformQuickMenu = this.transform.FindChild(GameObjectNameQuickMenu);
        if (transformQuickMenu == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        this.gameObjectQuickMenu = transformQuickMenu.gameObject;
        this.panel = UtilManager.Instance.GetChild<UIPanel>(PanelNameSprite, this.transform);
        if (this.panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        this.turnManager = UtilManager.Instance.FindComponent<TurnManager>("TurnManager");
        if (this.turnManager == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        this.userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (this.userManager == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        this.atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (this.atlasManager == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        // The fade tween sits on the same panel that is activated and deactivated, so fading and
        // SetActive always act on one object.
        this.tweenAlpha = this.panel.GetComponent<TweenAlpha>();
        if (this.tweenAlpha == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        this.stageManager = UtilManager.Instance.FindComponent<StageManager>("StageManager");
        if (this.stageManager == null)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }

        // Cleared so that no leftover request makes UpdateQuickTip show the panel before the
        // matching turn.
        this.show = false;
        // These three children are looked up without a null check here. SetQuickTip checks them
        // before use, and a missing labelSummon makes it skip every update.
        this.spriteQuickTip = UtilManager.Instance.GetChild<UISprite>(SpriteNameQuickTip, this.panel.transform);
        this.labelExplanation = UtilManager.Instance.GetChild<UILabel>(LabelNameExplanation, this.panel.transform);
        this.labelSummon = UtilManager.Instance.GetChild<UILabel>(LabelNameLabelSummon, this.panel.transform);

        // The text map must be filled before anything calls SetQuickTip, which writes no text for
        // a state without an entry.
        this.SetTextType();
        this.InitUILabelSetter();
    }

    /// <summary>
    /// SetTextType
    /// </summary>
    private void SetTextType()
    {
        // Cleared first because Dictionary.Add throws on a key that is already present, which
        // would happen if initialisation ran again.
        this.textType.Clear();
        this.textType.Add(State.QuickTip01, TextType.QuickTipWnd_SetTextType01);
        this.textType.Add(State.QuickTip02, TextType.QuickTipWnd_SetTextType02);
        this.textType.Add(State.QuickTip03, TextType.QuickTipWnd_SetTextType03);
        this.textType.Add(State.QuickTip04, TextType.QuickTipWnd_SetTextType04);
        this.textType.Add(State.QuickTip05, TextType.QuickTipWnd_SetTextType05);
        this.textType.Add(State.QuickTip06, TextType.QuickTipWnd_SetTextType06);
        this.textType.Add(State.QuickTip07, TextType.QuickTipWnd_SetTextType07);
    }

    /// <summary>
    /// UILabelSetter
    /// </summary>
    protected override void InitUILabelSetter()
    {
        // The label paths below are relative to this window's transform, matching the QuickMenu
        // and PanelSprite children found in OnInit. SetUILabelText then writes every registered
        // text.
        this.uiLabelSetter.Init(this.transform);
        this.uiLabelSetter.AddLabelPathAndTextType("QuickMenu/ButtonVictory/Label", TextType.QuickTipWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType("QuickMenu/ButtonSummon/Label", TextType.QuickTipWnd_InitUILabelSetter02);
        this.uiLabelSetter.AddLabelPathAndTextType("QuickMenu/ButtonActing/Label", TextType.QuickTipWnd_InitUILabelSetter03);
        this.uiLabelSetter.AddLabelPathAndTextType("PanelSprite/LabelQuestion", TextType.QuickTipWnd_InitUILabelSetter04);
        this.uiLabelSetter.AddLabelPathAndTextType("PanelSprite/LabelSummon", TextType.QuickTipWnd_InitUILabelSetter05);
        this.uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Update를 진행합니다.
    /// </summary>
    protected override void OnUpdate()
    {
        // This runs before the early returns, so a tip shown automatically is still hidden after
        // Length (5) seconds even though state is no longer None. Example: a tip shown at time
        // 10.0 is hidden on the first frame after 15.0.
        if (this.processState == ProcessState.OnWait && Time.time - this.lapse > Length)
        {
            this.panel.gameObject.SetActive(false);
            this.processState = ProcessState.None;
        }

        // Once state leaves None the automatic tip has already fired, so it shows only once per
        // Reset.
        if (this.state != State.None)
        {
            return;
        }

        if (this.userManager == null || this.stageManager == null)
        {
            return;
        }

        // Players with MAXPlayed (5) or more played games never get the automatic tip.
        if (this.userManager.Rank.Played(this.userManager.MyAccount) >= MAXPlayed)
        {
            return;
        }

        if (this.stageManager.TheGameType != StageManager.GameType.TypeNormal
            && this.stageManager.TheGameType != StageManager.GameType.TypeAI
            && this.stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch)
        {
            return;
        }

        // The turn order is cast to int and compared with the turn counter in UpdateQuickTip.
        this.UpdateQuickTip((int)this.userManager.GetTurnOrder(this.userManager.MyAccount));
    }

    /// <summary>
    /// 퀵팁을 업데이트합니다.
    /// </summary>
    /// <param name="turnOrder">
    /// The turnOrder <see cref="int"/>
    /// </param>
    private void UpdateQuickTip(int turnOrder)
    {
        // 0 부터 시작.
        var score = turnOrder - 1;
        // score is turnOrder - 1, so the tip fires when TheTurn equals turnOrder. Example: order 2
        // gives score 1, and the tip fires on turn 2. The state check stops state from advancing
        // past QuickTip01 here.
        if (this.turnManager.TheTurn == 1 + score && this.state == State.None)
        {
            this.SetState();
        }

        // show is true only after SetState has just run, so calls on other turns stop here.
        if (this.show == false)
        {
            return;
        }

        // Starts the Length timer that OnUpdate checks.
        this.processState = ProcessState.OnWait;
        this.lapse = Time.time;
        // Rewinding to 0 makes the fade start from fully transparent. Clearing callWhenFinished
        // keeps a TweenAlphaReverseEnd left behind by the Quick button from deactivating the panel
        // when this fade-in ends.
        this.tweenAlpha.tweenFactor = 0;
        this.tweenAlpha.callWhenFinished = string.Empty;
        this.tweenAlpha.eventReceiver = this.gameObject;
        this.tweenAlpha.PlayForward();
        this.panel.gameObject.SetActive(true);
        // Consumed here so the panel fades in only once per SetState.
        this.show = false;
        this.SetQuickTip(this.state);
    }

    /// <summary>
    /// 상태를 셋팅합니다.
    /// </summary>
    private void SetState()
    {
        // 다음 상태로.
        this.state = (State)((int)this.state + 1);
        // 잠깐 보여주기.
        this.show = true;
    }

    /// <summary>
    /// 퀵팁을 셋팅합니다.
    /// </summary>
    /// <param name="theState">
    /// The theState <see cref="State"/>
    /// </param>
    private void SetQuickTip(State theState)
    {
        // Without the summon label, the whole update is skipped, including the sprite and the
        // text.
        if (this.labelSummon == null)
        {
            return;
        }

        // Only tip 04 shows the summon label; every other state, including None and MAX, hides it.
        if (theState == State.QuickTip04)
        {
            this.labelSummon.gameObject.SetActive(true);
        }
        else
        {
            this.labelSummon.gameObject.SetActive(false);
        }

        // None and MAX have no text entry, so they stop here after the summon label has been
        // toggled.
        if (this.textType.ContainsKey(theState) == false ||
            this.atlasManager == null ||
            this.panel == null ||
            this.spriteQuickTip == null ||
            this.labelExplanation == null)
        {
            return;
        }

        // The atlas is fetched through AtlasManager on every tip change rather than kept in a
        // field.
        var quickTipAtlas = this.atlasManager.Load(AtlasManager.AtlasType.QuickTipAtlas, true);
        if (quickTipAtlas == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        var uiAtlas = quickTipAtlas.GetComponent<UIAtlas>();
        if (uiAtlas == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        this.spriteQuickTip.atlas = uiAtlas;
        // The enum name is the sprite name; for example, QuickTip03 selects the sprite named
        // QuickTip03.
        this.spriteQuickTip.spriteName = theState.ToString();
        this.labelExplanation.text = TextManager.Instance.GetValue(this.textType[theState]);
    }

    /// <summary>
    /// UI를 보여줄때 호출합니다.
    /// </summary>
    protected override void OnShow()
    {
        this.Reset();
    }

    /// <summary>
    /// 셋팅한 값들을 초기화합니다.
    /// </summary>
    private void Reset()
    {
        // Reset runs from both OnShow and OnHide. Without the panel or the quick menu, it only
        // logs and leaves state unchanged.
        if (this.panel == null || this.gameObjectQuickMenu == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // processState is not touched here. A pending timer just expires, and OnUpdate then
        // deactivates a panel that is already hidden.
        this.panel.gameObject.SetActive(false);
        this.state = State.None;
        // Tip 01 content is loaded while state stays None. This is why the Right button goes from
        // None straight to QuickTip02 and the Left button goes from None to QuickTip07.
        this.SetQuickTip(State.QuickTip01);
    }

    /// <summary>
    /// UI를 숨길때 호출합니다.
    /// </summary>
    protected override void OnHide()
    {
        this.Reset();
    }

    /// <summary>
    /// 버튼을 눌렀을 때 호출합니다.
    /// </summary>
    /// <param name="buttonName">
    /// The buttonName <see cref="string"/>
    /// </param>
    /// <param name="gameObject">
    /// The gameObject <see cref="GameObject"/>
    /// </param>
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // The click sound plays for every button name, including names this window does not
        // handle.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
        if (buttonName.Equals(ButtonNameQuick))
        {
            // Toggles the panel. If it is visible, it fades out and TweenAlphaReverseEnd
            // deactivates it when the reverse tween ends; otherwise it fades in from 0 and is
            // activated at once.
            if (this.panel.isActiveAndEnabled)
            {
                // Starting from 1 makes the reverse fade run the full way from opaque.
                this.tweenAlpha.tweenFactor = 1f;
                this.tweenAlpha.PlayReverse();
                this.tweenAlpha.callWhenFinished = "TweenAlphaReverseEnd";
                this.tweenAlpha.eventReceiver = this.gameObject;
            }
            else
            {
                this.tweenAlpha.tweenFactor = 0;
                this.tweenAlpha.PlayForward();
                this.tweenAlpha.callWhenFinished = string.Empty;
                this.tweenAlpha.eventReceiver = this.gameObject;
                this.panel.gameObject.SetActive(true);
            }
        }
        else if (buttonName.Equals(ButtonNameLeft))
        {
            // Stepping back from QuickTip01 or None gives 0 or -1, and both wrap to QuickTip07.
            this.state = (State)((int)this.state - 1);
            if ((int)this.state <= 0)
            {
                this.state = State.QuickTip07;
            }

            this.SetQuickTip(this.state);
        }
        else if (buttonName.Equals(ButtonNameRight))
        {
            // From None, the step gives QuickTip01, which is bumped to QuickTip02 because Reset
            // already shows tip 01. From QuickTip07, the step gives MAX (8), which wraps to
            // QuickTip01.
            this.state = (State)((int)this.state + 1);
            if (this.state == State.QuickTip01)
            {
                this.state = State.QuickTip02;
            }
            else if ((int)this.state >= (int)State.MAX)
            {
                this.state = State.QuickTip01;
            }

            this.SetQuickTip(this.state);
        }
    }

    /// <summary>
    /// TweenAlphaReverseEnd를 진행합니다.
    /// </summary>
    private void TweenAlphaReverseEnd()
    {
        // Called by name through the tween's callWhenFinished, so renaming this method breaks the
        // fade-out.
        if (this.panel == null)
        {
            return;
        }

        this.panel.gameObject.SetActive(false);
    }
}
