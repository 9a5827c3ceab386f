/*
 * Scripts the first training turn as a state machine polled each frame: OnReset sets the first
 * State, and every OnUpdate call runs only the handler for the current one. A handler that finds a
 * missing window, a speech still showing, a timer not yet expired or a control still running
 * returns without changing state, so it is retried next frame. Timed waits share lapse, which the
 * handler before each waiting state stamps with Time.time. The script shows notices and speeches,
 * runs a scripted summon and a scripted move for the player, then enables the turn complete
 * button.
 */
using UnityEngine;

public class Training01Turn01: TrainingTurn
{
	/// <summary>
	/// Values are listed in the order the handlers move through them; each handler names its
	/// successor directly.
	/// </summary>
	private enum State
	{
		ProcessStartDelay = 0,
		ProcessGoalNotice,
		ProcessStartTurnNotice,
		ProcessEndTurnNotice,
		ProcessEndSpeech01,
		ProcessConditionEnd,
		ProcessSummonArcher,
		ProcessSummonEndArcher,
		ProcessExplanationSummonMana,
		ProcessEndSpeech02,
		ProcessWaitManaEnd,
		ProcessEndSpeech03,
		ProcessMoveEndArcher,
		ProcessEndSpeech04,
		End
	}

	//---------------------------------------------------------------------------------------------//

	private const string GameObjectNameChapter = "LabelChapter" ;
	private const string GameObjectNameGoal = "LabelGoal" ;

	/// <summary>
	/// Seconds waited before the goal notice appears, and again after the summon control finishes.
	/// </summary>
	private const float StartDelay = 1.5f ;
	private const float SummonDelay = 0.5f ;

	/// <summary>
	/// Seconds the first mask lives, and the wait before the mana explanation panels are cleared.
	/// </summary>
	private const float ManaExplanationDelay = 3.0f ;

	//---------------------------------------------------------------------------------------------//

	// 경과 시간 Variables.
	private float lapse = 0 ;

	// State Variable.
	private State state ;

	// Speech Wnd Variable.
	private GameTrainingTutorialSpeechWnd speechWnd = null;

	//---------------------------------------------------------------------------------------------//

	// Process part.
	protected override void OnInit()
	{
		if ( gameWnd == null )
		{
			return ;
		}

		// The speech window is looked up once here and reused by every speech step; if it is
		// missing, the error is logged and the steps that check speechWnd keep returning.
		speechWnd = gameWnd.TheGameTrainingTutorialWnd.FindChild(WndType.GameTrainingTutorialSpeech) as GameTrainingTutorialSpeechWnd ;
		if ( speechWnd == null )
		{
			MonoSingleton<CLog>.Instance.ErrorLog() ;
			return ;
		}
	}

	protected override void OnReset()
	{
		// lapse is not reset here because every timed state is preceded by a handler that stamps
		// it.
		state = State.ProcessStartDelay ;
	}

	protected override void OnUpdate()
	{
		    // One handler runs per frame, so a state set by a handler is first acted on in the
		    // next update.
		    if ( state == State.ProcessStartDelay                 )  OnProcessStartDelay() ;
		else if ( state == State.ProcessGoalNotice                )  OnProcessGoalNotice() ;
		else if ( state == State.ProcessStartTurnNotice           )  OnProcessStartTurnNotice() ;
		else if ( state == State.ProcessEndTurnNotice             )  OnProcessEndTurnNotice() ;
		else if ( state == State.ProcessEndSpeech01               )  OnProcessEndSpeech01() ;
		else if ( state == State.ProcessConditionEnd              )  OnProcessConditionEnd() ;
		else if ( state == State.ProcessSummonArcher              )  OnProcessSummonArcher() ;
		else if ( state == State.ProcessSummonEndArcher           )  OnProcessSummonEndArcher() ;
		else if ( state == State.ProcessExplanationSummonMana     )  OnProcessExplanationSummonMana() ;
		else if ( state == State.ProcessEndSpeech02               )  OnProcessEndSpeech02() ;
		else if ( state == State.ProcessWaitManaEnd               )  OnProcessWaitManaEnd() ;
		else if ( state == State.ProcessEndSpeech03               )  OnProcessEndSpeech03() ;
		else if ( state == State.ProcessMoveEndArcher             )  OnProcessMoveEndArcher() ;
		else if ( state == State.ProcessEndSpeech04               )  OnProcessEndSpeech04() ;
	}
	
