/// <summary>
/// Returns the player to the challenge screen with its tutorial window open. OnInitWnd finds the
/// challenge window and the challenge tutorial window. Do shows the lobby if it is hidden, changes
/// from the lobby to the challenge screen unless that screen is already showing, and then shows the
/// tutorial window.
/// </summary>
public class TutorialStageChallengeGameAfter : TutorialStage
{
    private ChallengeWnd challengeWnd;
    private ChallengeTutorialWnd challengeTutorialWnd;

    public TutorialStageChallengeGameAfter()
    {
    }

    protected override void OnInitWnd()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }

        challengeWnd = topWnd.Find(WndType.Challenge) as ChallengeWnd;
        if (challengeWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        challengeTutorialWnd = topWnd.Find(WndType.ChallengeTutorial) as ChallengeTutorialWnd;
        if (challengeTutorialWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)3);
            return;
        }
    }

    public override void Do()
    {
        if (lobbyWnd == null || challengeWnd == null || challengeTutorialWnd == null)
        {
            return;
        }

        // Showing the lobby first puts it in place before Change replaces it with the challenge
        // screen.
        if (!lobbyWnd.IsShow())
        {
            lobbyWnd.Show();
        }

        if (!challengeWnd.IsShow())
        {
            lobbyWnd.Change(WndType.Lobby, WndType.Challenge);
        }

        if (!challengeTutorialWnd.IsShow())
        {
            challengeTutorialWnd.Show();
        }
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
