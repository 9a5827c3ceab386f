/*
 * Provides a base for tutorial steps that guide the player through one game action, plus an attack
 * step built on it. Init looks up the shared scene objects, logs an error and stops at the first
 * one it cannot find, and calls OnInit only when all are found. Callers queue values with
 * AddArgument before Fire, which lets the subclass read them, clears them, and marks the step
 * Active. Update then calls OnUpdate on each call until the subclass sets the state to Inactive.
 * The attack subclass advances through substates that point at the unit, mark the target tile,
 * relay the explosion click and wait for the attack to finish.
 */
using UnityEngine;
using System.Collections;

public abstract class TrainingControl
{
	/// <summary>
	/// Starts at None, so Update returns false until Fire has run. Subclasses set Inactive to end
	/// the step.
	/// </summary>
	protected State state						= State.None;
	/// <summary>
	/// Filled by a subclass from its arguments or by CheckSelectCancel. BlockExceptMapIndex and
	/// IsSelected read it.
	/// </summary>
	protected Identifier identifier				= null;
	protected GameWnd gameWnd					= null;
	protected TurnCompleteWnd turnCompleteWnd	= null;
	protected UnitManager unitManager			= null;
	protected Selector selector					= null;
	protected MapManager mapManager				= null;
	protected Camera uiCamera					= null;
	/// <summary>
	/// Emptied straight after SetArguments, so arguments must be queued again before every Fire, in
	/// the order given by the Argument enum.
	/// </summary>
	protected ArrayList arguments				= new ArrayList();
	
