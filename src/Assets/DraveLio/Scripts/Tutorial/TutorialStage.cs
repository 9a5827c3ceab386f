/// <summary>
/// Base class for one lobby tutorial stage, which TutorialStageManager builds and drives. Init
/// finds the user and quest managers and InitWnd finds the lobby window; each runs its subclass
/// hook only when all of its lookups succeed. Do shows the stage's screens, CheckCondition decides
/// whether the stage may advance, and IsRepeat lets Do run again for a stage that is already
/// current.
/// </summary>
public abstract class TutorialStage
{
    /// <summary>
    /// Stages advance by adding one to the numeric value, so the order here is the tutorial order.
    /// Intro is 1 and StoryStage08 is 19, and these numbers are saved and sent as the player's
    /// progress.
    /// </summary>
    public enum TutorialStageType
    {
        None = 0,
        Intro,
        NickName,
        Training01,
        Training02,
        Training03,
        BronzeCrown,
        Reward,
        AI01,
        Quest,
        Shop,
        MyCard,
        AI02GameBefore,
        AI02GameAfter,
        ChallengeGameBefore,
        ChallengeGameAfter,
        ChallengeBeginning05,
        StoryGameBefore,
        StoryGameAfter,
        StoryStage08,

        /// <summary>
        /// Set when the manager steps past StoryStage08.
        /// </summary>
        End = 100,
    }

    protected UserManager userManager;
    protected QuestGiveManager questGiveManager;
    protected LobbyWnd lobbyWnd;

    protected TutorialStage()
    {
    }

    public void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }

        questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
        if (questGiveManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        OnInit();
    }

    public void InitWnd()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }

        lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        OnInitWnd();
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnInitWnd()
    {
    }

    public abstract void Do();

    public virtual bool IsRepeat()
    {
        return false;
    }

    public abstract bool CheckCondition();
}
