/*
 * Uses a skill on the unit at the map index passed as argument 0 of Do. After Entering, it waits
 * until both this unit and, when one was found, the target unit have no running action. It then
 * sends a ClientSkill packet with this unit's id and the target index, and follows this unit's
 * Skill action until it starts and ends. Each wait after sending gives up after Length seconds,
 * and Reason stops the conduct once the state is Complete.
 */
using UnityEngine;

public class ConductSkill : Conduct
{
	private enum SubState
	{
		ProcessAction,
		ActionSend,
		ProcessStartAction,
		ProcessEndAction,
		Complete,
	}
    #region Local Variables
	private const float Length = 10.0f;

	/// <summary>
	/// Entering sets the sub-state to ProcessAction before any Act runs.
	/// </summary>
	private SubState subState = SubState.ActionSend;

	private ActionManager actionManager;

	private SendActionManager sendActionManager;

	private UnitManager unitManager;

	private ActionManager actionManagerTarget;

	private float lapse;

	/// <summary>
	/// -1 means no target; OnActionSend then completes without sending.
	/// </summary>
	private int mapIndexTarget = -1;
	#endregion
	#region Virtual Functions
	protected override void SetType()
	{
		type = Conduct.Type.Skill;
	}
	protected override void OnInit()
	{
		actionManager = GetComponent<ActionManager> ();
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager> ("SendActionManager");
		if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager> ("UnitManager");
		if (unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}
	protected override void SetArguments ()
	{
		mapIndexTarget = -1;
		mapIndexTarget = (int)GetArgument (0);

		// The target's ActionManager is only fetched when a unit stands at that map index; it is
		// used to wait for the target to be idle.
		Identifier identifier = unitManager.MapIndex.Find (mapIndexTarget);
		if (identifier == null)
			return;

		actionManagerTarget = identifier.GetComponent<ActionManager> ();
	}
	protected override void Entering ()
	{
		subState = SubState.ProcessAction;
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

        Stop();
    }
	protected override void Act ()
	{
		switch (subState) {
			case SubState.ProcessAction:
				OnProcessAction ();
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
    private void OnProcessAction()
	{
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}
		
		if (actionManager.IsAction ())
			return;
		
		// When no target ActionManager is known, only this unit has to be idle.
		if (actionManagerTarget != null) {
			if (actionManagerTarget.IsAction ())
				return;
		}

		subState = SubState.ActionSend;
	}
	private void OnActionSend()
	{
		if (mapIndexTarget == -1) {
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

		// Argument order is this unit's id, then the target map index, not a unit id.
		sendActionManager.AddArgument (identifier.Id);
		sendActionManager.AddArgument (mapIndexTarget);
		sendActionManager.Do (ClientPacketID.ClientSkill);
	}
	private void OnProcessStartAction()
	{
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		// Moves on once a Skill action appears, restarting lapse so the end wait gets its own
		// Length seconds.
		if (actionManager.IsAction (ActionType.Skill) == false)
			return;
		
		lapse = Time.time;
		
		subState = SubState.ProcessEndAction;
	}
	private void OnProcessEndAction()
	{
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		// Complete once no Skill action remains on this unit.
		if (actionManager.IsAction (ActionType.Skill) == true)
			return;
		
		subState = SubState.Complete;
	}
    #endregion
}
