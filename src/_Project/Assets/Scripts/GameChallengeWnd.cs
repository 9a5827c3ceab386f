/*
 * Runs the challenge-mode overlay, which has three parts. A popup slides in after a delay. A
 * restart button is enabled only while nothing on the field is acting. A hint toggle shows text
 * that depends on the challenge level. OnInit caches managers and child widgets. OnShow resets the
 * popup and, unless the tutorial applies, starts a state machine that OnUpdate drives each frame
 * from waiting, to showing the popup, to checking actions. A restart click sends a packet and
 * returns the machine to waiting.
 */
using UnityEngine;
using Enums;

public class GameChallengeWnd : Wnd
{
    /// <summary>
    /// Frame-driven phases; with None, OnUpdate does nothing.
    /// </summary>
    private enum State
    {
        None                = 0x00,
        ProcessWaitStart    = 0x01,
        ProcessShowPopup    = 0x02,
        ProcessCheckAction  = 0x03,
    }

    private const string    ButtonNameHint              = "ButtonHint";

    private const string    GameObjectNameButtonRestart = "ButtonRestart";
    private const string    GameObjectNamePopup         = "Panel/SpritePopup";
    private const string    GameObjectNameHint          = "TransformHint";
    
    /// <summary>
    /// Seconds to wait after show or restart before the popup tween starts.
    /// </summary>
    private const float     WaitStartTime               = 2f;

    /// <summary>
    /// Time.time at which the current waiting or popup phase began.
    /// </summary>
    private float            lapse                      = 0f;
    private State            state                      = State.None;
    private UILabel          label                      = null;
    private TweenPosition    tweenPosition              = null;
    private UIButton         buttonRestart              = null;
    private UIButton         buttonHint                 = null;
    private UIPanel          panel                      = null;
    private UserManager      userManager                = null;
    private SendActionManager sendActionManager         = null;
    private UnitManager      unitManager                = null;
    private Transform        transformHint              = null;
    private ChallengeManager challengeManager           = null;
    private StageManager     stageManager               = null;

    public GameChallengeWnd()
    {
    }

    public override void SetType()
    {
        wndType = WndType.GameChallenge;
    }

