/*
 * Runs the player's second turn of training level 2 as a per-frame state machine. It locks input
 * and waits for the turn-start UI, then shows a speech and fires a scripted skill with the unit at
 * map index 14 as identifier. It waits until map index 20 is empty, shows a notice, moves 14 to 15
 * and attacks the opponent leader. After a second notice and speech, it points a mask, notice and
 * indicator at the turn-complete button and enables it. Each handler returns early until its
 * condition holds.
 */
using UnityEngine;

public class Training02Turn02 : TrainingTurn
{
    private State state = State.ActionTurnNotice;
    private GameTrainingTutorialSpeechWnd speechWnd = null; 
    
    protected override void OnInit()
    {
        if(gameWnd == null)
        {
            return;
        }
        
        speechWnd = gameWnd.TheGameTrainingTutorialWnd.FindChild(WndType.GameTrainingTutorialSpeech) as GameTrainingTutorialSpeechWnd;
        if(speechWnd == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
    }
    
    protected override void OnReset()
    {
        state = State.ActionTurnNotice;
    }
    
    /// <summary>
    /// One handler runs per frame. ProcessLongTouchStart, ProcessLongTouchPressing and End have no
    /// branch, so nothing runs once End is reached.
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
        else if(state == State.ProcessSkillEndAngryMan)
        {
            OnProcessSkillEndAngryMan();
        }
        else if (state == State.ProcessWaitOpponentUnitDie)
        {
            OnProcessWaitOpponentUnitDie();
        }
        else if(state == State.ProcessWaitNoticeEnd01)
        {
            OnProcessWaitNoticeEnd01();
        }
        else if(state == State.ProcessMoveEndAngryMan)
        {
            OnProcessMoveEndAngryMan();
        }
        else if(state == State.ProcessAttackEndAngryMan)
        {
            OnProcessAttackEndAngryMan();
        }
        else if(state == State.ProcessWaitNoticeEnd02)
        {
        	OnProcessWaitNoticeEnd02();
        }
        else if(state == State.ProcessEndSpeech02)
        {
            OnProcessEndSpeech02();
        }
    }
    
    /// <summary>
    /// Runs on the first update that has a selector, then moves on without waiting.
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
    /// The turn notice must be hidden, the last hand card done and the draw card window waiting
    /// before the first speech is shown.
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
        
        speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage02_01);
        
        state = State.ProcessEndSpeech01;
    }
    
    private void OnProcessEndSpeech01()
    {
        if(speechWnd == null || unitManager == null)
        {
            return;
        }
        
        if(speechWnd.IsShow())
        {
            return;
        }
        
        // Sets the inherited identifier to the unit at index 14, then fires the skill with 20. The
        // next state polls the Skill control until its Update returns false.
        identifier = unitManager.MapIndex.Find(14);   
        FireControlSkill(20);
        state = State.ProcessSkillEndAngryMan;
    }
    
    private void OnProcessSkillEndAngryMan()
    {
        if(controls.ContainsKey(TrainingControl.Type.Skill) == false)
        {
            return;
        }
        
        if(controls[TrainingControl.Type.Skill].Update() == true)
        {
            return;
        }
        
        state = State.ProcessWaitOpponentUnitDie;
    }
    
    /// <summary>
    /// There is no delay after index 20 empties here; the notice is created in the same frame.
    /// </summary>
    private void OnProcessWaitOpponentUnitDie()
    {
        if(unitManager == null)
        {
            return;
        }
        
        // wait die angry man
		if (unitManager.MapIndex.IsEmpty(20) == false)
		{
			return;
		}
        
		// disable ui
		CreateNotice(TextType.Training02Turn02_OnProcessWaitOpponentUnitDie, new Vector2(0f, 100f), true);
        
        state = State.ProcessWaitNoticeEnd01;
    }
    
    private void OnProcessWaitNoticeEnd01()
    {
        // wait tutorial message when cloeses
        if(IsExistUI() == true)
        {
            return;
        }
        
        // Fires a move from map index 14 to 15 with the flag false.
        FireControlMove(14, 15, false); // fix position
        state = State.ProcessMoveEndAngryMan;
    }
    
    private void OnProcessMoveEndAngryMan()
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
        
        // After the Move control's Update returns false, the attack is fired at the opponent
        // leader's map index.
        int index = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
        FireControlAttack(index);
        
        state = State.ProcessAttackEndAngryMan;
    }
    
    private void OnProcessAttackEndAngryMan()
    {
        if(controls.ContainsKey(TrainingControl.Type.Attack) == false)
        {
            return;
        }
        
        if(controls[TrainingControl.Type.Attack].Update() == true)
        {
            return;
        }
        
		// disable ui
		CreateNotice(TextType.Training02Turn02_OnProcessAttackEnd, new Vector2(80f, 150f), true);
		
        state = State.ProcessWaitNoticeEnd02;
    }
    
	private void OnProcessWaitNoticeEnd02()
	{
		if(speechWnd == null)
		{
			return;
		}
		
		// wait tutorial message when cloeses
		if(IsExistUI() == true)
		{
			return;
		}
		
		speechWnd.ShowSpeech(GameTrainingTutorialLabelUpdater.Step.Stage02_02);
        
		state = State.ProcessEndSpeech02;
	}    
    
    /// <summary>
    /// Runs once the second speech closes. The turn-complete button gets its effect and is enabled,
    /// and then state moves to End.
    /// </summary>
    private void OnProcessEndSpeech02()
    {
        if(speechWnd == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || turnCompleteWnd == null)
        {
            return;
        }
        
        if(speechWnd.IsShow())
        {
            return;
        }

        // add content
		gameWnd.TheGameTrainingTutorialWnd.CreateMask(new Vector2(520f, -10f), 
			new Vector4(0f, 0f, 350f, 350f));
		CreateNotice(TextType.Training01Turn02_OnProcessNoticeTurnEnd,
			new Vector2(210f, -10f), false);
		AddIndicator(new Vector3(520f, 60f, 0f));
		
		turnCompleteWnd.OnEffect(true);
		
		// enable button
		turnCompleteWnd.SetEnableButton(true);

        state = State.End;
    }    
	
	/// <summary>
	/// Places an indicator that does not animate. Its world position is zeroed, its sprite tinted
	/// white and its local position set to the given value, then its TweenScale component is
	/// destroyed. If there is no UISprite, it returns after zeroing the position, so the indicator
	/// stays at the world origin.
	/// </summary>
	private void AddIndicator(Vector3 position)
	{
		if(gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		
		GameObject indicator = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Indicator);
		if(indicator == null)
		{
			return;
		}
		
		indicator.transform.position = Vector3.zero;
		
		UISprite sprite = indicator.GetComponent<UISprite>();
		if(sprite == null)
		{
			return;
		}
		
		sprite.color = Color.white;
		indicator.transform.localPosition = position;
		
		// remove tween scale
		Object.Destroy(indicator.GetComponent<TweenScale>());
	}
    
    private enum State
    {
        ActionTurnNotice = 0,
        ProcessTurnNoticeEnd,
        ProcessEndSpeech01,
        ProcessLongTouchStart,
        ProcessLongTouchPressing,
        ProcessSkillEndAngryMan,
        ProcessWaitOpponentUnitDie,
        ProcessWaitNoticeEnd01,
        ProcessMoveEndAngryMan,
        ProcessAttackEndAngryMan,
        ProcessWaitNoticeEnd02,
        ProcessEndSpeech02,
        End,
    }
}
