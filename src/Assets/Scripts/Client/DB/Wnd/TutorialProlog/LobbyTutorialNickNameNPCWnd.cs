/*
 * Runs the lobby nickname tutorial as a state machine driven by OnUpdate. For an account named
 * "#", it plays three NPC speech steps, opens the LobbyNickname child window and waits for that
 * child to be hidden; every account then hears three more speech steps before the tutorial stage
 * is advanced. The Step enum orders the speeches, and index holds the next step to play, so
 * ShowSpeech and both speech-waiting states share it. Speech text comes from the infos table that
 * OnInit builds, and the speech button only pages the updater forward.
 */
using System.Collections.Generic;
using UnityEngine;


public class LobbyTutorialNickNameNPCWnd : Wnd
{
    private const string ButtonNameSpeech = "ButtonSpeech";
    /// <summary>
    /// Flow is ActionPrepare, then ProcessNickNameStart (only for a name of "#"), then
    /// ProcessWaitNickNameEnd, then ProcessCheckEnd, and finally None, where OnUpdate does nothing.
    /// </summary>
    private enum State { None, ActionPrepare, ProcessNickNameStart, ProcessWaitNickNameEnd, ProcessCheckEnd }
    /// <summary>
    /// The order of the values matters: index is compared against (int)NickName01 = 3 and (int)End
    /// = 6, so reordering or inserting members moves the point where the nickname window opens and
    /// where the tutorial ends.
    /// </summary>
    public enum Step { Prepare01, Prepare02, Prepare03, NickName01, NickName02, NickName03, End }
    private LobbyTrainingLabelAndSpriteUpdater updater;
    private UserManager userManager;
    /// <summary>
    /// Next step to show, as an int cast of Step; ShowSpeech sets it to the shown step plus one,
    /// and OnShow resets it to 0.
    /// </summary>
    private int index = 0;
    private TutorialStageManager tutorialStageManager;
    private State state = State.ActionPrepare;
    /// <summary>
    /// One list of text entries per Step; End has no entry.
    /// </summary>
    private Dictionary<Step, List<TrainingProlog.TextInfo>> infos = new Dictionary<Step, List<TrainingProlog.TextInfo>>();

    public override void SetType() { this.wndType = WndType.LobbyTutorialNickNameNPC; }

