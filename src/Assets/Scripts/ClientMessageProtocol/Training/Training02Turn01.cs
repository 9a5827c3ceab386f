/*
 * Scripts the opponent's first turn in training level 2 as a per-frame state machine. After the
 * hand card appears, it locks clicks, shows a goal message and then the turn notice. It then sends
 * a summon to map index 23 and a move from 23 to 20, shows the range on tile 14 once it is marked
 * for attack, and sends an attack from 20 to 14. Once the target takes damage it sends turn
 * complete. The lapse field is reused for three delays.
 */
using UnityEngine;

public class Training02Turn01 : TrainingTurn
{
    /// <summary>
    /// Fighter's value is cast to int and passed to GetOpponentCardId as the index of the card to
    /// summon.
    /// </summary>
    private enum CardId
    {
        Fighter = 0,
    }
    
    /// <summary>
    /// Names of child objects under the goal message box whose labels SetLabel fills.
    /// </summary>
    private const string GameObjectNameChapter = "LabelChapter";
	private const string GameObjectNameGoal = "LabelGoal";
	/// <summary>
	/// Used both before the goal message and between the target taking damage and the turn-complete
	/// packet.
	/// </summary>
	private const float StartDelay = 1.5f;
    
    private State state = State.ProcessStartDelay;
    private float lapse = 0f;
    
    private OpponentUnitRangeShower opponentUnitRangeShower = null;
    
	protected override void OnInit()
	{
		opponentUnitRangeShower = UtilManager.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
		if(opponentUnitRangeShower == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}	
	}

    /// <summary>
    /// If selector is null this returns before state is reset.
    /// </summary>
    protected override void OnReset()
    {
        if(selector == null)
        {
            return;
        }
        
        selector.Stop();
        
        state = State.ProcessStartDelay;
    }

    protected override void OnUpdate()
    {
        if(state == State.ProcessStartDelay)
        {
            OnProcessStartDelay();
        }
        else if(state == State.ProcessGoalNotice)
        {
            OnProcessGoalNotice();
        }
        else if(state == State.ProcessStartTurnNotice)
        {
            OnProcessStartTurnNotice();
        }            
        else if(state == State.ProcessEndTurnNotice)
        {
            OnProcessEndTurnNotice();
        }
        else if(state == State.ProcessSummon)
        {
            OnProcessSummon();
        }
        else if(state == State.ProcessSendMove)
        {
            OnProcessSendMove();
        }
        else if(state == State.ProcessMove)
        {
            OnProcessMove();
        }
        else if(state == State.ProcessShowRangeAttackExplosion)
        {
            OnProcessShowRangeAttackExplosion();
        }
        else if(state == State.ProcessSendAttack)
        {
            OnProcessSendAttack();
        }
        else if(state == State.ProcessAttack)
        {
            OnProcessAttack();
        }
        else if(state == State.ProcessSendTurn)
        {
            OnProcessSendTurn();
        }
    }
    
	/// <summary>
	/// Hides any turn notice still showing and waits for the hand card window. The click lock and
	/// the timestamp for the goal message delay are taken only once it appears.
	/// </summary>
	private void OnProcessStartDelay()
	{
        if(gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheHandCardWnd == null)
        {
            return;
        }
        
		if(gameWnd.TheTurnNoticeWnd.IsShow() == true)
		{
			gameWnd.TheTurnNoticeWnd.Hide();
		}
		
		// wait when turn notice's close and handcard pop up
		if(gameWnd.TheHandCardWnd.IsShow() == false)
		{
			return;
		}
		
		// all button click lock	
		BlockAllClick();
		
		lapse = Time.time;
		
		state = State.ProcessGoalNotice;
	}

	private void OnProcessGoalNotice()
	{
		if(gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
		{
			return;
		}
		
		// delay
		if(Time.time - lapse < StartDelay)
		{
			return;
		}

		GameObject message = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.GoalMessageBox);
		if(message == null)
		{
			return;
		}
		
		message.transform.localPosition = Vector3.zero;

		SetLabel(GameObjectNameChapter, message.transform, TextType.TrainingWnd_ShowGoalMessage);
		
		SetLabel(GameObjectNameGoal, message.transform, TextType.Training02Turn01_OnProcessGoalNotice);
		
		TweenPosition tweenPosition = message.GetComponent<TweenPosition>();
		if(tweenPosition == null)
		{
			return;
		}
		
		// The message is destroyed when its position tween's duration ends. If it has no
		// TweenPosition, state is not advanced and another message is created next frame.
		Object.Destroy(message, tweenPosition.duration);
        
        state = State.ProcessStartTurnNotice;
    }

