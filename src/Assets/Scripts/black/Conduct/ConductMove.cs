/*
 * Moves a unit to the map index passed as argument 0 of Do. It first skips the request when a Move
 * action toward that same index is already running. Otherwise it waits until the unit has no
 * action, sends a ClientMove packet with the unit id and destination, and follows the Move action
 * until it starts and then ends. Each of the two waits after sending gives up after Length
 * seconds, and Reason stops the conduct once the state is Complete.
 */
using UnityEngine;

public class ConductMove : Conduct
{
	private enum SubState
	{
		ActionCheck,
		ProcessPreAction,
		ActionSend,
		ProcessStartAction,
		ProcessEndAction,
		Complete,
	}
    #region Local Variables
    private const float Length = 10.0f;
	
	private SubState subState;
	
	private ActionManager actionManager;

	private SendActionManager sendActionManager;
	
	private AimerUnit aimerUnit;

	private float lapse;

	/// <summary>
	/// -1 means no destination; OnActionSend then completes without sending.
	/// </summary>
	private int arriveMapIndex = -1;
    #endregion
    #region vitrual Functions
    protected override void SetType()
	{
		type = Conduct.Type.Move;
	}
	protected override void OnInit()
	{
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager> ("SendActionManager");
		if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		actionManager = GetComponent<ActionManager> ();
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		aimerUnit = GetComponent<AimerUnit> ();
		if (aimerUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}
	protected override void SetArguments ()
	{
		arriveMapIndex = (int)GetArgument (0);
	}
	protected override void Entering ()
	{
		subState = SubState.ActionCheck;
	}
	protected override void OnUpdate ()
	{
		if (state != State.Active)
			return;
		
		Reason ();
		
		Act ();
	}
    protected override void Reason()
    {
		if (subState != SubState.Complete)
			return;
		
		Stop ();
	}
	protected override void Act ()
	{
		switch (subState) {
			case SubState.ActionCheck:
		        OnActionCheck ();
		        break;
			case SubState.ProcessPreAction:
				OnProcessPreAction ();
		        break;
			case SubState.ActionSend:
				OnActionSend ();
		        break;
			case SubState.ProcessStartAction:
				OnProcessStartAction ();
		break;
			case SubState.ProcessEndAction:
				OnProcessEndAction ();
		        break;
		}
	}
    #endregion
    #region Local Functions
    private void OnActionCheck()
    {
		if (actionManager == null || aimerUnit == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}
		
		// Avoids resending an identical move: e.g. with arriveMapIndex 12 and a running MoveAction
		// whose ArriveMapIndex is 12 the conduct completes at once, while 13 would go on to wait
		// and send.
		if (IsEqualActionArriveMapIndex ()) {
			subState = SubState.Complete;
			return;
		}
		
		subState = SubState.ProcessPreAction;
	}
	/// <summary>
	/// True only when a Move action is running, the ActionManager returns it as a MoveAction, and
	/// its destination equals arriveMapIndex; any failed step gives false.
	/// </summary>
	private bool IsEqualActionArriveMapIndex()
	{
		if (actionManager.IsAction (ActionType.Move) == false)
			return (false);
		
		MoveAction action = actionManager.FindChild (ActionType.Move) as MoveAction;
		if (action == null)
			return (false);
		
		if (action.ArriveMapIndex != arriveMapIndex)
			return (false);
		
		return (true);
	}
	private void OnProcessPreAction()
    {
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}
		
		// Any running action, including a move elsewhere, holds the send back until it ends.
		if (actionManager.IsAction ())
			return;
		
		subState = SubState.ActionSend;
	}
	private void OnActionSend()
	{
		if (arriveMapIndex == -1) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}
		Send ();
		
		lapse = Time.time;
		
		subState = SubState.ProcessStartAction;
	}
	protected override void Send ()
	{
		if (sendActionManager == null || identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		sendActionManager.AddArgument (identifier.Id);
		sendActionManager.AddArgument (arriveMapIndex);
		sendActionManager.Do (ClientPacketID.ClientMove);
	}
	private void OnProcessStartAction()
	{
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		// Timed from the send; if no Move action has appeared after more than Length seconds, an
		// error is logged and the state is set to Complete.
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		if (actionManager.IsAction (ActionType.Move) == false)
			return;
		
		// Restarted so the end wait has its own Length seconds.
		lapse = Time.time;
		
		subState = SubState.ProcessEndAction;
	}
	private void OnProcessEndAction()
	{
		if (actionManager == null){
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		// Complete once no Move action remains.
		if (actionManager.IsAction (ActionType.Move) == true)
			return;
		
		subState = SubState.Complete;
	}
    #endregion
}
