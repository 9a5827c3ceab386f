/// <summary>
/// Brings up the lobby and its tutorial window, each only if hidden, and opens the indicator child
/// of that window. CheckCondition always lets the stage advance.
/// </summary>
public class TutorialStageChallengeGameBefore : TutorialStage
{
    public TutorialStageChallengeGameBefore()
    {
    }

    public override void Do()
    {
        if (lobbyWnd == null)
        {
            return;
        }

        if (!lobbyWnd.IsShow())
        {
            lobbyWnd.Show();
        }

        // A missing tutorial window is logged and stops the stage.
        Wnd lobbyTutorialWnd = lobbyWnd.FindChild(WndType.LobbyTutorial);
        if (lobbyTutorialWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (!lobbyTutorialWnd.IsShow())
        {
            lobbyTutorialWnd.Show();
        }

        lobbyTutorialWnd.ShowChild(WndType.LobbyTutorialIndicate);
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
