using UnityEngine;

/// <summary>
/// @file GameWnd.cs
/// @brief 게임 윈도우 클래스 파일.
/// @remarks 게임 윈도우 클래스.<br>
/// @n 게임 윈도우 클래스에서 제공하는 함수는 다음과 같다.<br>
/// @n @ref OnInit "초기화", @ref OnShow "보이기", @ref OnClick "클릭" @ref MessageAction "메시지 행동"재정.
/// 
/// @date 2014-05-27
/// @version 0.1judo
/// @ingroup Wnd
/// </summary>
/// <summary>
/// @class GameWnd
/// @brief 게임 윈도우 클래스에 필요한 데이터를 가진 클래스.
/// </summary>
public class GameWnd : Wnd
{
    /// <summary>
    /// @brief 알림 윈도우.
    /// </summary>
    private NoticeWnd noticeWnd;

    /// <summary>
    /// @brief 비활성 표시 윈도우.
    /// </summary>
    private DisableFrameWnd disableFrameWnd;

    /// <summary>
    /// @brief 스킬 윈도우.
    /// </summary>
    private SkillWnd skillWnd;

    /// <summary>
    /// @brief 손패 카드 윈도우.
    /// </summary>
    private HandCardWnd handCardWnd;

    /// <summary>
    /// @brief 시간 윈도우.
    /// </summary>
    private TimeWnd timeWnd;

    /// <summary>
    /// @brief 수치 정보 윈도우.
    /// </summary>
    private QuantityInfoWnd quantityInfoWnd;

    /// <summary>
    /// @brief 카드 소환 윈도우.
    /// </summary>
    private CardSummonWnd cardSummonWnd;

    /// <summary>
    /// @brief 필드 유닛 윈도우.
    /// </summary>
    private FieldUnitWnd fieldUnitWnd;

    /// <summary>
    /// @brief 공격 판정 윈도우.
    /// </summary>
    private AttackJudgementWnd attackJudgementWnd;

    /// <summary>
    /// @brief 다시 나타남 윈도우.
    /// </summary>
    private RespawnWnd respawnWnd;

    /// <summary>
    /// @brief 만들어진 유닛 윈도우.
    /// </summary>
    private TempUnitWnd tempUnitWnd;

    /// <summary>
    /// @brief 턴 알림 윈도우.
    /// </summary>
    private TurnNoticeWnd turnNoticeWnd;

    /// <summary>
    /// @brief 액션 매니저.<br>
    /// 액션을 서버로 보내는 매니저
    /// </summary>
    private SendActionManager sendActionManager;

    /// <summary>
    /// @brief 카드 정보 윈도우.
    /// </summary>
    private CardInfoWnd cardInfoWnd;

    /// <summary>
    /// @brief 결과 윈도우.
    /// </summary>
    private ResultWnd resultWnd;

    /// <summary>
    /// @brief 시작 카드 윈도우.
    /// </summary>
    private StartCardWnd startCardWnd;

    /// <summary>
    /// @brief 상대방 카드 정보 윈도우.
    /// </summary>
    private OpponentCardInfoWnd opponentCardInfoWnd;

    /// <summary>
    /// @brief 중요 알림 윈도우.
    /// </summary>
    private ImportantNoticeWnd importantNoticeWnd;

    /// <summary>
    /// @brief VS 윈도우.
    /// </summary>
    private VersusWnd versusWnd;

    /// <summary>
    /// @brief 선택 인디케이터 표시 윈도우.
    /// </summary>
    private SelectedIndicatorWnd selectedIndicatorWnd;

    /// <summary>
    /// @brief 연습게임 튜토리얼 윈도우.
    /// </summary>
    private GameTrainingTutorialWnd gameTrainingTutorialWnd;

    /// <summary>
    /// @brief 상대방 드로우 카드 윈도우.
    /// </summary>
    private OpponentDrawCardWnd opponentDrawCardWnd;

    /// <summary>
    /// @brief 로딩 윈도우.
    /// </summary>
    private LoadingWnd loadingWnd;

