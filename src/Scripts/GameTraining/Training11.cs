/// <summary>
/// Runs training level 11 as a state machine that OnUpdate advances one stage per call. OnPlay sets
/// the mission label, starts the prolog and enters ProcessPrologEnd. The prolog is updated until it
/// ends. After that, the Training11Turn stored under key 1 is updated on each call until
/// IsGameResult is true. The result window's first click hides that window and starts the ending,
/// which is updated until done. The state then becomes None and further updates do nothing. OnInit
/// prepares the prolog and ending objects that these stages later start.
/// </summary>
public class Training11 : Training {
    private enum State {
        None,
        ProcessPrologEnd,
        ProcessTurn,
        ProcessWaitResult,
        ProcessEnding,
    }

    private State state;
    private TrainingProlog08 prolog = new TrainingProlog08();
    private TrainingEnding08 ending = new TrainingEnding08();

    public Training11() {
    }
    
    protected override void SetType() {
        trainingLevel = 11;
    }

    protected override void AddTurns() {
        turns.Clear();
        turns.Add(1, new Training11Turn());
    }
    
    protected override void OnInit() {
        this.prolog.Init();
        this.ending.Init();
    }

    protected override void OnPlay() {
        // With no game window the state is left as it was (None on a new instance), so OnUpdate
        // stays idle.
        if (gameWnd == null) {
            return;
        }

        gameWnd.TheGameTrainingTutorialWnd.SetLabelMission(MonoSingleton<TextManager>.Instance.GetValue(TextType.Training01_OnPlay));
        this.prolog.Do();

        state = State.ProcessPrologEnd;
    }

    protected override void OnUpdate(int turn) {
        if (state == State.ProcessPrologEnd) {
            OnProcessPrologEnd();
        }
        else if (state == State.ProcessTurn) {
            OnProcessTurn();
        }
        else if (state == State.ProcessWaitResult) {
            OnProcessWaitResult();
        }
        else if (state == State.ProcessEnding) {
            OnProcessEnding();
        }
    }

    private void OnProcessPrologEnd() {
        if (!this.prolog.IsEnd()) {
            this.prolog.Update();
            return;
        }

        state = State.ProcessTurn;
    }

    private void OnProcessTurn() {
        if (IsGameResult()) {
            state = State.ProcessWaitResult;
            return;
        }

        if (!turns.ContainsKey(1)) {
            return;
        }

        turns[1].Update();
    }

    private void OnProcessWaitResult() {
        if (gameWnd == null) {
            return;
        }

        if (!gameWnd.TheResultWnd.ResultWndEvnet.IsClickFirstAfter()) {
            return;
        }

        gameWnd.TheResultWnd.gameObject.SetActive(false);
        
        this.ending.Do();

        state = State.ProcessEnding;
    }

    private void OnProcessEnding() {
        if (!this.ending.IsEnd()) {
            this.ending.Update();
            return;
        }

        state = State.None;
    }
}
