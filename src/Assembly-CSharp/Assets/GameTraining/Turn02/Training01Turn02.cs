/*
 * Plays the opponent's side of the training stage by sending client packets and polling the board
 * for their effects. OnReset starts at ActionDestroyAllUI, and OnUpdate runs the handler for the
 * current State once per frame; a handler returns without changing state until its condition
 * holds. The opponent summons to map index 23, waits, moves that unit to 20, attacks the unit at
 * 14 once tile 14 carries an attack mark, then waits and sends turn complete. The lapse field
 * times both Delay waits, and the range shower found in OnInit shows the range at 14.
 */
using UnityEngine;

public class Training01Turn02: TrainingTurn
{
	private enum State
	{
		ActionDestroyAllUI = 0,
		ProcessTurnNoticeEnd,
		ProcessSendSummon,
		ProcessSummon,
		ProcessSendMove,
		ProcessMove,
		ProcessShowRangeAttackExplosion,
		ProcessSendAttack,
		ProcessAttack,
		ProcessSendTurn,
		End
	}

	private enum CardId
	{
		Fighter = 0,
	}

	/// <summary>
	/// Seconds waited after the summoned unit appears before it is moved, and after the target's
	/// damage action starts before the turn ends.
	/// </summary>
	private const float Delay = 1.5f ;
	
	private float lapse = 0 ;
	private State state ;

	/// <summary>
	/// Located once in OnInit by object name; while it is null, OnProcessShowRangeAttackExplosion
	/// returns without advancing.
	/// </summary>
	private OpponentUnitRangeShower opponentUnitRangeShower = null ;

	protected override void OnInit()
	{
		// Opponent Unit Range Shower.
		opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>( "OpponentUnitRangeShower" ) ;
		if ( opponentUnitRangeShower == null )
		{
			MonoSingleton<CLog>.Instance.ErrorLog() ;
			return ;
		}
	}

	protected override void OnReset()
	{
		// lapse is not reset here; both timed states are preceded by a state that stamps it.
		state = State.ActionDestroyAllUI ;
	}

	protected override void OnUpdate()
	{
		    if ( state == State.ActionDestroyAllUI                  )  OnActionDestroyAllUI() ;
		else if ( state == State.ProcessTurnNoticeEnd               )  OnProcessTurnNoticeEnd() ;
		else if ( state == State.ProcessSendSummon                  )  OnProcessSendSummon() ;
		else if ( state == State.ProcessSummon                      )  OnProcessSummon() ;
		else if ( state == State.ProcessSendMove                    )  OnProcessSendMove() ;
		else if ( state == State.ProcessMove                        )  OnProcessMove() ;
		else if ( state == State.ProcessShowRangeAttackExplosion    )  OnProcessShowRangeAttackExplosion() ;
		else if ( state == State.ProcessSendAttack                  )  OnProcessSendAttack() ;
		else if ( state == State.ProcessAttack                      )  OnProcessAttack() ;
		else if ( state == State.ProcessSendTurn                    )  OnProcessSendTurn() ;
	}


	
	//---------------------------------------------------------------------------------------------//