    /// <summary>
    /// @brief 상대방 소환 카드정보 윈도우.
    /// </summary>
    private OpponentSummonCardInfoWnd opponentSummonCardInfoWnd;

    /// <summary>
    /// @brief 랜덤 스킬 윈도우.
    /// </summary>
    private RandomSkillWnd randomSkillWnd;

    /// <summary>
    /// @brief 유저 매니저.
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// @brief 게임 옵션 매니저.
    /// </summary>
    private GameOptionManager gameOptionManager;

    /// <summary>
    /// @brief 턴 매니저.
    /// </summary>
    private TurnManager turnManager;

    /// <summary>
    /// @brief 감정표현 윈도우.
    /// </summary>
    private EmotionWnd emotionsWnd;

    /// <summary>
    /// @brief UI 유닛 만드는 객체.
    /// </summary>
    private UIUnitMaker uiUnitMaker;

    /// <summary>
    /// @brief 네트워크 인디케이터 윈도우.
    /// </summary>
    private NetWorkIndicatorWnd netWorkIndicatorWnd;

    /// <summary>
    /// @brief 게임 결투 윈도우.
    /// </summary>
    private GameChallengeWnd gameChallengeWnd;

    /// <summary>
    /// @brief 프로로그 & 엔딩 스피치 윈도우.
    /// </summary>
    private PrologAndEndingSpeechWnd prologAndEndingSpeechWnd;

    /// <summary>
    /// @brief 조작 팁 윈도우.
    /// </summary>
    private QuickTipWnd quickTipWnd;

    /// <summary>
    /// @brief 스테이지 매니저.
    /// </summary>
    private StageManager stageManager;
	
    /// <summary>
    /// This value is passed to Message with the exit prompt. MessageAction unboxes it back to this
    /// type, so it must stay a MessageActionType.
    /// </summary>
    public enum MessageActionType
    {
        Exit,
    }

    /// <summary>
    /// @brief NoticeWnd 프로퍼티.
    /// </summary>
    public NoticeWnd TheNoticeWnd { get { return noticeWnd; } }

    /// <summary>
    /// @brief DisableFrameWnd 프로퍼티.
    /// </summary>
    public DisableFrameWnd TheDisableFrameWnd { get { return disableFrameWnd; } }

    /// <summary>
    /// @brief SkillWnd 프로퍼티.
    /// </summary>
    public SkillWnd TheSkillWnd { get { return skillWnd; } }
  
    /// <summary>
    /// @brief HandCardWnd 프로퍼티.
    /// </summary>
    public HandCardWnd TheHandCardWnd { get { return handCardWnd; } }
     
    /// <summary>
    /// @brief TimeWnd 프로퍼티.
    /// </summary>
    public TimeWnd TheTimeWnd { get { return timeWnd; } } 

    /// <summary>
    /// @brief QuantityInfoWnd 프로퍼티.
    /// </summary>
    public QuantityInfoWnd TheQuantityInfoWnd { get { return quantityInfoWnd; } }

    /// <summary>
    /// @brief CardSummonWnd 프로퍼티.
    /// </summary>
    public CardSummonWnd TheCardSummonWnd { get { return cardSummonWnd; } }
     
    /// <summary>
    /// @brief FieldUnitWnd 프로퍼티.
    /// </summary>
    public FieldUnitWnd TheFieldUnitWnd { get { return fieldUnitWnd; } }

    /// <summary>
    /// @brief AttackJudgementWnd 프로퍼티.
    /// </summary>
    public AttackJudgementWnd TheAttackJudgementWnd { get { return attackJudgementWnd; } }

    /// <summary>
    /// @brief RespawnWnd 프로퍼티.
    /// </summary>
    public RespawnWnd TheRespawnWnd { get { return respawnWnd; } }

    /// <summary>
    /// @brief TempUnitWnd 프로퍼티.
    /// </summary>
    public TempUnitWnd TheTempUnitWnd { get { return tempUnitWnd; } }

