/// <summary>
/// Shows the lobby and its tutorial window when they are hidden, then opens the AI tutorial child
/// of that window. This stage may always advance.
/// </summary>
public class TutorialStageAI02GameBefore : TutorialStage
{
    public TutorialStageAI02GameBefore()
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

        lobbyTutorialWnd.ShowChild(WndType.LobbyTutorialAI);
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
