/// <summary>
/// Changes the lobby screen to the intro screen; the stage may always advance.
/// </summary>
public class TutorialStageIntro : TutorialStage
{
    public TutorialStageIntro()
    {
    }

    public override void Do()
    {
        if (lobbyWnd == null)
        {
            return;
        }

        lobbyWnd.Change(WndType.Lobby, WndType.Intro);
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