    /// <summary>
    /// @brief TurnNoticeWnd 프로퍼티.
    /// </summary>
    public TurnNoticeWnd TheTurnNoticeWnd { get { return turnNoticeWnd; } }

    /// <summary>
    /// @brief CardInfoWnd 프로퍼티.
    /// </summary>
    public CardInfoWnd TheCardInfoWnd { get { return cardInfoWnd; } }

    /// <summary>
    /// @brief ResultWnd 프로퍼티.
    /// </summary>
    public ResultWnd TheResultWnd { get { return resultWnd; } }

    /// <summary>
    /// @brief StartCardWnd 프로퍼티.
    /// </summary>
    public StartCardWnd TheStartCardWnd { get { return startCardWnd; } }

    /// <summary>
    /// @brief OpponentCardInfoWnd 프로퍼티.
    /// </summary>
    public OpponentCardInfoWnd TheOpponentCardInfoWnd { get { return opponentCardInfoWnd; } }

    /// <summary>
    /// @brief ImportantNoticeWnd 프로퍼티.
    /// </summary>
    public ImportantNoticeWnd TheImportantNoticeWnd { get { return importantNoticeWnd; } }

    /// <summary>
    /// @brief VersusWnd 프로퍼티.
    /// </summary>
    public VersusWnd TheVersusWnd { get { return versusWnd; } }

    /// <summary>
    /// @brief SelectedIndicatorWnd 프로퍼티.
    /// </summary>
    public SelectedIndicatorWnd TheSelectedIndicatorWnd { get { return selectedIndicatorWnd; } }

    /// <summary>
    /// @brief GameTrainingTutorialWnd 프로퍼티.
    /// </summary>
    public GameTrainingTutorialWnd TheGameTrainingTutorialWnd { get { return gameTrainingTutorialWnd; } }

    /// <summary>
    /// @brief OpponentDrawCardWnd 프로퍼티.
    /// </summary>
    public OpponentDrawCardWnd TheOpponentDrawCardWnd { get { return opponentDrawCardWnd; } }

    /// <summary>
    /// @brief OpponentSummonCardInfoWnd 프로퍼티.
    /// </summary>
    public OpponentSummonCardInfoWnd TheOpponentSummonCardInfoWnd { get { return opponentSummonCardInfoWnd; } }

    /// <summary>
    /// @brief RandomSkillWnd 프로퍼티.
    /// </summary>
    public RandomSkillWnd TheRandomSkillWnd { get { return randomSkillWnd; } }
       
    /// <summary>
    /// @brief EmotionWnd 프로퍼티.
    /// </summary>
    public EmotionWnd TheEmotionsWnd { get { return emotionsWnd; } }
    
    /// <summary>
    /// @brief GameChallengeWnd 프로퍼티.
    /// </summary>
    public GameChallengeWnd TheGameChallengeWnd { get { return gameChallengeWnd; } }

    /// <summary>
    /// @brief PrologAndEndingSpeechWnd 프로퍼티.
    /// </summary>
    public PrologAndEndingSpeechWnd ThePrologAndEndingSpeechWnd { get { return prologAndEndingSpeechWnd; } }

    /// <summary>
    /// @brief QuickTipWnd 프로퍼티.
    /// </summary>
    public QuickTipWnd TheQuickTipWnd { get { return quickTipWnd; } }