	/// <summary>
	/// If a lookup fails, the fields found before it stay set and the later ones stay null. The
	/// guard checks in the helper methods rely on those nulls.
	/// </summary>
	public void Init()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		
		if ( topWnd == null ) 				{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_TRAINING_CONTROL_INIT_USE_OBJECT_FILE_NULL); return; }
		
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if ( gameWnd == null ) 				{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_GAME_WND_NULL); return; }
		
		turnCompleteWnd = gameWnd.TheDisableFrameWnd.FindChild(WndType.TurnComplete) as TurnCompleteWnd;
		if ( turnCompleteWnd == null ) 		{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_TURN_COMPLETE_WND_NULL); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if ( unitManager == null )			{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_UNIT_MANAGER_NULL); return; }
		
		selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
		if ( selector == null ) 			{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_SELECTOR_NULL); return; }
		
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if ( mapManager == null ) 			{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_MAP_MANAGER_NULL); return; }
		
		// Layer 5 is Unity's built-in UI layer, and BlockExceptMapIndex tests the same layer.
		uiCamera = NGUITools.FindCameraForLayer(5);
		if ( uiCamera == null ) 			{ MonoSingleton<CLog>.Instance.ErrorLog(CLog.TYPE.THE_UI_CAMERA_NULL); return; }
		
		OnInit();
	}
	
	public void Fire()
	{
		// SetArguments must run before the Clear below, because it reads the queued arguments.
		// State becomes Active even if OnFire returns early.
		SetArguments();
		arguments.Clear();
		
		OnFire();
		state = State.Active;	
	}
		
	public bool Update()
	{
		// The return value tells the caller whether this step is still running.
		if ( state != State.Active ) return false;
		
		OnUpdate();	
		
		return true;
	}
	
	public void AddArgument(object argument)
	{
		arguments.Add(argument);	
	}

	protected abstract void OnInit();
	protected abstract void SetArguments();
	protected abstract void OnFire();
	protected abstract void OnUpdate();
	
	protected object GetArgument(int array)
	{
		if ( array < 0 ) return null;
		// An out-of-range index returns null instead of throwing.
		if ( array >= arguments.Count ) return null;
		
		return arguments[array]; 
	}
	
	protected void BlockAllClick()
	{
		if ( gameWnd == null || turnCompleteWnd == null || gameWnd.TheHandCardWnd == null ) return;
		
		turnCompleteWnd.SetEnableButton(false);
		// Disables the turn-complete button and, through SetEnableCard with Type.None and false,
		// the hand cards.
		gameWnd.TheHandCardWnd.SetEnableCard(Identifier.Type.None, false);	
	}
	
	protected void DestroyAllUI()
	{
		if ( ( gameWnd == null ) || ( gameWnd.TheGameTrainingTutorialWnd == null ) ) return;
		
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();	
	}
	
	protected Vector3 ComputeUIPosition(Vector3 targetPosition)
	{
		if ( uiCamera == null ) return Vector3.zero;
		
		// Projects the world point to screen pixels through the main camera and then back into the
		// UI camera's world space. Because the result is stored in a Vector2, the screen depth is
		// dropped, and the returned z is forced to 0.
		Vector2 screenPoint = Camera.main.WorldToScreenPoint(targetPosition);
		screenPoint = uiCamera.ScreenToWorldPoint(screenPoint);
		
		return new Vector3(screenPoint.x, screenPoint.y, 0.0f);
	}
	
	/// <summary>
	/// Returns true, meaning cancel, when a manager is missing, when the current unit cannot be
	/// found, when its aimer is missing, or when its aimer is inactive. A unit of the wrong type
	/// also stops the aimer. Only a false result stores the unit in the identifier field.
	/// </summary>
	protected bool CheckSelectCancel(Identifier.Type type)
	{
		if ( selector == null || unitManager == null ) return true;
		
		int currentUnit = selector.GetCurrentUnit();
		
		Identifier identifier = unitManager.Id.Find(currentUnit);
		if ( identifier == null ) return true;
		
		if ( identifier.TheType != type ) { selector.StopAimer(); return true; }
		
		Aimer aimer = identifier.GetComponent<Aimer>();
		if ( aimer == null ) return true;
		
		if( aimer.IsActive() == false ) return true;
		
		this.identifier = identifier;
		return false;
	}
		
	protected GameObject AddNotice(TextType type, Vector3 localPosition)
	{
		if ( ( gameWnd == null ) || ( gameWnd.TheGameTrainingTutorialWnd == null ) ) return null;
		
		GameObject theObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Notice);
		if ( theObject == null ) return null;
			
		// If the label is missing, the method returns null even though the notice object has
		// already been created.
		UILabel theLabel = theObject.GetComponentInChildren<UILabel>();
		if ( theLabel == null ) return null;
		
		theLabel.text = MonoSingleton<TextManager>.Instance.GetValue(type);
		theObject.transform.localPosition = localPosition;
		
		// Removing the TweenScale component keeps that scale animation from running on this
		// notice.
		Object.Destroy(theObject.GetComponent<TweenScale>());
	
		return theObject;
	}
	
	/// <summary>
	/// Returns true only when touch 0 has just gone down on a world object with an Identifier. That
	/// object's MapIndex must differ from both theMapIndex and the stored unit's own tile, and it
	/// must not be under a UI-layer hit. Both rays use the same layer mask. Toggling the AimerUnit
	/// off and on triggers its disable and enable callbacks, if it has any.
	/// </summary>
	protected bool BlockExceptMapIndex(int theMapIndex)
	{
		if ( ( selector == null ) || ( this.identifier == null ) || ( mapManager == null ) ) return false;
		if ( MonoSingleton<InputManager>.Instance.DownByArray(0) == false ) return false;
		
		GameObject selectedUIObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, 1057 );
		
		if ( selectedUIObject && selectedUIObject.layer == 5 ) return false; 
		
		GameObject selectedWorldObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, 1057 );
		if ( selectedWorldObject == null ) return false;
		
		Identifier identifier = selectedWorldObject.GetComponent<Identifier>();
		if ( identifier == null ) return false;
		if ( theMapIndex == identifier.MapIndex ) return false;
		
		if ( this.identifier.MapIndex == identifier.MapIndex ) return false;
		
		AimerUnit aimerUnit = this.identifier.GetComponent<AimerUnit>();
		if ( aimerUnit == null ) return false;
		
		aimerUnit.enabled = false;
		aimerUnit.enabled = true;
		
		return true;
	}
	
	protected bool IsSelected(int id)
	{
		// Reads the Aimer on the stored identifier field; the id parameter does not enter the
		// result.
		Aimer aimer = identifier.GetComponent<Aimer>();
		if ( aimer == null ) return false;
		
		return aimer.IsActive();
	}
			
	protected GameObject ShowIndicator(Vector3 position, bool twoTouch = false)
	{
		if ( ( gameWnd == null ) || ( gameWnd.TheGameTrainingTutorialWnd == null ) ) return null;
		
		GameObject theObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Indicator);
		if ( theObject == null ) return null;
		
		// The position is set in world space, unlike AddNotice, which sets a local position.
		theObject.transform.position = position;	
					
		UISprite theSprite = theObject.GetComponent<UISprite>();
		if ( theSprite == null ) return null;
		
		// 투터치 지시기라면
		if ( twoTouch )	theSprite.color = Color.yellow;
		// 원터치 지시기라면.
		else theSprite.color = Color.white;
		
		return theObject;
	}
		
	protected enum State
	{
		None,
		Active,
		Inactive
	}
	
	public enum Type
	{
		Summon,
		Move,
		Attack,
		Skill,
		Magic
	}	

	// AddArgument 순서
	protected enum Argument
	{
		Index,
		Type,
		Explanation
	}
}