    private void OnProcessStartTurnNotice()
    {
        if(gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
        {
            return;
        }
        
        // wait tutorial message when cloeses
		if(IsExistUI() == true)
		{
			return;
		}
        
        // show turn notice
        gameWnd.TheTurnNoticeWnd.AddTurnNotice(1);
        state = State.ProcessEndTurnNotice;
    }
    
    private void OnProcessEndTurnNotice()
    {
        if(gameWnd == null || gameWnd.TheTurnNoticeWnd == null || trainingManager == null)
        {
            return;
        }
        
        // turn 01(me) start turn notice
		if(gameWnd.TheTurnNoticeWnd.IsShow() == true)
		{
			return;
		}

		// send summon
		Send(trainingManager.GetOpponentCardId((int)CardId.Fighter), 23, ClientPacketID.ClientSummon);
		state = State.ProcessSummon;
    }
    
    private void OnProcessSummon()
    {
        if(unitManager == null)
        {
            return;
        }
        
        // wait summon complete
        if(unitManager.MapIndex.Find(23) == null)
        {
            return;
        }
        
        lapse = Time.time;
        state = State.ProcessSendMove;
    }
    
    private void OnProcessSendMove()
    {
        if(unitManager == null)
        {
            return;
        }
        
        // delay
        if(Time.time - lapse < 1.5f)
		{
			return;
		}
        
        Identifier from = unitManager.MapIndex.Find(23);
		if(from == null)
		{
			return;
		}
		
		// Sends a move of the unit's Id to map index 20.
		Send(from.Id, 20, ClientPacketID.ClientMove);
		state = State.ProcessMove;
    }
    
    private void OnProcessMove()
    {
        if(unitManager == null)
        {
            return;
        }
        
        // The moved unit is looked up at its destination, and the state waits until its
        // ActionManager reports no action. A unit without an ActionManager is logged and treated
        // as finished.
        Identifier unit = unitManager.MapIndex.Find(20);
        if(unit == null)
        {
            return;
        }
        
    	ActionManager manager = unit.GetComponent<ActionManager>();
		if(manager == null)
		{
			CLog.Instance.ErrorLog();
			state = State.ProcessShowRangeAttackExplosion;
			return;
		}
		
		if(manager.IsAction() == true)
		{
			return;
		}
		
		state = State.ProcessShowRangeAttackExplosion;		
    }
    
	private void OnProcessShowRangeAttackExplosion()
	{
		if(mapManager == null || opponentUnitRangeShower == null || gameWnd == null ||
            gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		
        // wait tutorial message is hide
        if(IsExistUI() == true)
        {
            return;
        }
        
		// wait attack range
		if(mapManager.TheMapMarker.GetMarkType(14) != Identifier.Type.MarkAttack)
		{
			return;
		}
		
		opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.SelectTile, 14);
		state = State.ProcessSendAttack;
	}
    
    private void OnProcessSendAttack()
	{
		if(unitManager == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		
        Identifier from = unitManager.MapIndex.Find(20);
        if(from == null)
        {
            return;
        }
        
        Identifier to = unitManager.MapIndex.Find(14);
        if(to == null)
        {
            return;
        }
        
		// The attack packet carries the Ids of the attacker at 20 and the target at 14, not their
		// map indices.
		Send(from.Id, to.Id, ClientPacketID.ClientAttack);
		
		state = State.ProcessAttack;
    }
    
    private void OnProcessAttack()
    {
        if(unitManager == null)
        {
            return;
        }
        
        Identifier unit = unitManager.MapIndex.Find(14);
        if(unit == null)
        {
            return;
        }
        
        ActionManager manager = unit.GetComponent<ActionManager>();
		// Waits until the target is playing a Damage action. The timestamp then starts the
		// StartDelay before the turn ends.
		if(manager.IsAction(ActionType.Damage) == false)
		{
			return;
		}
        
        lapse = Time.time;
        
        state = State.ProcessSendTurn;
    }

    private void OnProcessSendTurn()
    {
        // delay
        if(Time.time - lapse < StartDelay)
		{
			return;
		}
        
        // Turn complete needs no unit, so both arguments are zero.
        Send(0, 0, ClientPacketID.ClientTurnComplete);
        
        state = State.End;
    }

    private enum State
    {
        ProcessStartDelay = 0,
		ProcessGoalNotice,
        ProcessStartTurnNotice,
        ProcessEndTurnNotice,
        ProcessSummon,
        ProcessSendMove,
        ProcessMove,
        ProcessShowRangeAttackExplosion,
        ProcessSendAttack,
        ProcessAttack,
        ProcessSendTurn,
        End,
    }
}