    /// <summary>
    /// @brief 타입 설정.<br>
    /// 반드시 설정해줘야하는 함수.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.Game;
    }

    /// <summary>
    /// @brief 초기화.<br>
    /// @remarks 게임에 필요한 각종 윈도우 본체를 가져와서 초기화 한다.
    /// </summary>
    protected override void OnInit()
    {
        // OnClick compares each clicked name against this one, so the back button object must use
        // this name.
        backButtonName = "backButton";

        // These lookups are not null-checked. OnShow calls into nearly every one of them, so each
        // child window must exist under this window.
        noticeWnd = FindChild(WndType.Notice) as NoticeWnd;
        disableFrameWnd = FindChild(WndType.DisableFrame) as DisableFrameWnd;
        skillWnd = FindChild(WndType.Skill) as SkillWnd;
        cardSummonWnd = FindChild(WndType.CardSummon) as CardSummonWnd;
        handCardWnd = FindChild(WndType.HandCard) as HandCardWnd;
        timeWnd = FindChild(WndType.Time) as TimeWnd;
        quantityInfoWnd = FindChild(WndType.QuantityInfo) as QuantityInfoWnd;
        fieldUnitWnd = FindChild(WndType.FieldUnit) as FieldUnitWnd;
        attackJudgementWnd = FindChild(WndType.AttackJudgement) as AttackJudgementWnd;
        respawnWnd = FindChild(WndType.Respawn) as RespawnWnd;
        tempUnitWnd = FindChild(WndType.TempUnit) as TempUnitWnd;
        turnNoticeWnd = FindChild(WndType.TurnNotice) as TurnNoticeWnd;
        cardInfoWnd = FindChild(WndType.CardInfo) as CardInfoWnd;
        resultWnd = FindChild(WndType.Result) as ResultWnd;
        startCardWnd = FindChild(WndType.StartCard) as StartCardWnd;
        opponentCardInfoWnd = FindChild(WndType.OpponentCardInfo) as OpponentCardInfoWnd;
        // This window is a child of the opponent card info window, not of this one, so
        // opponentCardInfoWnd must be found first.
        opponentSummonCardInfoWnd = opponentCardInfoWnd.FindChild(WndType.OpponentSummonCardInfoWnd) as OpponentSummonCardInfoWnd;
        importantNoticeWnd = FindChild(WndType.ImportantNotice) as ImportantNoticeWnd;
        versusWnd = FindChild(WndType.Versus) as VersusWnd;
        selectedIndicatorWnd = FindChild(WndType.SelectedIndicator) as SelectedIndicatorWnd;
        gameTrainingTutorialWnd = FindChild(WndType.GameTraining) as GameTrainingTutorialWnd;
        opponentDrawCardWnd = FindChild(WndType.OpponentDrawCard) as OpponentDrawCardWnd;
        randomSkillWnd = FindChild(WndType.RandomSkill) as RandomSkillWnd;
        emotionsWnd = FindChild(WndType.Emotion) as EmotionWnd;
        netWorkIndicatorWnd = FindChild(WndType.NetWorkIndicator) as NetWorkIndicatorWnd;
        gameChallengeWnd = FindChild(WndType.GameChallenge) as GameChallengeWnd;
        prologAndEndingSpeechWnd = FindChild(WndType.PrologAndEndingSpeech) as PrologAndEndingSpeechWnd;
        quickTipWnd = FindChild(WndType.QuickTip) as QuickTipWnd;

        // The notice window is shown and the respawn window hidden straight away, before any
        // manager lookup can return early.
        noticeWnd.Show();
        respawnWnd.Hide();

        // The managers are found in this order, and each failure returns early and leaves the rest
        // null. OnClick and MessageAction check the managers they use.
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (null == sendActionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }  

        // The loading window is taken from the parent window, not from this one.
        loadingWnd = parentWnd.FindChild(WndType.Loading) as LoadingWnd;
        if (null == loadingWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }        


        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
        if (null == gameOptionManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
        if (null == uiUnitMaker)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (null == stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    /// <summary>
    /// @brief 클릭.
    /// </summary>
    /// <param name="buttonName">버튼 이름</param>
    /// <param name="theGameObject">버튼 오브젝트</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(backButtonName))
        {
            if (null == userManager || null == turnManager || null == stageManager)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // The back button is ignored below training level 3, on the result state, on turn 0,
            // and while IsShowETCPanel is true.
            if (userManager.Player.GetTrainingLevel(userManager.MyAccount) < 3)
            {
                return;
            }

            if (userManager.GetState(userManager.MyAccount) == User.State.StateGameResult)
            {
                return;
            }

            if (turnManager.TheTurn == 0)
            {
                return;
            }

            if (emotionsWnd.IsShowETCPanel())
            {
                return;
            }

            // Try and challenge games share the prompt GameWnd_OnClick02, and every other game
            // type gets GameWnd_OnClick01. All three branches carry MessageActionType.Exit.
            if (StageManager.GameType.TypeTry == stageManager.TheGameType)
            {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.GameWnd_OnClick02), MessageWnd.Type.OkCancel, this, MessageActionType.Exit);
            }
            else if (StageManager.GameType.TypeChallenge == stageManager.TheGameType)
            {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.GameWnd_OnClick02), MessageWnd.Type.OkCancel, this, MessageActionType.Exit);
            }
            else
            {
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.GameWnd_OnClick01), MessageWnd.Type.OkCancel, this, MessageActionType.Exit);
            }
        }
    }

    /// <summary>
    /// @brief 메시지 행동.
    /// </summary>
    /// <param name="actionType">행동 타입</param>
    public override void MessageAction(object actionType)
    {
        if (null == userManager || null == sendActionManager || null == stageManager)
        {
            return;
        }

        // actionType must be a boxed MessageActionType. Unboxing throws for null or an unrelated
        // type.
        MessageActionType temp = (MessageActionType)actionType;
        if (temp == MessageActionType.Exit)
        {
            // Try and challenge games are left with ClientLeave, and every other game ends with a
            // surrender.
            if (StageManager.GameType.TypeTry == stageManager.TheGameType || StageManager.GameType.TypeChallenge == stageManager.TheGameType)
            {
                sendActionManager.Do(ClientPacketID.ClientLeave);
            }
            else
            {
                // Arguments are queued before Do and go out in this order: the surrender type
                // first, then the flag.
                sendActionManager.AddArgument(SendActionSurrender.SurrenderType.Normal);
                sendActionManager.AddArgument(false);
                sendActionManager.Do(ClientPacketID.ClientSurrender);
            }
        }
    }

    /// <summary>
    /// @brief 윈도우 화면을 보여준다.
    /// </summary>
    protected override void OnShow()
    {
        // The camera is reset first so that each show starts from the default camera.
        ResetCamera();
        // Skill effects are built on every show, before the skill window itself is hidden below.
        skillWnd.CreateEffects();
        uiUnitMaker.ShowUIFront(false);
        // Nothing in this method is null-checked, so a window that OnInit did not find makes this
        // throw.
        startCardWnd.Hide();
        versusWnd.Hide();
        resultWnd.Hide();
        timeWnd.Hide();
        handCardWnd.Hide();
        skillWnd.Hide();
        respawnWnd.Hide();
        cardSummonWnd.Hide();
        gameTrainingTutorialWnd.Hide();
        turnNoticeWnd.Hide();
        loadingWnd.Hide();
        emotionsWnd.Hide();
        tempUnitWnd.Hide();
        netWorkIndicatorWnd.Hide();
        prologAndEndingSpeechWnd.Hide();
        quickTipWnd.Hide();

        // Windows that stay on screen during play are shown after the hide pass. Any window not
        // listed keeps its current visibility.
        noticeWnd.Show();
        cardInfoWnd.Show();
        opponentCardInfoWnd.Show();
        disableFrameWnd.Show();
        selectedIndicatorWnd.Show();
        opponentDrawCardWnd.Show();
        quantityInfoWnd.Show();
        attackJudgementWnd.Show();
        gameChallengeWnd.Show();

        // The ping level window has no field here, so it is shown through ShowChild by its type.
        ShowChild(WndType.PingLevel);
    }

    /// <summary>
    /// @brief 카메라를 기본으로 돌린다.
    /// </summary>
    private void ResetCamera()
    {
        // Camera.main is null when no camera is tagged MainCamera, and this line then throws.
        CameraShake cameraShake = Camera.main.GetComponent<CameraShake>();
        if (null == cameraShake)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        cameraShake.Reset();
    }
}