    /// <summary>
    /// Lookups run in order and stop at the first missing manager or widget, leaving the rest null.
    /// The popup tween and both buttons are fetched without checks, and OnShow returns early while
    /// any of them is null.
    /// </summary>
    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            
            return;
        }

        transformHint = transform.FindChild(GameObjectNameHint);
        if (transformHint == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        label = transformHint.GetComponentInChildren<UILabel>();
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }
        
        challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
        if (challengeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            
            return;
        }

        panel = GetComponentInChildren<UIPanel>();
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            
            return;
        }

        tweenPosition = MonoSingleton<UtilManager>.Instance.GetChild<TweenPosition>(GameObjectNamePopup, transform);
        buttonRestart = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(GameObjectNameButtonRestart, transform);
        buttonHint = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameHint, transform);
        
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType("ButtonRestart/Label", TextType.GameChallengeWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpritePopup/Label", TextType.GameChallengeWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("ButtonHint/Label", TextType.GameChallengeWnd_InitUILabelSetter03);

        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        // If initialisation stopped part way, showing the window does nothing, not even resetting
        // the state.
        if (stageManager == null
         || tweenPosition == null
         || transformHint == null
         || userManager == null
         || panel == null
         || buttonHint == null
         || buttonRestart == null)
        {
            return;
        }

        // Only challenge games use this window; any other game type hides it at once.
        if (stageManager.TheGameType != StageManager.GameType.TypeChallenge)
        {
            Hide();

            return;
        }
        
        // The popup goes back to its start position, paused, and restart is greyed out until the
        // action check enables it.
        ResetTween();
        ActiveButton(false);

        transformHint.gameObject.SetActive(false);
        
        // Before the challenge tutorial stage, the popup and both buttons are hidden and the
        // tutorial child window is shown instead. This path returns before lapse and state are
        // set.
        if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeGameBefore)
        {
            panel.gameObject.SetActive(false);
            buttonHint.gameObject.SetActive(false);
            buttonRestart.gameObject.SetActive(false);
        
            ShowChild(WndType.GameChallengeTutorial);
            
            return;
        }

        panel.gameObject.SetActive(true);
        buttonHint.gameObject.SetActive(true);
        buttonRestart.gameObject.SetActive(true);
        
        HideChild(WndType.GameChallengeTutorial);

        // Starts the delay before the popup tween.
        lapse = Time.time;
        state = State.ProcessWaitStart;
    }

    private void ResetTween()
    {
        // Rewinding alone leaves the tween running; disabling it holds the popup at its start
        // until OnProcessWaitStart enables it.
        tweenPosition.ResetToBeginning();
        tweenPosition.enabled = false;
    }

    /// <summary>
    /// Greys out or restores the restart button. It sets the button's state colours and tints its
    /// sprite and label, and toggles the collider so a greyed button receives no clicks. A missing
    /// sprite, label or collider leaves the button unchanged.
    /// </summary>
    private void ActiveButton(bool active)
    {
        UISprite theSprite = buttonRestart.GetComponent<UISprite>();
        if (theSprite == null)
        {
            return;
        }

        UILabel theLabel = buttonRestart.GetComponentInChildren<UILabel>();
        if (theLabel == null)
        {
            return;
        }
        
        BoxCollider theBoxCollider = buttonRestart.GetComponent<BoxCollider>();
        if (theBoxCollider == null)
        {
            return;
        }

        if (active)
        {
            // All UIButton state colours get the same value, so hover, press and disabled states
            // show the same tint as the sprite.
            SetColor(Color.white);

            theSprite.color = Color.white;
            theLabel.color = Color.white;
            theBoxCollider.enabled = true;
        }
        else
        {
            SetColor(Color.gray);

            theSprite.color = Color.gray;
            theLabel.color = Color.gray;
            theBoxCollider.enabled = false;
        }
    }

    private void SetColor(Color theColor)
    {
        if (buttonRestart == null)
        {
            return;
        }

        buttonRestart.hover = theColor;
        buttonRestart.pressed = theColor;
        buttonRestart.disabledColor = theColor;
        buttonRestart.defaultColor = theColor;
    }

    /// <summary>
    /// All four dependencies must be present; otherwise a click only logs.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (sendActionManager == null
         || transformHint == null
         || challengeManager == null
         || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        if (buttonName.Equals(GameObjectNameButtonRestart))
        {
            // Restart sends its packet, then repeats the OnShow sequence: the popup is rewound,
            // the button greyed and the delay restarted.
            sendActionManager.Do(ClientPacketID.ClientChallengeRestart);

            ResetTween();
            ActiveButton(false);

            lapse = Time.time;
            state = State.ProcessWaitStart;
        }
        else if (buttonName.Equals(ButtonNameHint))
        {
            // The hint button toggles visibility; hiding a visible hint does not change its text.
            if (transformHint.gameObject.activeInHierarchy)
            {
                transformHint.gameObject.SetActive(false);
            }
            else
            {
                string strType = string.Empty;
                int value = 0;

                // Level ranges map to a text key ending in a two-digit number. Below 12 the number
                // is the level itself, below 108 the level minus 100, otherwise the level minus
                // 1000. Level 103 gives ChallengeIntermediateWnd_OnClick03, and level 1005 gives
                // ChallengeAdvancedWnd_OnClick05.
                if ((int)challengeManager.Level < 12)
                {
                    strType = "ChallengeBeginningWnd_OnClick{0:00}";
                    value = (int)challengeManager.Level;
                }
                else if ((int)challengeManager.Level < 108)
                {
                    strType = "ChallengeIntermediateWnd_OnClick{0:00}";
                    value = (int)challengeManager.Level - 101 + 1;
                }
                else
                {
                    strType = "ChallengeAdvancedWnd_OnClick{0:00}";
                    value = (int)challengeManager.Level - 1001 + 1;
                }

                strType = string.Format(strType, value);
                // A key that is not in TextType logs and leaves the hint hidden instead of letting
                // Enum.Parse throw.
                if (System.Enum.IsDefined(typeof(TextType), strType) == false)
                {
                    MonoSingleton<CLog>.Instance.ErrorLog();

                    return;
                }

                TextType textType = (TextType)System.Enum.Parse(typeof(TextType), strType);

                label.text = MonoSingleton<TextManager>.Instance.GetValue(textType);
                transformHint.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs one phase handler per frame; each handler sets the next state itself.
    /// </summary>
    protected override void OnUpdate()
    {
        if (state == State.ProcessWaitStart)
        {
            OnProcessWaitStart();
        }
        else if (state == State.ProcessShowPopup)
        {
            OnProcessShowPopup();
        }
        else if (state == State.ProcessCheckAction)
        {
            OnProcessCheckAction();
        }
    }

    private void OnProcessWaitStart()
    {
        if (tweenPosition == null)
        {
            return;
        }
        
        // Nothing happens until 2 seconds have passed since lapse. After that the popup tween is
        // enabled and the popup phase is timed from now.
        if (Time.time - lapse < WaitStartTime)
        {
            return;
        }

        tweenPosition.enabled = true;

        lapse = Time.time;
        state = State.ProcessShowPopup;
    }

    private void OnProcessShowPopup()
    {
        if (tweenPosition == null)
        {
            return;
        }

        // A tween factor of exactly 1 means the tween reached its end. The elapsed-time check
        // below also moves on once the tween's duration has passed, even if the factor never reads
        // exactly 1.
        if (tweenPosition.tweenFactor == 1.0f)
        {
            state = State.ProcessCheckAction;
            
            return;
        }

        if (Time.time - lapse < tweenPosition.duration)
        {
            return;
        }

        state = State.ProcessCheckAction;
    }

    /// <summary>
    /// This phase never ends by itself, so the check runs every frame. The restart button is greyed
    /// while any unit in Field state is acting or firing magic, and enabled once none is.
    /// </summary>
    private void OnProcessCheckAction()
    {
        if (unitManager == null
         || buttonRestart == null)
        {
            return;
        }

        // Walks the unit manager's identifiers by enumerator. Null entries and units not on the
        // field are skipped, and the first busy unit ends the scan.
        System.Collections.Generic.Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
        while (enumerator.MoveNext())
        {   
            Identifier identifier = enumerator.Current.Value;
            if (identifier == null)
            {
                continue;
            }

            if (identifier.TheState != Identifier.State.Field)
            {
                continue;
            }
            
            if (IsActionUnit(identifier))
            {
                ActiveButton(false);
            
                return;
            }
            else if (IsFiringMagic(identifier))
            {
                ActiveButton(false);
            
                return;
            }
        }

        ActiveButton(true);
    }

    /// <summary>
    /// A unit without an ActionManager counts as idle.
    /// </summary>
    private bool IsActionUnit(Identifier identifier)
    {
        ActionManager theActionManager = identifier.GetComponent<ActionManager>();
        if (theActionManager == null)
        {
            return false;
        }

        return theActionManager.IsAction();
    }

    /// <summary>
    /// A unit without a Magic component counts as not firing.
    /// </summary>
    private bool IsFiringMagic(Identifier identifier)
    {
        Magic theMagic = identifier.GetComponent<Magic>();
        if (theMagic == null)
        {
            return false;
        }

        return theMagic.IsFiring();
    }
}
