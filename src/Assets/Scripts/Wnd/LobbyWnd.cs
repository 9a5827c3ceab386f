/*
 * Runs the lobby screen: it finds its managers and child windows once in OnInit, then routes
 * button clicks to window changes, server requests or confirmation messages. OnShow starts the
 * music, shows the leader model and child windows, and, once the tutorial reaches AI02GameBefore,
 * runs the present and reward checkers and sets the roulette badge. While the window is active,
 * OnUpdate moves a small state machine from the text notice to the event notice and then stops.
 * Message choices come back through MessageAction and MessageActionCancel, keyed by
 * MessageActionType. The public *New methods let other code switch the "new" badges on each
 * button.
 */
using System;
using UnityEngine;

public class LobbyWnd : Wnd
{
    /// <summary>
    /// Tags a confirmation message so that MessageAction and MessageActionCancel know which prompt
    /// the player answered.
    /// </summary>
    public enum MessageActionType
    {
        Exit = 0,
        DeckMakeOK = 1,
        AppReview = 2,
    }

    /// <summary>
    /// Steps of the notice flow that OnUpdate drives, in this order; None ends the flow.
    /// </summary>
    public enum State
    {
        None = 0,
        ProcessNoticeTextLoad,
        ProcessNoticeLoad,
    }

    /// <summary>
    /// Child object names for the lobby buttons; OnClick matches the clicked name against them, and
    /// OnInit uses them to build the paths to the badge sprites.
    /// </summary>
    private const string ButtonNameTraining = "ButtonTraining";
    private const string ButtonNameChallenge = "ButtonChallenge";
    private const string ButtonNameGame = "ButtonGame";
    private const string ButtonNameMyCard = "ButtonMyCard";
    private const string ButtonNameCardBook = "ButtonCardBook";
    private const string ButtonNameShop = "ButtonShop";
    private const string ButtonNameLeader = "ButtonLeader";
    private const string ButtonNameOption = "ButtonOption";
    private const string ButtonNameOk = "ButtonOk";
    private const string ButtonNameCancel = "ButtonCancel";
    private const string ButtonNamePresent = "ButtonPresent";
    private const string ButtonNameGamePad = "ButtonGoogleGamePad";
    private const string ButtonNameQuest = "ButtonQuest";
    private const string ButtonNameHelp = "ButtonHelp";
    private const string ButtonNameRanking = "ButtonRanking";
    private const string ButtonNameRoulette = "ButtonRoulette";
    private const string ButtonNameRotation = "ButtonRotation";
    private const string ButtonNameClan = "ButtonClan";
    private const string ButtonNameFriends = "ButtonFriends";

    /// <summary>
    /// Name of the badge sprite placed under several buttons; OnInit appends it to a button name to
    /// form a child path.
    /// </summary>
    private const string SpriteNameNew = "SpriteNew";

    UIUnitMaker uiUnitMaker;

    StageManager stageManager;
    UserManager userManager;
    SendActionManager sendActionManager;
    NoticeManager noticeManager;

    LobbyUISetter lobbyUISetter;
    GooglePlayGamesWnd googlePlayGamesWnd;

    /// <summary>
    /// Badge sprites looked up in OnInit; each is toggled by its matching *New method, which logs
    /// an error and does nothing while the sprite is null.
    /// </summary>
    UISprite spritePresentNew;
    UISprite spriteFriendstNew;
    UISprite spriteQuestNew;
    UISprite spriteNormalNew;
    UISprite spriteRouletteNew;
    UISprite spriteMyCardNew;
	UISprite SpriteRotationShopNew;
    UISprite spriteShopNew;

    OptionWnd optionWnd;
    LoadingWnd loadingWnd;

    PresentWnd presentWnd;
    RepresentaiveWnd representaiveWnd;
    RankingWnd rankingWnd;

    TutorialStageManager tutorialStageManager;
    
    /// <summary>
    /// Starts at the first notice step, so the notice flow begins on the first OnUpdate that passes
    /// the tutorial check.
    /// </summary>
    LobbyWnd.State state = LobbyWnd.State.ProcessNoticeTextLoad;

