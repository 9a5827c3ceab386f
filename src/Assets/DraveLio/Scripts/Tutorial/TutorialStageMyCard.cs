/// <summary>
/// Shows the lobby if hidden, then always shows its tutorial window and opens the indicator child.
/// A missing tutorial window is logged. The stage may always advance.
/// </summary>
public class TutorialStageMyCard : TutorialStage
{
    public TutorialStageMyCard()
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

        lobbyTutorialWnd.Show();
        lobbyTutorialWnd.ShowChild(WndType.LobbyTutorialIndicate);
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