/// <summary>
/// Drives the attack tutorial. It expects argument 0 to be the boxed int index of the target tile
/// and argument 1 to be the attacking unit's Identifier.
/// </summary>
public class TrainingControlAttack : TrainingControl
{
	private int mapIndex;
	private SubState subState;
	
	public TrainingControlAttack()
	{}
	
	protected override void OnInit()
	{}
	
	protected override void SetArguments()
	{
		// The -1 is immediately replaced by the value of argument 0.
		mapIndex = -1;
		
		mapIndex = (int)GetArgument(0);
		identifier = (Identifier)GetArgument(1);
	}
	
	protected override void OnFire()
	{
		if ( identifier == null || selector == null ) return;
		
		BlockAllClick();
		DestroyAllUI();
		
		selector.Do();
		selector.DoAimer();
		
		// If the unit is already selected, the step skips pointing at it and goes straight to
		// selection handling.
		if ( IsSelected(identifier.Id) ) subState = SubState.ProcessSelectUnit;
		else subState = SubState.ActionPointUnit;
	}
	
	protected override void OnUpdate()
	{
		if ( subState == SubState.ActionPointUnit ) { OnActionPointUnit(); return; }
		if ( subState == SubState.ProcessSelectUnit ) { OnProcessSelectUnit(); return; }
		if ( subState == SubState.ProcessAttackPrepare ) { OnProcessAttackPrepare(); return; }
		if ( subState == SubState.ProcessAttackStart ) { OnProcessAttackStart(); return; }
		if ( subState == SubState.ProcessAttackEnd ) { OnProcessAttackEnd(); return; }
	}
	
	private void OnActionPointUnit()
	{
		if ( identifier == null ) return;

		DestroyAllUI();
		// Places the indicator 0.2 units above the unit's position in UI space.
		ShowIndicator(ComputeUIPosition(identifier.transform.position) + ( Vector3.up * 0.2f ), false);
		
		subState = SubState.ProcessSelectUnit;
	}
	