    /// <summary>
    /// These helpers are created with the window; OnShow runs the checkers and the resume sender,
    /// and ClearCheckers resets the checkers.
    /// </summary>
    PresentChecker presentChecker = new PresentChecker();
    RewardChecker rewardChecker = new RewardChecker();
    ResumeSender resumeSender = new ResumeSender();
    LobbyButtonLockSetter lockSetter = new LobbyButtonLockSetter();

    public LobbyWnd() : base() { }

    /// <summary>
    /// The window type tells the base window system which window this is; Change calls below name
    /// WndType.Lobby as the source window.
    /// </summary>
    public override void SetType() 
    {
        this.wndType = WndType.Lobby;
    }

    public LobbyUISetter TheLobbyUISetter
    {
        get { return this.lobbyUISetter; }
    }

    /// <summary>
    /// Public setter, so other code can restart or end the notice flow that OnUpdate drives.
    /// </summary>
    public LobbyWnd.State TheState
    {
        get { return this.state; }
        set { this.state = value; }
    }

    /// <summary>
    /// Resolves every dependency in a fixed order; on the first missing one it logs a distinct
    /// error code and returns, so that field and every one after it stay null, which is why later
    /// methods check them for null.
    /// </summary>
    protected override void OnInit()
    {
        this.backButtonName = "backButton";

        this.stageManager = MonoSingleton<UtilManager>.
            Instance.FindComponent<StageManager>
            ("StageManager");

        if (null == this.stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.uiUnitMaker = MonoSingleton<UtilManager>.
            Instance.FindComponent<UIUnitMaker>("UIUnitMaker");

        if (null == this.uiUnitMaker)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.userManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<UserManager>("UserManager");

        if (null == this.userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.sendActionManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<SendActionManager>("SendActionManager");

        if (null == this.sendActionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        this.optionWnd = this.FindChild(WndType.Option) as OptionWnd;

        if (null == this.optionWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        this.lobbyUISetter = this.gameObject.GetComponent<LobbyUISetter>();

        if (null == this.lobbyUISetter)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        // Init runs as soon as the setter is found and before the remaining lookups, so it is
        // already set up even if a later lookup fails.
        this.lobbyUISetter.Init();

        this.noticeManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<NoticeManager>();

        if (null == this.noticeManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.
            FindComponent<TopWnd>("TopWnd");

        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        // Loading, Present and Ranking come from the top window rather than this window's
        // children, because they are shown from outside the lobby.
        this.loadingWnd = topWnd.Find(WndType.Loading) as LoadingWnd;

        if (null == this.loadingWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        this.googlePlayGamesWnd = this.FindChild(WndType.GooglePlayGames)
            as GooglePlayGamesWnd;

        if (null == this.googlePlayGamesWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        this.presentWnd = topWnd.Find(WndType.Present) as PresentWnd;

        if (null == this.presentWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        this.representaiveWnd = this.FindChild(WndType.Representaive) as RepresentaiveWnd;

        if (null == this.representaiveWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(12);
            return;
        }

        this.rankingWnd = topWnd.FindChild(WndType.Ranking) as RankingWnd;

        if (null == this.rankingWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(13);
            return;
        }

        this.tutorialStageManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<TutorialStageManager>("TutorialStageManager");

        if (null == this.tutorialStageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(14);
            return;
        }
        
        // Labels are set only after every lookup succeeds; an early return above leaves the button
        // texts unset.
        this.InitUILabelSetter();

        // Each path has the form "ButtonX/SpriteNew" under this transform, for example
        // "ButtonPresent/SpriteNew"; a missing child leaves the field null, and the matching
        // toggle then only logs.
        this.spritePresentNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNamePresent + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteQuestNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameQuest + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteNormalNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameGame + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteRouletteNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameRoulette + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteMyCardNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameMyCard + '/' + LobbyWnd.SpriteNameNew, this.transform);

		this.SpriteRotationShopNew = MonoSingleton<UtilManager>.Instance.
			GetChild<UISprite>(LobbyWnd.ButtonNameRotation + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteShopNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameShop + '/' + LobbyWnd.SpriteNameNew, this.transform);

        this.spriteFriendstNew = MonoSingleton<UtilManager>.Instance.
            GetChild<UISprite>(LobbyWnd.ButtonNameFriends + '/' + LobbyWnd.SpriteNameNew, this.transform);

        // The resume sender and lock setter are prepared here; OnShow later calls Do and
        // LockButton on them.
        this.resumeSender.Init();
        this.lockSetter.Init(this.transform);
    }

    /// <summary>
    /// Registers a child label path for each button with the text type it shows, then applies all
    /// the texts in one pass; several buttons reuse text types that belong to other windows.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        this.uiLabelSetter.Init(this.transform);

        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonCardBook/LabelCardBook", TextType.BookWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonShop/LabelShop", TextType.ShopWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonLeader/LabelLeader", TextType.LeaderWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonMyCard/LabelMyCard", TextType.LobbyWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonGame/Label", TextType.LobbyWnd_SetLabel01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonPresent/Label", TextType.LobbyWnd_InitUILabelSetter03);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonOption/Label", TextType.LobbyWnd_InitUILabelSetter04);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonQuest/Label", TextType.LobbyWnd_InitUILabelSetter05);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonGoogleGamePad/Label", TextType.QuestWnd_InitUILabelSetter03);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonClan/Label", TextType.LobbyWnd_InitUILabelSetter06);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonFriends/Label", TextType.LobbyWnd_InitUILabelSetter07);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonRanking/Label", TextType.RankingWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonHelp/Label", TextType.HelpWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonRoulette/Label", TextType.RouletteWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonChallenge/Label", TextType.PracticeWnd_InitUILabelSetter02);
        this.uiLabelSetter.AddLabelPathAndTextType
            ("ButtonTraining/Label", TextType.PracticeWnd_InitUILabelSetter01);
        this.uiLabelSetter.AddLabelPathAndTextType
			("ButtonRotation/Label", TextType.RotationShopWnd_InitUILabel01);

        // Must come after every registration, since only paths added before this call get their
        // text.
        this.uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Routes a click by button name; most buttons leave the lobby with Change, while a few open a
    /// child window, send a request or show a message.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // Checks only the fields this handler uses; if OnInit stopped early, every click is
        // ignored after logging.
        if (null == this.stageManager ||
            null == this.optionWnd ||
            null == this.loadingWnd ||
            null == this.userManager ||
            null == this.googlePlayGamesWnd ||
            null == this.sendActionManager ||
            null == this.rankingWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The click sound plays for every button once the null check passes, even when the branch
        // below then refuses the action.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if (buttonName.Equals(LobbyWnd.ButtonNameMyCard))
        {
            this.Change(WndType.Lobby, WndType.MyCard);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameGame))
        {
            // The normal game is joined at the player's current training level; Send may show a
            // deck prompt instead of joining.
            this.Send
                (
                    StageManager.GameType.TypeNormal,
                    this.userManager.Player.GetTrainingLevel(this.userManager.MyAccount)
                );
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameTraining))
        {
            this.Change(WndType.Lobby, WndType.Training);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameChallenge))
        {
            this.Change(WndType.Lobby, WndType.Challenge);
        }
        else if (buttonName.Equals(this.backButtonName))
        {
            if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) < TutorialStage.TutorialStageType.AI02GameBefore)
            {
                return;
            }

            if (this.state == LobbyWnd.State.ProcessNoticeLoad)
            {
                return;
            }

            if (this.optionWnd.ActiveWebView())
            {
                return;
            }

            // An open option window is closed first, so the exit prompt is not shown on top of it.
            if (this.optionWnd.isActiveAndEnabled)
            {
                this.optionWnd.Hide();
            }

            this.Message
                (
                    MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_OnClick01),
                    MessageWnd.Type.OkCancel,
                    this,
                    LobbyWnd.MessageActionType.Exit
                );
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameCardBook))
        {
            this.Change(WndType.Lobby, WndType.Book);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameShop))
        {
            this.Change(WndType.Lobby, WndType.Shop);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameLeader))
        {
            this.Change(WndType.Lobby, WndType.Leader);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameOption))
        {
            this.ShowChild(WndType.Option);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNamePresent))
        {
            this.Change(WndType.Lobby, WndType.Present);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameGamePad))
        {
            if (this.googlePlayGamesWnd.IsShow())
            {
                this.googlePlayGamesWnd.ReverseTweenAlpha();
            }
            else
            {
                this.googlePlayGamesWnd.Show();
            }
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameQuest))
        {
            // A locked quest button shows a notice instead of opening the quest window; LockButton
            // in OnShow sets the lock state.
            if (this.lockSetter.IsLockButton(theGameObject))
            {
                this.Message
                    (
                        MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_OnClick02),
                        MessageWnd.Type.Ok
                    );
            }
            else
            {
                this.Change(WndType.Lobby, WndType.Quest);
            }
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameHelp))
        {
            this.Change(WndType.Lobby, WndType.Help);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameRanking))
        {
            // When the ranking window reports no high ranks it opens straight away; otherwise the
            // stored high ranks are cleared and a ClientHighRanking request goes to the server,
            // and this branch does not change the window.
            if (false == this.rankingWnd.CheckHighRanks())
            {
                this.Change(WndType.Lobby, WndType.Ranking);
            }
            else
            {
                this.rankingWnd.ClearHighRanks();
                this.sendActionManager.Do(ClientPacketID.ClientHighRanking);
            }
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameRoulette))
        {
            this.Change(WndType.Lobby, WndType.Roulette);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameRotation))
        {
            this.Change(WndType.Lobby, WndType.RotationShop);
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameClan))
        {
            // Logs an analytics event, then only shows a message; the clan button opens no window.
            MonoSingleton<GA>.Instance.LogEvent("Click", "Clan", string.Empty);

            this.Message
                (
                    MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct02),
                    MessageWnd.Type.Ok
                );
        }
        else if (buttonName.Equals(LobbyWnd.ButtonNameFriends))
        {
            this.Change(WndType.Lobby, WndType.Friends);
        }        
    }

    /// <summary>
    /// Asks the server to join a game, but only when the account is fully connected and has a deck
    /// selected; otherwise it returns silently or prompts the player to build a deck.
    /// </summary>
    public void Send(StageManager.GameType gameType, int trainingLevel)
    {
        if (null == this.userManager ||
            null == this.sendActionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (this.userManager.GetState(this.userManager.MyAccount) != User.State.StateConnectComplete)
        {
            return;
        }

        System.Collections.Generic.IList<DeckData> allData =
            this.userManager.Deck.GetDatas(this.userManager.MyAccount);

        // No deck list, an empty list or a selected deck id of 0 all count as "no deck", and the
        // prompt's DeckMakeOK action later opens MyCard.
        if (null == allData || 0 == allData.Count ||
            0 == this.userManager.Player.GetSelectDeckId(this.userManager.MyAccount))
        {
            this.Message
                (
                    MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_SendJoin),
                    MessageWnd.Type.DeckMake,
                    this,
                    LobbyWnd.MessageActionType.DeckMakeOK
                );

            return;
        }

        // The four arguments are queued in this order before Do sends the ClientJoin packet; the
        // order and count must stay matched to what that packet reads.
        this.sendActionManager.AddArgument(gameType);
        this.sendActionManager.AddArgument(Identifier.Type.None);
        this.sendActionManager.AddArgument(0);
        this.sendActionManager.AddArgument(trainingLevel);
        this.sendActionManager.Do(ClientPacketID.ClientJoin);
    }

    /// <summary>
    /// Handles the OK answer to a prompt: Exit quits the app, DeckMakeOK opens the deck screen, and
    /// AppReview opens the store and records the agreement.
    /// </summary>
    public override void MessageAction(object actionType)
    {
        LobbyWnd.MessageActionType type = (LobbyWnd.MessageActionType)actionType;

        if (type == LobbyWnd.MessageActionType.Exit)
        {
            UnityEngine.Application.Quit();
        }
        else if (type == LobbyWnd.MessageActionType.DeckMakeOK)
        {
            this.Change(WndType.Lobby, WndType.MyCard);
        }
        else if (type == LobbyWnd.MessageActionType.AppReview)
        {
            // The store page URL is built from the app's bundle identifier; the agreement is
            // counted locally before SendAppReview reports it.
            UnityEngine.Application.OpenURL("market://details?id=" + UnityEngine.Application.bundleIdentifier);
            this.userManager.AppReview.AddAgree(this.userManager.MyAccount);
            this.SendAppReview();
        }
    }

    /// <summary>
    /// Sends the account's current rejection and agree values together, so each answer, OK or
    /// cancel, reports both.
    /// </summary>
    private void SendAppReview()
    {
        if (null == this.sendActionManager || null == this.userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.sendActionManager.AddArgument(this.userManager.AppReview.Rejection(this.userManager.MyAccount));
        this.sendActionManager.AddArgument(this.userManager.AppReview.Agree(this.userManager.MyAccount));
        this.sendActionManager.Do(ClientPacketID.ClientAppReview);
    }

    /// <summary>
    /// Only the app review prompt reacts to cancel, adding a rejection before reporting; a
    /// cancelled exit prompt does nothing.
    /// </summary>
    public override void MessageActionCancel(object actionType)
    {
        LobbyWnd.MessageActionType type = (LobbyWnd.MessageActionType)actionType;

        if (type == LobbyWnd.MessageActionType.AppReview)
        {
            this.userManager.AppReview.AddRejection(this.userManager.MyAccount);
            this.SendAppReview();
        }
    }

    /// <summary>
    /// Order matters here: the review prompt is queued first, the child windows and leader model
    /// come next, and the tutorial stage manager runs last; before AI02GameBefore it stops there,
    /// skipping the checkers, the roulette badge and the screen log.
    /// </summary>
    protected override void OnShow()
    {
        if (null == this.userManager ||
            null == this.lobbyUISetter ||
            null == this.tutorialStageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BGMLobby);

        this.CheckAppReviewMessage();
        this.HideChild(WndType.GooglePlayGames);
        this.ShowChild(WndType.LobbyTutorial);
        this.ShowChild(WndType.LobbyEvent);        
        this.ShowUI();
        this.lockSetter.LockButton();
        this.resumeSender.Do();
        this.tutorialStageManager.Do(this.userManager.Player.GetTutorialStage(this.userManager.MyAccount));

        if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) < TutorialStage.TutorialStageType.AI02GameBefore)
        {
            return;
        }

        this.presentChecker.Do();
        this.rewardChecker.Do();
        this.TogglePresentNew();

        MonoSingleton<GA>.Instance.LogScreen("Lobby");
    }

    /// <summary>
    /// Shows the review prompt at most once per flag: the flag is cleared right after the message
    /// is queued, so later OnShow calls skip it until something sets it again.
    /// </summary>
    private void CheckAppReviewMessage()
    {
        if (this.userManager.AppReview.ShowMessage(this.userManager.MyAccount))
        {
            this.Message
                (
                    MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_OnShow01),
                    MessageWnd.Type.OkCancel,
                    this,
                    LobbyWnd.MessageActionType.AppReview
                );

            this.userManager.AppReview.SetShowMessage(this.userManager.MyAccount, false);
        }
    }

    /// <summary>
    /// Shows the lobby UI and builds the model for the selected leader at position (2.3, 0, 3),
    /// turned -90 degrees about Y, with a final argument of 15, then brings the Representaive child
    /// and the model's front UI into view.
    /// </summary>
    private void ShowUI()
    {
        this.lobbyUISetter.ShowUI();

        this.uiUnitMaker.Do
            (
                this.userManager.Leader.GetSelectType(this.userManager.MyAccount),
                new Vector3(2.3f, 0f, 3f), new Vector3(0f, -90f, 0f),
                15f
            );

        this.ShowChild(WndType.Representaive);
        this.uiUnitMaker.ShowUIFront(true);
    }

    /// <summary>
    /// Resets the Representaive animator layer, stops the unit maker and hides the Google Play
    /// Games panel, so none of them carry over into the next window.
    /// </summary>
    protected override void OnHide()
    {
        if (null == this.representaiveWnd ||
            null == this.uiUnitMaker)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.representaiveWnd.SetAnimatorLayer();
        this.uiUnitMaker.Stop();
        this.HideChild(WndType.GooglePlayGames);
    }

    /// <summary>
    /// Runs every frame while the window is active; it does nothing once the state is None or
    /// before the tutorial reaches AI02GameBefore, and so the notices wait until then.
    /// </summary>
    protected override void OnUpdate()
    {
        if (null == this.noticeManager ||
            null == this.userManager ||
            LobbyWnd.State.None == this.state)
        {
            return;
        }

        if (this.userManager.Player.GetTutorialStage(this.userManager.MyAccount) < TutorialStage.TutorialStageType.AI02GameBefore)
        {
            return;
        }

        if (this.state == LobbyWnd.State.ProcessNoticeTextLoad)
        {
            this.OnProcessNoticeTextLoad();
        }
        else if (this.state == LobbyWnd.State.ProcessNoticeLoad)
        {
            this.OnProcessNoticeLoad();
        }
    }

    /// <summary>
    /// Waits until ShowCafeNotice returns true, then advances only if the notice manager reports
    /// its load is complete; otherwise it retries on the next frame.
    /// </summary>
    private void OnProcessNoticeTextLoad()
    {
        if (false == this.noticeManager.ShowCafeNotice())
        {
            return;
        }

        if (this.noticeManager.TheCompleteLoad)
        {
           this.state = LobbyWnd.State.ProcessNoticeLoad;
        }
    }

    /// <summary>
    /// Retries each frame until the event notice reports true, then sets None so OnUpdate stops the
    /// flow.
    /// </summary>
    private void OnProcessNoticeLoad()
    {
        if (false == this.noticeManager.ShowNotice(NoticeManager.NoticeType.Event))
        {
            return;
        }

        this.state = LobbyWnd.State.None;
    }

    /// <summary>
    /// Each badge toggle checks its sprite for null, since OnInit does not check any of them.
    /// </summary>
    public void PresentNew(bool active)
    {
        if (null == this.spritePresentNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spritePresentNew.gameObject.SetActive(active);
    }

    public void FriendsNew(bool active)
    {
        if (null == this.spriteFriendstNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteFriendstNew.gameObject.SetActive(active);
    }

    public void QuestNew(bool active)
    {
        if (null == this.spriteQuestNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteQuestNew.gameObject.SetActive(active);
    }

    public void NormalNew(bool active)
    {
        if (null == this.spriteNormalNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteNormalNew.gameObject.SetActive(active);
    }

    /// <summary>
    /// The roulette badge is on when the open time is more than one minute in the past; for
    /// example, an open time five minutes ago is earlier than now minus one minute, so the badge
    /// shows, while an open time thirty seconds ago does not.
    /// </summary>
    private void TogglePresentNew() 
    {
        System.DateTime openDate = this.userManager.Roulette.OpenDate(this.userManager.MyAccount);

        if(System.DateTime.Compare (openDate, DateTime.Now.AddMinutes (-1)) == -1)
        {
            this.RouletteNew(true);
        }
        else 
        {
            this.RouletteNew(false);
        }
    }

    public void RouletteNew(bool active)
    {
        if (null == this.spriteRouletteNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteRouletteNew.gameObject.SetActive(active);
    }

    public void MyCardNew(bool active)
    {
        if (null == this.spriteMyCardNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteMyCardNew.gameObject.SetActive(active);
    }

    public void RotationShopNew(bool active)
    {
        if (null == this.SpriteRotationShopNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.SpriteRotationShopNew.gameObject.SetActive(active);
    }

    public void ShopNew(bool active)
    {
        if (null == this.spriteShopNew)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.spriteShopNew.gameObject.SetActive(active);
    }

    /// <summary>
    /// Deletes the lobby UI effects held by the UI setter; it only logs if OnInit never found the
    /// setter.
    /// </summary>
    public void DestroyLobbyEffect()
    {
        if (null == this.lobbyUISetter)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.lobbyUISetter.DeleteEffectLobbyUI();
    }

    /// <summary>
    /// Resets both checkers so their state starts over; OnShow calls Do on them again on the next
    /// showing past the tutorial.
    /// </summary>
    public void ClearCheckers()
    {
        this.presentChecker.Clear();
        this.rewardChecker.Clear();
    }
}
