/*
 * Runs the third turn of the first training stage as a per-frame state machine. OnUpdate calls one
 * handler for the current state, and each handler returns early until its condition holds, then
 * moves state on. The turn locks input and waits for the turn-start UI to finish, then shows a
 * speech and asks for a long press. A long press on an Archer leads to a card and a second speech,
 * then a scripted skill, a wait until map index 20 is empty, a third speech, a move and an attack
 * on the opponent leader. The lapse and pressPosition fields carry timing and touch data from one
 * handler to the next.
 */
using UnityEngine;

public class Training01Turn03 : TrainingTurn
{
    /// <summary>
    /// Delay is used twice: as the seconds a touch must be held before it counts as a long press,
    /// and as the pause after map index 20 empties before the third speech.
    /// </summary>
    private const float Delay = 0.5f;
	/// <summary>
	/// MaxRange is passed to IsStationary as the allowed distance of touch 0 from pressPosition
	/// while the press is held.
	/// </summary>
	private const float MaxRange = 80f;
    
    /// <summary>
    /// Time.time stamp, set when a press starts and again when the skill control finishes; both
    /// Delay checks measure from it.
    /// </summary>
    private float lapse = 0f;
    private State state = State.ActionTurnNotice;
    /// <summary>
    /// Screen position of touch 0 when it went down, so OnProcessLongTouchPressing can tell whether
    /// the finger has moved.
    /// </summary>
    private Vector2 pressPosition = new Vector2(0f, 0f);
    
    private GameTrainingTutorialSpeechWnd speechWnd = null; 
    
    private Camera uiCamera = null;
    
    /// <summary>
    /// Each failed lookup logs and returns, which leaves the later fields null.
    /// </summary>
    protected override void OnInit()
    {
        if(gameWnd == null)
        {
            return;
        }
        
        speechWnd = gameWnd.TheGameTrainingTutorialWnd.FindChild(WndType.GameTrainingTutorialSpeech) as GameTrainingTutorialSpeechWnd;
        if(speechWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        
        // This camera is used for a first ray so that a press landing on UI is not taken as a
        // press on a unit.
        uiCamera = NGUITools.FindCameraForLayer((int)Layer.UI);
        if(uiCamera == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
    }
    
    protected override void OnReset()
    {
        state = State.ActionTurnNotice;
    }
    
    /// <summary>
    /// Only one handler runs per frame, so a state set in one frame is handled in the next. End has
    /// no branch, so the turn does nothing once it gets there.
    /// </summary>
    protected override void OnUpdate()
    {
        if(state == State.ActionTurnNotice)
        {
            OnActionTurnNotice();
        }
        else if(state == State.ProcessTurnNoticeEnd)
        {
            OnProcessTurnNoticeEnd();
        }
        else if(state == State.ProcessEndSpeech01)
        {
            OnProcessEndSpeech01();
        }
        else if(state == State.ProcessLongTouchStart)
        {
            OnProcessLongTouchStart();
        }
        else if(state == State.ProcessLongTouchPressing)
        {
            OnProcessLongTouchPressing();
        }
        else if(state == State.ProcessEndSpeech02)
        {
            OnProcessEndSpeech02();
        }
        else if(state == State.ProcessSkillEndArcher)
        {
            OnProcessSkillEndArcher();
        }
        else if (state == State.ProcessWaitOpponentUnitDie)
        {
            OnProcessWaitOpponentUnitDie();
        }
        else if(state == State.ProcessEndSpeech03)
        {
            OnProcessEndSpeech03();
        }
        else if(state == State.ProcessMoveEndArcher)
        {
            OnProcessMoveEndArcher();
        }
        else if(state == State.ProcessAttackEndArcher)
        {
            OnProcessAttackEndArcher();
        }
    }
    
    /// <summary>
    /// Nothing here waits on a condition, so once selector exists this runs on the first update and
    /// moves straight on.
    /// </summary>
    private void OnActionTurnNotice()
    {
        if(selector == null)
        {
            return;
        }
        
		// all button click lock	
		BlockAllClick();
		
		// selector stop
		selector.Stop();
        selector.StopAimer();
        
        state = State.ProcessTurnNoticeEnd;
    }
    
    /// <summary>
    /// The checks run in order every frame: the turn notice must be hidden, the hand card window
    /// must report its last card done, and the draw card window must be waiting. Only then is the
    /// speech shown.
    /// </summary>
    private void OnProcessTurnNoticeEnd()
    {
        if(gameWnd == null || gameWnd.TheTurnNoticeWnd == null ||
            gameWnd.TheHandCardWnd == null || drawCardWnd == null || speechWnd == null)
        {
            return;
        }
        
        // turn 01(me) start turn notice
		if(gameWnd.TheTurnNoticeWnd.IsShow())
		{
			return;
		}
		
		// last card end
		if(gameWnd.TheHandCardWnd.IsLastEnd() == false)
		{
			return;
		}
        
        if(drawCardWnd.IsWait() == false)
        {
            return;
        }
        
        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage01_06);
        
        state = State.ProcessEndSpeech01;
    }
    
    /// <summary>
    /// Runs after the first speech closes. If CreateByType returns null, state is not advanced, so
    /// next frame the mask and notice are created again.
    /// </summary>
    private void OnProcessEndSpeech01()
    {
        if(speechWnd == null || gameWnd == null)
        {
            return;
        }
        
        if(speechWnd.IsShow())
        {
            return;
        }
        
        // add content
        gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(0f, 0f), 
            new Vector4(0f, 0f, 400f, 400f));
        CreateNotice(TextType.Training01Turn03_OnProcessEndSpeech01,
            new Vector2(-250f, 30f), false);
        
        GameObject indicator = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Indicator);
        if(indicator == null)
        {
            return;
        }
        
