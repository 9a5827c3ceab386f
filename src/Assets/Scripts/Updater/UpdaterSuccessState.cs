using UnityEngine;

/// <summary>
/// @brief		Updater Success State.
/// </summary>
public class UpdaterSuccessState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
	#region constant
	/// <summary>
	/// wait second.
	/// </summary>
	private const float Length = 1.0f;
	
	/// <summary>
	/// slider length interval [sec]
	/// </summary>
	private const float LengthSlider = 0.01f;
	#endregion
	
	/// <summary>
	/// Sub state. 
	///	this substate distinguishes Action, Keep, Complete phase of act function. 
	/// </summary>
	private enum SubState
	{
		/// <summary>
		/// Action Update Start.
		/// </summary>
		ActionStart = 0,
		
		/// <summary>
		/// go on wait.
		/// </summary>
		ProcessWait = 1,
		
		/// <summary>
		/// Complete.
		/// </summary>
		Complete = 100,
	}

	/// <summary>
	/// sub state.
	/// </summary>
	SubState subState = SubState.ProcessWait;
	
	/// <summary>
	/// count time.
	/// </summary>
	float lapse = 0.0f;
	/// <summary>
	/// 슬라이더 시간.
	/// </summary>
	float lapseSlider = 0.0f;
	
	/// <summary>
	/// prepare mode.
	/// </summary>
	bool	prepare = false;


	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterSuccessState() : base()
	{
	}

	#region state overrides

	/// <summary>
	/// Entering this state from another state.
	/// Initialize up to it.
	/// </summary>	
	public override void Entering()
	{
		// The field starts as ProcessWait, but entry always resets to ActionStart, so the timers
		// are set before waiting.
		subState = SubState.ActionStart;
	}

	/// <summary>
	/// Set arguments.
	/// </summary>
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		// Argument 0 must be a boxed bool, otherwise unboxing throws.
		prepare = (bool)theValues[0];
	}

	/// <summary>
	/// Returns condition which determines whether event test failed or not.
	/// </summary>
	protected override void Reason()
	{
		if (SubState.Complete == subState)
		{
			owner.Clear();
		}
		else
		{
			ErrorLogReasonSubState((int)subState);
		}
	}

	/// <summary>
	/// Do all action per frame. For executing action.
	/// </summary>
	protected override void Act()
	{
		switch (subState)
		{
		case SubState.ActionStart:
			OnActionStart();
			break;
			
		case SubState.ProcessWait:
			OnProcessWait();
			break;
			
		default:
			ErrorLogActSubState((int)subState);
			break;
		}
	}
	#endregion

	#region sub state abstract act
	
	/// <summary>
	/// Act about each state. ActionStart state.
	/// </summary>
	private void OnActionStart()
	{
		owner.TheUpdaterSlider.ClearSliderValue();
		// Max 100 with steps of 1, so 100 steps fill the band. In prepare mode, 50 steps give
		// 50/100 * 0.9 + 0.1 = 0.55.
		owner.TheUpdaterSlider.AddMaxSliderValue(100);
		
		//< Start Timer.
		lapse = Time.time;
		lapseSlider = Time.time;
		subState = SubState.ProcessWait;
	}
	
	/// <summary>
	/// Act about each state.
	/// </summary>
	private void OnProcessWait()
	{
		//< wait about 1 second.
		if (Time.time - lapse < Length)
		{
			//씹히지 않게 시간체크구조
			if (Time.time - lapseSlider < LengthSlider)
			{
				lapseSlider = Time.time;

				//< set slider.
				owner.TheUpdaterSlider.SetSlider(1, UpdaterStateID.Success, prepare);
			}
			return;
		}
		
		//< fill the slider.
		{
			// Forces 1.0 however many steps ran during the wait.
			owner.TheUpdaterSlider.CompeleteSlider();
		}
		
		//< Complete.
		owner.Complete();
		// Complete is the only exit. Reason then calls owner.Clear() instead of changing state.
		subState = SubState.Complete;
	}
	#endregion
}
