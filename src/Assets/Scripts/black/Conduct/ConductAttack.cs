/*
 * Carries out one attack as two state machines stepped together every fixed update. One follows
 * the attacker from idle, through sending a ClientAttack packet, to its Attack action starting and
 * ending; the other follows the target from idle, through its Damage action starting, to having no
 * action at all. Both start in Entering, and Reason stops the conduct only when both have reached
 * Complete. Each waiting step that follows a timestamp gives up after Length seconds, and the
 * target is chosen by a map index passed as argument 0 to Do.
 */
using UnityEngine;

public class ConductAttack : Conduct
{
	private enum SubState
	{
		ProcessPreAction,
		ActionSend,
		ProcessStartAction,
		ProcessEndAction,
        Complete,
	}

	private enum SubStateTarget
	{
		ProcessPreActionTarget,
		ProcessStartActionTarget,
		ProcessEndActionTarget,
		Complete,
    }

    #region Local Variables
    /// <summary>
    /// Timeout in seconds for the waits that compare Time.time against lapse or lapseTarget.
    /// </summary>
    private const float Length = 10.0f;
    private SubState subState;
    private SubStateTarget subStateTarget;
    private ActionManager actionManager;
    private SendActionManager sendActionManager;
    private int idTarget;
    private ActionManager actionManagerTarget;
    private DamageAction damageActionTarget;
    private UnitManager unitManager;
    private float lapse;
    private float lapseTarget;
    private int mapIndexTarget
        = -1;
    #endregion
    #region Virtual Functions
    protected override void SetType()
	{
		type = Conduct.Type.Attack;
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
		// Reset first so that any early return below leaves idTarget at 0, which makes
		// OnActionSend finish the attack without sending anything.
		idTarget = 0;
		
		if (unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		mapIndexTarget = (int)GetArgument (0);
		if (mapIndexTarget == -1) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// Resolves the map cell to the unit standing there; this local shadows the attacker's own
		// identifier field.
		Identifier identifier = unitManager.MapIndex.Find (mapIndexTarget);
		if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		idTarget = identifier.Id;

		actionManagerTarget = identifier.GetComponent<ActionManager> ();
		if (actionManagerTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		damageActionTarget = identifier.GetComponent<DamageAction> ();
		if (damageActionTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}
	protected override void Entering ()
	{
		subState = SubState.ProcessPreAction;
        
		subStateTarget = SubStateTarget.ProcessPreActionTarget;
	}
	protected override void OnUpdate ()
	{
		if (state != State.Active)
			return;
		
		Reason ();
		
		Act ();
	}
    /// <summary>
    /// Both machines must be finished; Reason runs before Act, so a Complete set during Act is
    /// noticed on the next fixed step.
    /// </summary>
    protected override void Reason()
    {
		if (subState != SubState.Complete)
			return;
		
		if (subStateTarget != SubStateTarget.Complete)
			return;
		
		Stop ();
	}
	protected override void Act ()
	{
		ProcessAction ();
		
		ProcessActionTarget ();
	}
    #endregion
#region Local Functions
    private void ProcessAction()
	{
		switch (subState) {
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
    private void OnProcessPreAction()
    {
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.Complete;
			return;
		}
		
		// Waits until the attacker has no action of any kind running before sending.
		if (actionManager.IsAction ())
			return;
		
		subState = SubState.ActionSend;
	}
	private void OnActionSend()
	{
		if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	
		// idTarget 0 means SetArguments could not resolve a target unit.
		if (idTarget == 0) {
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
		
		// Argument order is attacker id, then target id.
		sendActionManager.AddArgument (identifier.Id);
		sendActionManager.AddArgument (idTarget);
		sendActionManager.Do (ClientPacketID.ClientAttack);
	}
	private void OnProcessStartAction()
	{
		if (actionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		// Waits up to Length seconds after sending for the Attack action to appear; e.g. sent at
		// 3.0 with still no attack at 13.5 gives 10.5 > 10, so an error is logged and the step is
		// marked Complete.
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		if (actionManager.IsAction (ActionType.Attack) == false)
			return;
		
		// Restart the timer so the same limit applies to the attack finishing.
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
		
		// Done once the Attack action is no longer running.
		if (actionManager.IsAction (ActionType.Attack) == true)
			return;
		
		subState = SubState.Complete;
	}
	private void ProcessActionTarget()
	{
		switch (subStateTarget) {
			case SubStateTarget.ProcessPreActionTarget:
				OnProcessPreActionTarget ();
				break;
			case SubStateTarget.ProcessStartActionTarget:
				OnProcessStartActionTarget ();
				break;
			case SubStateTarget.ProcessEndActionTarget:
				OnProcessEndActionTarget ();
				break;
		}
	}
	private void OnProcessPreActionTarget()
	{
		if (actionManagerTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
			subStateTarget = SubStateTarget.Complete;
			return;
		}
		
		// The target machine does not wait for the packet; it starts timing once the target itself
		// is idle.
		if (actionManagerTarget.IsAction ())
			return;

		lapseTarget = Time.time;
		
		subStateTarget = SubStateTarget.ProcessStartActionTarget;
	}
	private void OnProcessStartActionTarget()
	{
		if (actionManagerTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subStateTarget = SubStateTarget.Complete;
			return;
		}
		
		if (Time.time - lapseTarget > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subStateTarget = SubStateTarget.Complete;
		}
		
		// Advance once the target shows a Damage action.
		if (actionManagerTarget.IsAction (ActionType.Damage) == false)
			return;
		
		lapseTarget = Time.time;
		
		subStateTarget = SubStateTarget.ProcessEndActionTarget;
	}
	private void OnProcessEndActionTarget()
	{
		if (actionManagerTarget == null || damageActionTarget == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subStateTarget = SubStateTarget.Complete;
			return;
		}
		
		if (Time.time - lapseTarget > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subStateTarget = SubStateTarget.Complete;
		}
		
		// Unlike the attacker's end check, this waits for the target to have no action at all, not
		// just no Damage action.
		if (actionManagerTarget.IsAction () == true)
			return;
		
		subStateTarget = SubStateTarget.Complete;
	}
    #endregion
}
