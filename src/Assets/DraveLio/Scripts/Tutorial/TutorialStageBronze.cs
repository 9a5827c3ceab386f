/// <summary>
/// Moves from the lobby to the training screen and opens its NPC window. OnInitWnd finds both
/// windows through the top window, and Do returns if either of them or the lobby is missing.
/// </summary>
public class TutorialStageBronze : TutorialStage
{
    private TrainingWnd trainingWnd;
    private TrainingNPCWnd trainingNPCWnd;

    public TutorialStageBronze()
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

        trainingWnd = topWnd.Find(WndType.Training) as TrainingWnd;
        if (trainingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        trainingNPCWnd = trainingWnd.FindChild(WndType.TrainingNPC) as TrainingNPCWnd;
        if (trainingNPCWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)3);
            return;
        }
    }

    public override void Do()
    {
        if (lobbyWnd == null || trainingWnd == null || trainingNPCWnd == null)
        {
            return;
        }

        // Switches away from the lobby only when the training window is hidden, so a repeated Do
        // does not change screens again.
        if (!trainingWnd.IsShow())
        {
            lobbyWnd.Change(WndType.Lobby, WndType.Training);
        }

        if (!trainingNPCWnd.IsShow())
        {
            trainingNPCWnd.Show();
        }
    }

    public override bool CheckCondition()
    {
        return true;
    }
}
