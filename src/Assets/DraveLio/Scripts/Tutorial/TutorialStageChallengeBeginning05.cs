/// <summary>
/// Opens the challenge tutorial window for players whose challenge level is at least 5. The stage
/// marks itself repeatable, so the manager runs Do again while this stage is current and is
/// requested again.
/// </summary>
public class TutorialStageChallengeBeginning05 : TutorialStage
{
    private ChallengeTutorialWnd challengeTutorialWnd;

    public TutorialStageChallengeBeginning05()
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

        challengeTutorialWnd = topWnd.Find(WndType.ChallengeTutorial) as ChallengeTutorialWnd;
        if (challengeTutorialWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }
    }

    public override void Do()
    {
        if (userManager == null || lobbyWnd == null || challengeTutorialWnd == null)
        {
            return;
        }

        // Levels below 5 show nothing; at level 5 or higher the screens open.
        if ((int)userManager.Player.GetChallengeLevel(userManager.MyAccount) < 5)
        {
            return;
        }

        // The lobby is swapped for the challenge screen only while the lobby is showing.
        if (lobbyWnd.IsShow())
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

    public override bool IsRepeat()
    {
        return true;
    }
}