        indicator.transform.localPosition = new Vector2(0f, 70f);
        
        state = State.ProcessLongTouchStart;
    }
    
    /// <summary>
    /// Records where and when touch 0 went down, which starts the hold timer.
    /// </summary>
    private void OnProcessLongTouchStart()
    {
        if(InputManager.Instance.DownByArray(0) == false)
        {
            return;
        }
        
        pressPosition.x = InputManager.Instance.Position(0).x;
        pressPosition.y = InputManager.Instance.Position(0).y;
        lapse = Time.time;
        
        state = State.ProcessLongTouchPressing;
    }
    
    /// <summary>
    /// Any failed check sends state back to ProcessLongTouchStart, so the user must lift and press
    /// again. Example: a press at t=10.0 that stays within 80 is still only waiting at t=10.4 and
    /// is accepted at t=10.5.
    /// </summary>
    private void OnProcessLongTouchPressing()
    {
        if(gameWnd == null || speechWnd == null || selector == null)
        {
            return;
        }
        
        // up
        if(InputManager.Instance.IsExist(0) == false || InputManager.Instance.Up(0))
        {
            state = State.ProcessLongTouchStart;
            return;
        }
        
        // stationary
        if(InputManager.Instance.IsStationary(0, pressPosition, MaxRange) == false)
        {
            state = State.ProcessLongTouchStart;
            return;
        }
        
        // delay
        if(Time.time - lapse < Delay)
        {
            return;
        }
        
        // get unit
		GameObject selectedObject = selector.GetGameObjectByInputRay(
            InputManager.Instance.PositionByArray(0), uiCamera, 1057);
        if(selectedObject && selectedObject.layer == (int)Layer.UI)
        {
            state = State.ProcessLongTouchStart;
            return;
        }
        
        selectedObject = selector.GetGameObjectByInputRay(
            InputManager.Instance.PositionByArray(0), Camera.main, 1057);
		if(selectedObject == null)
		{
			state = State.ProcessLongTouchStart;
			return;
		}
		
		Identifier unit = selectedObject.GetComponent<Identifier>();
		if(unit == null)
		{
			state = State.ProcessLongTouchStart;
			return;
		}
		
		// The unit is looked up again by its map index, so the check below uses the unit
		// registered at that index rather than only the hit component.
		Identifier identifier = unitManager.MapIndex.Find(unit.MapIndex);
		if(identifier == null)
		{
			state = State.ProcessLongTouchStart;
			return;
		}
                
		// check
		if(identifier.TheType != Identifier.Type.Archer)
		{
			state = State.ProcessLongTouchStart;
			return;
		}
        
        // success, remove indicator
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
        
        // create card
        CreateCard(Identifier.Type.Archer, new Vector2(400f, 100f), true);
        
        // show speech
        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage01_07);
        
        state = State.ProcessEndSpeech02;
    }
    
    private void OnProcessEndSpeech02()
    {
        if(speechWnd == null || unitManager == null)
        {
            return;
        }
        
        if(speechWnd.IsShow())
        {
            return;
        }
        
        // Sets the inherited identifier field to the unit at map index 14 before firing the skill
        // with 20. The next state polls the Skill control that follows.
        identifier = unitManager.MapIndex.Find(14);
        FireControlSkill(20);
        
        state = State.ProcessSkillEndArcher;
    }
    
    /// <summary>
    /// Stays here while no Skill control exists or while its Update returns true. The timestamp
    /// taken afterwards starts the Delay for the next state.
    /// </summary>
    private void OnProcessSkillEndArcher()
    {
        if(controls.ContainsKey(TrainingControl.Type.Skill) == false)
        {
            return;
        }
        
        if(controls[TrainingControl.Type.Skill].Update() == true)
        {
            return;
        }
        
        lapse = Time.time;
        state = State.ProcessWaitOpponentUnitDie;
    }
    
    /// <summary>
    /// Example: the skill finishes at t=20.0 and index 20 becomes empty at t=20.2; the speech is
    /// then shown at t=20.5.
    /// </summary>
    private void OnProcessWaitOpponentUnitDie()
    {
        if(unitManager == null || speechWnd == null)
        {
            return;
        }
        
        // wait die angry man
		if (unitManager.MapIndex.IsEmpty(20) == false)
		{
			return;
		}
        
        // delay
        if(Time.time - lapse < Delay)
        {
            return;
        }
        
        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage01_08);
        
        state = State.ProcessEndSpeech03;
    }
    
    private void OnProcessEndSpeech03()
    {
        if(speechWnd == null)
        {
            return;
        }
        
        if(speechWnd.IsShow())
        {
            return;
        }
        
        FireControlMove(14, 15, false); // fix position
        state = State.ProcessMoveEndArcher;
    }
    
    private void OnProcessMoveEndArcher()
    {
        if(mapManager == null)
        {
            return;
        }
        
        if(controls.ContainsKey(TrainingControl.Type.Move) == false)
        {
            return;
        }
        
        if(controls[TrainingControl.Type.Move].Update() == true)
        {
            return;
        }
        
        // The attack target is the opponent leader's map index, taken from the static MapManager
        // method.
        int index = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        FireControlAttack(index);
        
        state = State.ProcessAttackEndArcher;
    }
    
    /// <summary>
    /// After the Attack control's Update returns false, the turn reaches End and no handler runs
    /// again.
    /// </summary>
    private void OnProcessAttackEndArcher()
    {
        if(controls.ContainsKey(TrainingControl.Type.Attack) == false)
        {
            return;
        }
        
        if(controls[TrainingControl.Type.Attack].Update() == true)
        {
            return;
        }
        
        state = State.End;
    }
    
    private enum State
    {
        ActionTurnNotice = 0,
        ProcessTurnNoticeEnd,
        ProcessEndSpeech01,
        ProcessLongTouchStart,
        ProcessLongTouchPressing,
        ProcessEndSpeech02,
        ProcessSkillEndArcher,
        ProcessWaitOpponentUnitDie,
        ProcessEndSpeech03,
        ProcessMoveEndArcher,
        ProcessAttackEndArcher,
        End,
    }
}