	private void OnProcessSelectUnit()
	{
		if ( identifier == null || mapManager == null || selector == null || gameWnd == null ) return;
		
		// Until the unit is selected, this restarts the selector, stops the aimer and returns, so
		// the check repeats on every Update.
		if ( ! IsSelected(identifier.Id) ) { selector.Do(); selector.StopAimer(); return; }
		
		selector.Stop();
		gameWnd.TheSkillWnd.Hide();
			
		DestroyAllUI();
		BlockExceptMapIndex(mapIndex);

		Identifier mapTarget = mapManager.FindIdentifier(mapIndex);
		if ( mapTarget == null ) return;
		
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
		// Clears the old masks, then places a mask built from a 700 by 600 rectangle over the
		// target tile.
		GameObject maskObject = gameWnd.TheGameTrainingTutorialWnd.CreateMask(Vector2.zero, new Vector4(0,0,700,600));
		if ( maskObject == null ) return;
		
		maskObject.transform.position = ComputeUIPosition(mapTarget.transform.position);
		GameObject indicatorObject = ShowIndicator(ComputeUIPosition(mapTarget.transform.position) + ( Vector3.up * 0.2f ), false);
		if ( indicatorObject == null ) return;
	
		// The notice sits 250 units to the left of the indicator. A tile marked with neither
		// attack mark leaves the substate unchanged, so the whole step runs again on the next
		// Update.
		if ( mapManager.TheMapMarker.GetMarkType(mapIndex) == Identifier.Type.MarkAttackHalf ) 				{ AddNotice(TextType.TrainingControlAttack_OnProcessSelectUnit01, indicatorObject.transform.localPosition + Vector3.left * 250); }
		else if( mapManager.TheMapMarker.GetMarkType(mapIndex) == Identifier.Type.MarkAttack )				{ AddNotice(TextType.TrainingControlAttack_OnProcessSelectUnit02, indicatorObject.transform.localPosition + Vector3.left * 250); }
		else return;
				
		subState = SubState.ProcessAttackPrepare;
	}
	
	private void OnProcessAttackPrepare()
	{
		if ( identifier == null || mapManager == null || gameWnd == null ) return;
		
		BlockExceptMapIndex(mapIndex);
		
		Identifier.Type type = mapManager.TheMapMarker.GetMarkType(mapIndex);
		
		// Waits until the target tile shows the explosion mark, which is the cue for the second
		// touch.
		if ( type != Identifier.Type.MarkAttackExplosion ) return;
		
		DestroyAllUI();
		gameWnd.TheSelectedIndicatorWnd.UnselectTile();
		
		Identifier mapTarget = mapManager.FindIdentifier(mapIndex);
		if ( mapTarget == null ) return;

		// Passing true makes the indicator yellow, which marks this as the second-touch prompt.
		GameObject indicatorObject = ShowIndicator(ComputeUIPosition(mapTarget.transform.position) + ( Vector3.up * 0.2f ), true);
		if ( indicatorObject == null ) return;
		
		AddNotice(TextType.TrainingControlAttack_OnProcessAttackPrepare, indicatorObject.transform.localPosition + Vector3.left * 250);	
		subState = SubState.ProcessAttackStart;
	}
	
	private void OnProcessAttackStart()
	{
		if ( identifier == null || selector == null || mapManager == null || gameWnd == null ) return;
		
		Identifier.Type type = mapManager.TheMapMarker.GetMarkType(mapIndex);
	
		// If the tile falls back to a plain or half attack mark, the flow returns to the selection
		// step to rebuild the mask and notice.
		if ( type == Identifier.Type.MarkAttack || type == Identifier.Type.MarkAttackHalf )
		{
			DestroyAllUI();
			subState = SubState.ProcessSelectUnit;
			return;
		}
		
		// A tap on a different tile is passed to RangeAttackExplosion as a click on the target
		// tile, using mapIndex rather than the tile that was tapped.
		if ( BlockExceptMapIndex(mapIndex) )
		{
			Range range = identifier.GetComponent<RangeAttackExplosion>();
			if ( range == null ) return;
			
			range.Click(type, mapIndex);
		}
		
		// The flow moves on only once the selector reports an attack in progress, and it clears
		// the guide UI and mask at that point.
		if ( selector.IsAimerAttackConducting() == false ) return;
			
		DestroyAllUI();
		gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
		subState = SubState.ProcessAttackEnd;
	}
	
	private void OnProcessAttackEnd()
	{
		if ( selector == null ) return;
		
		// Waits for the attack to finish, then stops the selector and aimer. Setting Inactive
		// makes Update return false from then on.
		if ( selector.IsAimerAttackConducting() ) return;
		
		selector.Stop();
		selector.StopAimer();
		
		state = State.Inactive;
	}
	
	private enum SubState
	{
		ActionPointUnit,
		ProcessSelectUnit,
		ProcessAttackPrepare,
		ProcessAttackStart,
		ProcessAttackEnd,
		End
	}
}