    protected override void OnInit()
    {
        // Without a parent window nothing is initialized, so userManager stays null and the state
        // machine never leaves ActionPrepare.
        if (parentWnd == null) return;

        updater = GetComponentInChildren<LobbyTrainingLabelAndSpriteUpdater>(true);
        if (updater == null) { CLog.Instance.ErrorLog(1);  return; }
        updater.Init();

        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null) { CLog.Instance.ErrorLog(2); return; };
        // TopWnd is only checked for presence; if it is missing, TutorialStageManager is not
        // looked up and infos stay empty.
        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { CLog.Instance.ErrorLog(3); return; };
        tutorialStageManager = UtilManager.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
        if (tutorialStageManager == null) { CLog.Instance.ErrorLog(4); return; }        
        AddInfos();
    }

    private void AddInfos()
    {
        // Clear runs first because Dictionary.Add throws on a duplicate key, so a second call
        // would fail without it.
        Clear();        
        infos.Add(Step.Prepare01, new List<TrainingProlog.TextInfo>());
        infos[Step.Prepare01].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos01, TrainingProlog.Directing.None));
        infos.Add(Step.Prepare02, new List<TrainingProlog.TextInfo>());
        infos[Step.Prepare02].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.LobbyTrainingLabelAndSpriteUpdater_SetLabelAndSprite02, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos02, TrainingProlog.Directing.None));
        infos.Add(Step.Prepare03, new List<TrainingProlog.TextInfo>());
        infos[Step.Prepare03].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos03, TrainingProlog.Directing.None));
        infos.Add(Step.NickName01, new List<TrainingProlog.TextInfo>());
        infos[Step.NickName01].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos04, TrainingProlog.Directing.None));
        infos.Add(Step.NickName02, new List<TrainingProlog.TextInfo>());
        infos[Step.NickName02].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Right, TextType.LobbyTrainingLabelAndSpriteUpdater_SetLabelAndSprite02, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos05, TrainingProlog.Directing.None));
        infos.Add(Step.NickName03, new List<TrainingProlog.TextInfo>());
        infos[Step.NickName03].Add(new TrainingProlog.TextInfo("UIQuestNPC", "UIZenon", TrainingProlog.DirectionSpeecher.Left, TextType.GameTrainingLabelUpdater_InitUILabelSetter01, TextType.LobbyTrainingLabelAndSpriteUpdater_AddInfos06, TrainingProlog.Directing.None));
    }

    private void Clear()
    {
        if (infos.Count == 0) return;
        foreach(KeyValuePair<Step, List<TrainingProlog.TextInfo>> element in infos) element.Value.Clear();
        infos.Clear();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        SoundManager.Instance.Play(Sound.Type.CommonClick);
        // The speech button pages the current speech forward; once the updater reports its end, a
        // click only plays the sound.
        if (buttonName.Equals(ButtonNameSpeech))
        {            
            if (updater == null) return;

            if (!updater.IsEnd()) updater.SetNext();
        }
    }

    protected override void OnShow()
    {
        // Each show restarts from the first step, hides the nickname child and re-enters
        // ActionPrepare for the next update.
        index = 0;
        HideChild(WndType.LobbyNickname);
        state = State.ActionPrepare;
    }

    protected override void OnUpdate()
    {
        if (state == State.ActionPrepare) OnActionPrepare();
        else if (state == State.ProcessNickNameStart) OnProcessNickNameStart();
        else if (state == State.ProcessWaitNickNameEnd) OnProcessWaitNickNameEnd();
        else if (state == State.ProcessCheckEnd) OnProcessCheckEnd();
    }

    private void OnActionPrepare()
    {
        if (userManager == null) return;

        // Only an account whose name is exactly "#" goes through the prolog speeches and the
        // nickname window. Any other name goes straight to the waiting state, which finds the
        // child hidden and moves on to the NickName speeches.
        if(userManager.GetName(userManager.MyAccount) == "#")
        {
            ShowSpeech(Step.Prepare01);
            state = State.ProcessNickNameStart;
        }
        else state = State.ProcessWaitNickNameEnd;
    }

    private void ShowSpeech(Step theStep)
    {   
        if (updater == null) return;

        updater.Do(GetInfos(theStep));
        // Example: showing Prepare01 (0) sets index to 1, so the next finished speech plays
        // Prepare02.
        index = (int)theStep + 1;
    }

    private List<TrainingProlog.TextInfo> GetInfos(Step key)
    { 
        if (!infos.ContainsKey(key)) { CLog.Instance.ErrorLog(); return null; }

        return infos[key];
    }

    private void OnProcessNickNameStart()
    {
        if (updater == null) return;
        if (!updater.IsEnd()) return;

        // Trace: index goes 1, 2, 3 as Prepare01 to Prepare03 play; at 3 the check fails and the
        // nickname window opens instead.
        if (index < (int)Step.NickName01) { ShowSpeech((Step)index); return; }

        ShowChild(WndType.LobbyNickname);
        state = State.ProcessWaitNickNameEnd;
    }

    private void OnProcessWaitNickNameEnd()
    {
        // Waits while the child is missing or still shown; hiding the nickname window is what
        // resumes the tutorial.
        Wnd wnd = FindChild(WndType.LobbyNickname);
        if (wnd == null) return;
        if (wnd.IsShow()) return;

        ShowSpeech(Step.NickName01);
        state = State.ProcessCheckEnd;
    }

    private void OnProcessCheckEnd()
    {
        if (updater == null || tutorialStageManager == null) return;
        if (!updater.IsEnd()) return;

        // After NickName01 to NickName03 play, index reaches 6 (End), which ends the speeches.
        if(index < (int)Step.End) { ShowSpeech((Step)index); return; }
        
        // The stage is advanced before it is read back, so Do receives the new stage; state None
        // then keeps OnUpdate from repeating this.
        tutorialStageManager.UpdateNextStage();
        tutorialStageManager.Do(userManager.Player.GetTutorialStage(userManager.MyAccount));
        state = State.None;
    }
}