	// Turn Complete Click and Destroy All UI.
	private void OnActionDestroyAllUI()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null || turnCompleteWnd == null )
		{
			return ;
		}

		// Destory all UI.
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren() ;
		// Turns off the turn complete effect that Training01Turn01's final step turned on, between
		// clearing the two tutorial panels.
		turnCompleteWnd.OnEffect( false ) ;
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren() ;

		// Next step.
		state = State.ProcessTurnNoticeEnd ;
	}

	// End Your Turn.
	private void OnProcessTurnNoticeEnd()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheTurnNoticeWnd == null )
		{
			return ;
		}

		// Wait end notice.
		if ( gameWnd.TheTurnNoticeWnd.IsShow() == true )
		{
			return ;
		}
		
		// Next step.
		state = State.ProcessSendSummon ;
	}

	// Send. Summon Knight.
	private void OnProcessSendSummon()
	{
		// Validate.
		if ( trainingManager == null )
		{
			return ;
		}

		// IsExistUI must report false before the summon is sent.
		if ( IsExistUI() == true )
		{
			return ;
		}

		// Sends a summon packet with trainingManager.GetOpponentCardId(0) and 23; the next state
		// waits for the result to appear on the map.
		Send( trainingManager.GetOpponentCardId( 0 ), 23 , ClientPacketID.ClientSummon ) ;

		state = State.ProcessSummon ;
	}
	
	// 소환 된 knight id:23.
	private void OnProcessSummon()
	{
		// Validate.
		if ( unitManager == null )
		{
			return ;
		}

		// The summon counts as done once MapIndex finds a unit at 23, and that frame stamps lapse.
		if ( unitManager.MapIndex.Find( 23 ) == null )
		{
			return ;
		}

		// Timer.
		lapse = Time.time ;

		state = State.ProcessSendMove ;
	}
	
	// Send. Move Knight.
	private void OnProcessSendMove()
	{
		// Validate.
		if ( unitManager == null )
		{
			return ;
		}

		// Example: unit found at Time.time 5.0 means the move is sent on the first frame at or
		// after 6.5.
		if ( Time.time - lapse < Delay )
		{
			return ;
		}

		Identifier unitIdentifier = unitManager.MapIndex.Find(23);
		if ( unitIdentifier == null )
		{
			return ;
		}

		// The unit's Id, not its map index, goes in the first argument, with 20 as the
		// destination.
		Send( unitIdentifier.Id , 20 , ClientPacketID.ClientMove ) ;

		state = State.ProcessMove ;
	}
	
	// 이동 후 artherId:20.
	private void OnProcessMove()
	{
		// Validate.
		if ( unitManager == null || gameWnd.TheGameTrainingTutorialWnd == null )
		{
			return ;
		}

		Identifier unitIdentifier = unitManager.MapIndex.Find(20);
		if ( unitIdentifier == null )
		{
			return ;
		}

		// Without an ActionManager, the error is logged, the move label and mask are skipped, and
		// the script jumps straight to the range step.
		ActionManager actionManager = unitIdentifier.GetComponent<ActionManager>() ;
		if ( actionManager == null )
		{
			MonoSingleton<CLog>.Instance.ErrorLog() ;
			state = State.ProcessShowRangeAttackExplosion ;
			return ;
		}

		// Waits while the moved unit is still acting, so the label appears only after the move has
		// finished.
		if ( actionManager.IsAction() == true )
		{
			return ;
		}

		// Player Move UI.
		this.ShowLabel( TextType.Training01Turn02_OnProcessMove ) ;
		gameWnd.TheGameTrainingTutorialWnd.CreateMask( new Vector2( -50.0f , 70.0f ) , new Vector4( 0.0f , 0.0f , 600.0f , 600.0f ) ) ;

		state = State.ProcessShowRangeAttackExplosion ;
	}

	/// <summary>
	/// Shows a Notice prefab at local (0, 60, 0) with the text for textType and hands it to
	/// DestroyTweenEnd; a missing prefab or label returns before positioning or destroy scheduling.
	/// </summary>
	private void ShowLabel( TextType textType )
	{
		// Validate.
		if ( gameWnd == null )
		{
			return ;
		}

		// Show Notice.
		GameObject notice = gameWnd.TheGameTrainingTutorialWnd.CreateByType( GameTrainingTutorialWnd.PrefabType.Notice ) ;
		if ( notice == null )
		{
			return ;
		}

		// Label.
		UILabel label = notice.GetComponentInChildren<UILabel>() ;
		if ( label == null )
		{
			return ;
		}
		label.text = MonoSingleton<TextManager>.Instance.GetValue( textType ) ;

		// Reset position.
		notice.transform.localPosition = new Vector3( 0.0f , 60.0f , 0.0f ) ;
		
		// Destroy.
		this.DestroyTweenEnd( notice ) ;
	}

	// 오폰넌트 턴 보여지는 범위 보여주기 (필드).
	private void OnProcessShowRangeAttackExplosion()
	{
		// Validate.
		if ( mapManager == null || opponentUnitRangeShower == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null )
		{
			return ;
		}

		if ( IsExistUI() == true )
		{
			return ;
		}

		// Proceeds only once the map marker reports MarkAttack for tile 14; until then this step
		// is retried each frame.
		if ( mapManager.TheMapMarker.GetMarkType(14) != Identifier.Type.MarkAttack )
		{
			return ;
		}

		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren() ;

		// Shows the range for tile 14 through the shower, using the SelectTile type.
		opponentUnitRangeShower.Do( SendActionTellUnitRange.Type.SelectTile , 14 ) ;

		// Create notice.
		this.ShowLabel( TextType.Training01Turn02_OnProcessShowRangeAttackExplosion ) ;
		// Same mask as after the move, rebuilt because the mask panel was just cleared.
		gameWnd.TheGameTrainingTutorialWnd.CreateMask( new Vector2( -50.0f , 70.0f ) , new Vector4( 0.0f , 0.0f , 600.0f , 600.0f ) ) ;

		state = State.ProcessSendAttack ;
	}

	// Send. Attack.
	private void OnProcessSendAttack()
	{
		// Validate.
		if ( unitManager == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null ) 
		{
			return ;
		}

		if ( IsExistUI() == true )
		{
			return ;
		}

		Identifier attackUnitIdentifier = unitManager.MapIndex.Find(20) ;
		if ( attackUnitIdentifier == null )
		{
			return ;
		}

		Identifier targetUnitIdentifier = unitManager.MapIndex.Find(14) ;
		if ( targetUnitIdentifier == null )
		{
			return ;
		}

		// Sends the attacker's and the target's Ids, then clears the mask panel in the same frame.
		Send( attackUnitIdentifier.Id , targetUnitIdentifier.Id , ClientPacketID.ClientAttack ) ;

		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren() ;

		state = State.ProcessAttack ;	
	}

	// id:14 's Damage status.
	private void OnProcessAttack()
	{
		// Validate.
		if ( unitManager == null )
		{
			return ;
		}

		Identifier targetUnitIdentifier = unitManager.MapIndex.Find(14) ;
		if ( targetUnitIdentifier == null )
		{
			return ;
		}

		ActionManager actionManager = targetUnitIdentifier.GetComponent<ActionManager>() ;

		// Advances only on a frame where the unit at 14 reports a Damage action, then stamps lapse
		// for the final delay.
		if ( actionManager.IsAction( ActionType.Damage ) == false )
		{
			return ;
		}

		// Timer.
		lapse = Time.time ;

		state = State.ProcessSendTurn ;
	}

	// Send. Turn.
	private void OnProcessSendTurn()
	{
		if ( Time.time - lapse < Delay )
		{
			return ;
		}

		// Turn complete carries no unit ids, so both arguments are 0.
		Send( 0 , 0 , ClientPacketID.ClientTurnComplete ) ;

		state = State.End ;
	}
}
