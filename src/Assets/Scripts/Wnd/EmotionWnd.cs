/*
 * Runs the in-match emotion window. It opens and closes an emotion menu and an ETC panel in
 * response to clicks. A chosen emotion is shown above the player's own team leader, and its enum
 * index is sent to the server, at most once per Length seconds. OnInit caches child widgets and
 * managers in order and stops at the first failed lookup, leaving the rest null, so OnShow and
 * OnClick guard on those fields. OnShow decides per game type whether the emotion button is
 * visible and clears the ignore flag. CreateEmotion is public and takes a team, so callers can
 * place an emotion on any team's leader.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Emotion Wnd Class.
/// </summary>
public class EmotionWnd : Wnd
{
    /// <summary>
    /// Emotion Prefab Types
    /// </summary>
    public enum PrefabType
    {
        /// <summary>
        /// The numeric value is passed to GetPrefab as the prefab index, so EmotionItem is 0 and
        /// EmotionLabelItem is 1.
        /// </summary>
        EmotionItem = 0,
        EmotionLabelItem
    }

    /// <summary>
    /// Emotion Types
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Member names double as button object names in OnClick and are turned back into numbers
        /// by Enum.Parse in SendEmotion, so the value sent to the server is the declaration order:
        /// EmotionSmile is 0 and EmotionForgiveMe is 9. Renaming a member breaks button matching,
        /// and reordering changes the number sent.
        /// </summary>
        EmotionSmile = 0,
        EmotionCry,
        EmotionAngry,
        EmotionHi,
        EmotionHurryUp,
        EmotionGoodJob,
        EmotionThankYou,
        EmotionGoodPlay,
        EmotionOMG,
        EmotionForgiveMe
    }
    
    /// <summary>
    /// ButtonName Const
    /// </summary>
    private const string ButtonNameEmotionButton = "EmotionButton";
    /// <summary>
    /// OnClick compares these with the clicked widget's name using exact, case-sensitive Equals.
    /// </summary>
    private const string ButtonNameETCButton = "ETCButton";
    private const string ButtonNameButtonCancel = "ButtonCancel";
    private const string ButtonNameButtonSurrender = "ButtonSurrender";
    private const string ButtonNameButtonIgnore = "ButtonIgnore";

    /// <summary>
    /// GameObject Names Const
    /// </summary>
    private const string GameObjectNameEmotionMenu = "EmotionMenu";

    /// <summary>
    /// Panel Names Const
    /// </summary>
    private const string PanelNameETC = "ETCPanel";

    /// <summary>
    /// Length Const
    /// </summary>
    private const float Length = 1.2f;

    /// <summary>
    /// EmotionIgnore Variable
    /// </summary>
    private bool emotionIgnore = false;

    /// <summary>
    /// UIButon Variables
    /// </summary>
    private UIButton buttonEmotionButton;

    /// <summary>
    /// Gameobject Variables
    /// </summary>
    private GameObject emotionMenu;

    /// <summary>
    /// UIPanel Variables
    /// </summary>
    private UIPanel panelETC;

    /// <summary>
    /// Other Classes Variables
    /// </summary>
    private GameWnd gameWnd;
    private UnitManager unitManager;
    private SendActionManager sendActionManager;
    /// <summary>
    /// Time.time of the last accepted emotion, used by the cooldown in OnClick; rejected clicks
    /// leave it unchanged.
    /// </summary>
    private float lapse = 0.0f;
    private StageManager stageManager;
    private UserManager userManager;

    /// <summary>
    /// TheEmotionIgnore Variable
    /// </summary>
    public bool TheEmotionIgnore
    {
        // When true, SendEmotion returns before sending, but OnClick still creates the emotion
        // locally; OnShow resets it to false.
        get
        {
            return emotionIgnore;
        }
        set
        {
            emotionIgnore = value;
        }
    }

    /// <summary>
    /// To set the type of Wnd.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.Emotion;
    }

    /// <summary>
    /// OnInit is called when the Widget is initialized.
    /// Recommend to find the child widget.
    /// </summary>
    protected override void OnInit()
    {
        // Set before the lookups so the back-button branch in OnClick has a name to match even
        // when a later lookup fails.
        backButtonName = "backButton";

        // Each lookup that fails logs its own code and returns, so every field after it stays null
        // and the menu and panel are not hidden here.
        buttonEmotionButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameEmotionButton, transform);
        if (buttonEmotionButton == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Transform child = transform.FindChild(GameObjectNameEmotionMenu);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        emotionMenu = child.gameObject;

        panelETC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNameETC, transform);
        if (panelETC == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Requires parentWnd to be assigned already and to carry a GameWnd component.
        gameWnd = parentWnd.GetComponent<GameWnd>();
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        // Both start hidden; only the emotion button and the ETC button open them again.
        emotionMenu.SetActive(false);
        panelETC.gameObject.SetActive(false);

        // Reached only when every lookup above succeeded.
        InitUILabelSetter();
    }

    /// <summary>
    /// Initialize the UILabel.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        // Label paths are relative to this window's transform. Only seven emotions get a text
        // label; Smile, Cry and Angry have none, which matches CreateEmotion using the EmotionItem
        // prefab for those three.
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("ETCPanel/SpriteTitle/Label", TextType.OptionWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ETCPanel/ButtonSurrender/Label", TextType.EmotionsWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ETCPanel/ButtonIgnore/Label", TextType.EmotionsWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionHi/Emotion", TextType.EmotionsWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionHurryUp/Emotion", TextType.EmotionsWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionGoodJob/Emotion", TextType.EmotionsWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionThankYou/Emotion", TextType.EmotionsWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionGoodPlay/Emotion", TextType.EmotionsWnd_InitUILabelSetter07);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionOMG/Emotion", TextType.EmotionsWnd_InitUILabelSetter08);
        uiLabelSetter.AddLabelPathAndTextType("EmotionMenu/EmotionForgiveMe/Emotion", TextType.EmotionsWnd_InitUILabelSetter09);
        // Applies the text once all paths have been registered.
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// OnShow is called before the Widget is Show.
    /// Recommend, This method does not use initialization!! 
    /// Because when the widget created, This method is called first.
    /// </summary>
    protected override void OnShow()
    {
        // Returns without changes if OnInit stopped early.
        if (stageManager == null || buttonEmotionButton == null)
        {
            return;
        }

        // Challenge and training games hide the emotion button; every other game type shows it.
        if (stageManager.TheGameType == StageManager.GameType.TypeChallenge ||
            stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            buttonEmotionButton.gameObject.SetActive(false);
        }
        else
        {
            buttonEmotionButton.gameObject.SetActive(true);
        }

        // Clears the ignore state on every show, so a value set during an earlier showing does not
        // carry into this one.
        emotionIgnore = false;
    }

    /// <summary>
    /// OnClick is called when the widget is pressed and the mouse is initiated using the collider component of the Widget.
    /// </summary>
    /// <param name="buttonName">Pressed Widget's name</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // If any of these is null, every click is ignored, including back.
        if (buttonEmotionButton == null ||
            emotionMenu == null ||
            panelETC == null ||
            gameWnd == null||
            sendActionManager == null ||
            userManager == null)
        {
            return;
        }

        // Branches are tested in order and the first match wins; a name that matches none of them
        // closes both the menu and the panel.
        if (buttonName.Equals(ButtonNameEmotionButton))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            emotionMenu.SetActive(true);
        }
        else if (buttonName.Equals(ButtonNameETCButton))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            emotionMenu.SetActive(false);

            // Runs before the panel is shown, so the surrender button reflects the player's
            // current training level.
            SetButtonAble();

            panelETC.gameObject.SetActive(true);
        }
        else if (buttonName.Equals(ButtonNameButtonCancel))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            panelETC.gameObject.SetActive(false);
        }
        else if (buttonName.Equals(ButtonNameButtonSurrender))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            panelETC.gameObject.SetActive(false);
            // Only asks for confirmation; GameWnd receives the Exit action from the OK/Cancel
            // message and decides what happens.
            Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.GameWnd_OnClick01), MessageWnd.Type.OkCancel, gameWnd, GameWnd.MessageActionType.Exit);
        }
        else if (buttonName.Equals(ButtonNameButtonIgnore))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            panelETC.gameObject.SetActive(false);
            // Sends the ignore packet with no argument and does not change the local emotionIgnore
            // flag.
            sendActionManager.Do(ClientPacketID.ClientEmotionIgnore);
            gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.EmotionsWnd_OnClick01), 25);
        }
        else if (buttonName.Equals(EmotionWnd.Type.EmotionSmile.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionCry.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionAngry.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionHi.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionHurryUp.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionGoodJob.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionThankYou.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionGoodPlay.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionOMG.ToString()) ||
            buttonName.Equals(EmotionWnd.Type.EmotionForgiveMe.ToString()))
        {
            ((PlayGamesPlatform)Social.Active).IncrementAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 1, (bool success) => {
            });

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            emotionMenu.SetActive(false);

            // Cooldown example: with lapse at 10.0, a click at 10.5 gives 0.5 < 1.2, so a notice
            // appears, nothing is sent and lapse stays 10.0. A click at 11.3 gives 1.3 ≥ 1.2, so
            // it is accepted and lapse becomes 11.3.
            if (Time.time - lapse < Length)
            {
                gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.EmotionsWnd_OnClick02), 25);
                return;
            }

            lapse = Time.time;

            // The emotion is created on the player's own leader before it is sent. If
            // emotionIgnore is set, it still appears locally but SendEmotion sends nothing.
            CreateEmotion(Identifier.Team.My, buttonName);
            SendEmotion(buttonName);
        }
        else if (buttonName.Equals(backButtonName))
        {
            // The back button and any unmatched name both close both popups.
            emotionMenu.SetActive(false);
            panelETC.gameObject.SetActive(false);
        }
        else
        {
            emotionMenu.SetActive(false);
            panelETC.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// SetButtonAble sets the state of the button depending on whether the use condition is satisfied.
    /// </summary>
    private void SetButtonAble()
    {
        // A training level below 3 tints the surrender button gray and disables its collider so it
        // stops receiving clicks. For example, level 2 gives gray with the collider off, and level
        // 3 gives white with the collider on.
        Color theColor = Color.white;
        bool theIsChange = true;

        if (userManager.Player.GetTrainingLevel(userManager.MyAccount) < 3)
        {
            theColor = Color.gray;
            theIsChange = false;
        }

        UIButton theButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameButtonSurrender, panelETC.transform);
        if (theButton == null)
        {
            return;
        }

        // All four state colors are set so the tint is the same whether the button is idle,
        // hovered, pressed or disabled.
        theButton.defaultColor = theColor;
        theButton.hover = theColor;
        theButton.pressed = theColor;
        theButton.disabledColor = theColor;

        UILabel theUILabel = theButton.GetComponentInChildren<UILabel>();
        if (theUILabel == null)
        {
            return;
        }

        theUILabel.color = theColor;

        BoxCollider theBoxCollider = theButton.GetComponent<BoxCollider>();
        if (theBoxCollider == null)
        {
            return;
        }

        // Toggled last, so if the label or collider is missing, the collider keeps whatever
        // enabled state it had before.
        theBoxCollider.enabled = theIsChange;
    }

    /// <summary>
    /// CreateEmotion instantiates the emotion on the indicated team's team leader.
    /// </summary>
    /// <param name="theTeam"></param>
    /// <param name="emotionName"></param>
    public void CreateEmotion(Identifier.Team theTeam, string emotionName)
    {
        // Defaults to the label prefab; only Smile, Cry and Angry switch to the EmotionItem
        // prefab.
        PrefabType prefabType = PrefabType.EmotionLabelItem;

        if (emotionName.Equals(EmotionWnd.Type.EmotionSmile.ToString()) ||
            emotionName.Equals(EmotionWnd.Type.EmotionCry.ToString()) ||
            emotionName.Equals(EmotionWnd.Type.EmotionAngry.ToString()))
        {
            prefabType = PrefabType.EmotionItem;
        }

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The instance is parented under the GameWnd object, not under this window.
        GameObject emotionGameObject = NGUITools.AddChild(gameWnd.gameObject, GetPrefab((int)prefabType));
        if (emotionGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        EmotionItem emotionItem = emotionGameObject.GetComponent<EmotionItem>();
        if (emotionItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Identifier theLeaderIdentifier = FindLeaderIdentifier(theTeam);
        if (theLeaderIdentifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        emotionItem.Init(theLeaderIdentifier, prefabType, emotionName);
        // The position is set in world space from the leader. The label variant is then shifted 17
        // units right in local space.
        emotionGameObject.transform.position = emotionItem.ComputeLeaderUIPosition(theLeaderIdentifier);
        if (prefabType == PrefabType.EmotionLabelItem)
        {
            emotionGameObject.transform.localPosition += Vector3.right * 17.0f;
        }
        // Applies fonts and atlases to the newly created subtree.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(emotionGameObject.transform);
    }

    /// <summary>
    /// From the UnitManager, the identifier corresponding to the map index of the lead unit is found and the lead identifier is returned.
    /// </summary>
    /// <param name="theTeam"></param>
    /// <returns>Leader Idetifier</returns>
    private Identifier FindLeaderIdentifier(Identifier.Team theTeam)
    {
        // Maps the team to the leader's map index, then resolves it to an Identifier through
        // UnitManager. A null result is handled by CreateEmotion.
        int mapIndex = MapManager.GetLeaderMapIndex(theTeam);
        return unitManager.MapIndex.Find(mapIndex);
    }

    /// <summary>
    /// After checking the emotionIgnore variable, send emotion and game ignore flag off and emotion number and emotion name to the server.
    /// </summary>
    /// <param name="emotionName"></param>
    private void SendEmotion(string emotionName)
    {
        // Suppresses sending only; the caller has already shown the emotion locally.
        if (emotionIgnore)
        {
            return;
        }

        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The name comes from an OnClick branch that matched a Type member, so the parse succeeds.
        // For example, "EmotionGoodJob" becomes 5.
        int emotionNum = (int)System.Enum.Parse(typeof(EmotionWnd.Type), emotionName);

        // The argument must be queued before Do, which sends the ClientEmotion packet with it.
        sendActionManager.AddArgument(emotionNum);
        sendActionManager.Do(ClientPacketID.ClientEmotion);
    }

    /// <summary>
    /// Returns whether the ETCPanel is displayed on the screen.
    /// </summary>
    /// <returns></returns>
    public bool IsShowETCPanel()
    {
        if(panelETC == null)
        {
            return false;
        }

        // Uses activeInHierarchy, so this is also false when the panel is active but this window
        // or one of its parents is inactive.
        return panelETC.gameObject.activeInHierarchy;
    }
}