	//---------------------------------------------------------------------------------------------//

	// Chapter Notice 발사.
	private void OnProcessStartDelay()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheHandCardWnd == null )
		{
			return ;
		}

		// Hides a turn notice that is already up before the intro begins.
		if ( gameWnd.TheTurnNoticeWnd.IsShow() == true )
		{
			gameWnd.TheTurnNoticeWnd.Hide() ;
		}

        // Nothing advances until the hand card window is showing; this handler is retried each
        // frame until then.
        if (gameWnd.TheHandCardWnd.IsShow() == false)
            return;

        // BlockAllClick runs once, on the frame the hand card window is found showing; the turn
        // complete button is only enabled in the final step.
        BlockAllClick();

		// Timer.
		lapse = Time.time ;

		state = State.ProcessGoalNotice ;
	}

	// Goal Notice 띄우기.
	private void OnProcessGoalNotice()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheTurnNoticeWnd == null )
		{
			return ;
		}

		// Example: lapse stamped at Time.time 10.0 means the goal box appears on the first frame
		// at or after 11.5.
		if ( Time.time - lapse < StartDelay )
		{
			return ;
		}

		GameObject goalMessageBox = gameWnd.TheGameTrainingTutorialWnd.CreateByType( GameTrainingTutorialWnd.PrefabType.GoalMessageBox ) ;
		if ( goalMessageBox == null )
		{
			return ;
		}
		goalMessageBox.transform.localPosition = Vector3.zero ;

		// Chapter
		this.SetLabel( GameObjectNameChapter , goalMessageBox.transform , TextType.TrainingWnd_ShowGoalMessage ) ;

		// Goal
		this.SetLabel( GameObjectNameGoal , goalMessageBox.transform , TextType.Training01Turn01_OnProcessGoalNotice ) ;


		// Destory.
		TweenPosition tween = goalMessageBox.GetComponent<TweenPosition>() ;
		if ( tween == null )
		{
			return ;
		}
		// The box is destroyed once its TweenPosition duration elapses, but the state advances
		// right away without waiting for that.
		GameObject.Destroy( goalMessageBox , tween.duration ) ;

		state = State.ProcessStartTurnNotice ;
	}

	// Start Your Turn.
	private void OnProcessStartTurnNotice()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheTurnNoticeWnd == null )
		{
			return ;
		}

		// Check exist UI.
		if ( IsExistUI() == true )
		{
			return ;
		}

		// StartYourTurn
		gameWnd.TheTurnNoticeWnd.AddTurnNotice( 1 ) ;

		state = State.ProcessEndTurnNotice ;
	}

	// End Your Turn.
	private void OnProcessEndTurnNotice()
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheTurnNoticeWnd == null || speechWnd == null )
		{
			return ;
		}

		// Wait end notice.
		if ( gameWnd.TheTurnNoticeWnd.IsShow() == true )
		{
			return ;
		}

		// Runs on the first frame after the turn notice window has hidden.
		speechWnd.ShowSpeech( GameTrainingTutorialLabelUpdater.Step.Stage01_01 ) ;
		
		state = State.ProcessEndSpeech01 ;
	}

	private void OnProcessEndSpeech01()
	{
		// Validate.
		if ( speechWnd == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null || gameWnd.TheGameTrainingTutorialWnd == null )
		{
			return ;
		}

		// Wait speech end.
		if ( speechWnd.IsShow() == true )
		{
			return ;
		}
		
		// This mask is removed ManaExplanationDelay seconds (3) after creation, whichever state
		// the script is in by then.
		GameObject mask = gameWnd.TheGameTrainingTutorialWnd.CreateMask( new Vector2( 220.0f , 200.0f ) , new Vector4( 0.0f , 0.0f , 400.0f , 400.0f ) ) ;
		if ( mask == null )
		{
			return ;
		}

		GameObject.Destroy( mask , ManaExplanationDelay ) ;

		GameObject condition = this.CreateNotice( TextType.Training01Turn01_OnProcessConditionNotice , new Vector2( 230.0f , 250.0f ) , true ) ;
		if ( condition == null )
		{
			return ;
		}
		
		// Widens the condition notice to 500 before the next state waits for UI to clear.
		this.SetScale( condition ) ;

		state = State.ProcessConditionEnd ;
	}

	/// <summary>
	/// Forces a width of 500 onto the object's UISprite and onto the first UILabel found on it or
	/// its children; each is skipped on its own if absent, and height is left as is.
	/// </summary>
	private void SetScale( GameObject theGameObject )
	{
		if ( theGameObject == null )
		{
			return ;
		}

		UISprite sprite = theGameObject.GetComponent<UISprite>() ;
		if ( sprite != null )
		{
			sprite.width = 500 ;
		}

		UILabel label = theGameObject.GetComponentInChildren<UILabel>() ;
		if ( label != null )
		{
			label.width = 500 ;
		}
	}

	// Wait recognize condition notice end.
	private void OnProcessConditionEnd()
	{
		// Check exist UI.
		if ( IsExistUI() == true )
		{
			return ;
		}

		// The second speech starts on the first frame IsExistUI reports false.
		speechWnd.ShowSpeech( GameTrainingTutorialLabelUpdater.Step.Stage01_02 ) ;

		state = State.ProcessSummonArcher ;
	}

	private void OnProcessSummonArcher()
	{
		// Wait speech end.
		if ( speechWnd.IsShow() == true )
		{
			return ;
		}

		// Starts the scripted summon with 12 and Archer; the next state drives that control
		// through controls.
		FireControlSummon( 12 , Identifier.Type.Archer ) ;

		state = State.ProcessSummonEndArcher ;
	}

	private void OnProcessSummonEndArcher()
	{
		// Waits until controls holds a Summon entry.
		if ( controls.ContainsKey( TrainingControl.Type.Summon ) == false )
		{
			return ;
		}

		// The control is advanced here once per frame; a true return keeps waiting, and the first
		// false return stamps lapse and moves on.
		if ( controls[TrainingControl.Type.Summon].Update() == true )
		{
			return ;
		}

		lapse = Time.time ;

		state = State.ProcessExplanationSummonMana ;
	}

	private void OnProcessExplanationSummonMana()
	{
		// Validate.
		if ( gameWnd == null || speechWnd == null )
		{
			return ;
		}

		// Uses StartDelay, so the explanation appears 1.5 seconds after the summon control returns
		// false.
		if ( Time.time - lapse < StartDelay )
		{
			return ;
		}

		// Create card.
		this.CreateCard( Identifier.Type.Archer , new Vector2( 400.0f , 100.0f ) , true ) ;

		// Show notice.
		GameObject notice = gameWnd.TheGameTrainingTutorialWnd.CreateByType( GameTrainingTutorialWnd.PrefabType.LabelItem ) ;
		if ( notice == null )
		{
			return ;
		}
		// The Vector2 converts to a Vector3 with z set to 0.
		notice.transform.localPosition = new Vector2( 0.0f , 100.0f ) ;

		UILabel label = notice.GetComponent<UILabel>() ;
		if ( label == null )
		{
			return ;
		}
		label.text = MonoSingleton<TextManager>.Instance.GetValue( TextType.Training01Turn01_OnProcessExplanationSummonMana02 ) ; 

		// Create Arrow. 
		this.CreateArrow02( new Vector2( 183.0f , 225.0f ) , new Vector3( 0.0f , 0.0f , 28.0f ) , 420 ) ;

		// Speech.
		speechWnd.ShowSpeech( GameTrainingTutorialLabelUpdater.Step.Stage01_03 ) ;

		state = State.ProcessEndSpeech02 ;
	}

	/// <summary>
	/// Places an Arrow02 prefab at the given local position and Euler rotation, sets its sprite
	/// width, then removes its TweenScale so that tween no longer scales it; without a UISprite it
	/// returns before width or tween are touched.
	/// </summary>
	private void CreateArrow02( Vector2 thePosition , Vector3 theEularAngle , int width )
	{
		GameObject arrow = gameWnd.TheGameTrainingTutorialWnd.CreateByType( GameTrainingTutorialWnd.PrefabType.Arrow02 ) ;
		if ( arrow == null )
		{
			return ;
		}

		// Set position & rotation & scale.
		arrow.transform.localPosition = thePosition ;
		arrow.transform.localEulerAngles = theEularAngle ;

		var sprite = arrow.GetComponent<UISprite>() ;
		if ( sprite == null )
		{
			return ;
		}

		// Effect.
		sprite.width = width ;
		GameObject.Destroy( arrow.GetComponent<TweenScale>() ) ;
	}

	private void OnProcessEndSpeech02()
	{
		// Validate.
		if ( gameWnd == null || speechWnd == null )
		{
			return ; 
		}

		if ( speechWnd.IsShow() == true )
		{
			return ;
		}

		// Mask destroy.
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren() ;
		// Both tutorial panels are cleared before this step builds its own notice and mask.
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren() ;

		// Create notice.
		this.CreateNotice( TextType.Training01Turn01_OnProcessExplanationSummonMana01 , new Vector2( -30.0f , -230.0f ) , false ) ;

		// No destroy delay is set on this mask; the next state clears both panels after
		// ManaExplanationDelay.
		gameWnd.TheGameTrainingTutorialWnd.CreateMask( new Vector2( -190.0f , -320.0f ) , new Vector4( 0.0f , 0.0f , 150.0f , 150.0f ) ) ;

		// Timer.
		lapse = Time.time ;

		state = State.ProcessWaitManaEnd ;
	}

	private void OnProcessWaitManaEnd()
	{
		// Validate.
		if ( gameWnd == null || speechWnd == null )
		{
			return ;
		}

		// Example: lapse 20.0 means the panels are cleared on the first frame at or after 23.0.
		if ( Time.time - lapse < ManaExplanationDelay )
		{
			return ;
		}

		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren() ;
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren() ;

		// Same card and position as the earlier CreateCard call, but with the flag false.
		this.CreateCard( Identifier.Type.Archer , new Vector2( 400.0f , 100.0f ) , false ) ;

		// Speech.
		speechWnd.ShowSpeech( GameTrainingTutorialLabelUpdater.Step.Stage01_04 ) ;

		state = State.ProcessEndSpeech03 ;
	}

	private void OnProcessEndSpeech03()
	{
		// Validate.
		if ( speechWnd == null )
		{
			return ;
		}

		if ( speechWnd.IsShow() == true )
		{
			return ;
		}

		// Control.
		this.FireControlMove( 12 , 14 , true ) ;

		state = State.ProcessMoveEndArcher ;
	}

	private void OnProcessMoveEndArcher()
	{
		// Validate.
		if ( speechWnd == null )
		{
			return ;
		}

		if ( controls.ContainsKey( TrainingControl.Type.Move ) == false )
		{
			return ;
		}

		// As with the summon, a true return keeps waiting, and the first false return shows the
		// fifth speech.
		if ( controls[TrainingControl.Type.Move].Update() == true )
		{
			return ;
		}

		speechWnd.ShowSpeech( GameTrainingTutorialLabelUpdater.Step.Stage01_05 ) ;

		state = State.ProcessEndSpeech04 ;
	}

	private void OnProcessEndSpeech04()
	{
		// Validate.
		if ( speechWnd == null || turnCompleteWnd == null || gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null )
		{
			return ;
		}

		if ( speechWnd.IsShow() == true )
		{
			return ;
		}

		// The final step builds a mask at (520, -10), shows the turn-end notice, adds the
		// indicator and turns on the turn complete effect and button.
		gameWnd.TheGameTrainingTutorialWnd.CreateMask( new Vector2( 520.0f , -10.0f ) , new Vector4( 0.0f , 0.0f , 350.0f , 350.0f ) ) ;

		this.CreateNotice( TextType.Training01Turn02_OnProcessNoticeTurnEnd , new Vector2( 210.0f , -10.0f ) , false ) ;

		this.AddIndicator( new Vector3( 520.0f , 60.0f , 0.0f ) ) ;

		turnCompleteWnd.OnEffect( true ) ;
		turnCompleteWnd.SetEnableButton( true ) ;

		// End has no handler in OnUpdate, so nothing further runs here until OnReset.
		state = State.End ;
	}

	/// <summary>
	/// Places an Indicator prefab in white at the given local position and removes its TweenScale;
	/// world position is zeroed first, so without a UISprite it returns leaving the prefab at the
	/// world origin, uncoloured.
	/// </summary>
	private void AddIndicator( Vector3 position )
	{
		// Validate.
		if ( gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null )
		{
			return ;
		}

		GameObject indicator = gameWnd.TheGameTrainingTutorialWnd.CreateByType( GameTrainingTutorialWnd.PrefabType.Indicator ) ;
		if ( indicator == null )
		{
			return ;
		}
		indicator.transform.position = Vector3.zero ;

		UISprite sprite = indicator.GetComponent<UISprite>() ;
		if ( sprite == null )
		{
			return ;
		}
		sprite.color = Color.white ;
		indicator.transform.localPosition = position ;

		GameObject.Destroy( indicator.GetComponent<TweenScale>() ) ;
	}
}
