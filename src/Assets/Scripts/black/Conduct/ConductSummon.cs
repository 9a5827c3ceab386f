/*
 * Summons onto the map index passed as argument 0 of Do. On the first active fixed step it sends a
 * ClientSummon packet with this unit's id and that index, then waits until this unit's identifier
 * reports the Field state or Length seconds pass, and Reason stops the conduct once the state is
 * Complete.
 */
using UnityEngine;

public class ConductSummon : Conduct
{
	private enum SubState
	{
		ActionSend,
		ProcessCreate,
		Complete,
	}
    #region Local Variables
	private const float Length = 10.0f;

	private SubState subState;

	private SendActionManager sendActionManager;

	private float lapse;

	private int mapIndexTarget = -1;
    #endregion
    #region Virtual Functions
    protected override void SetType()
	{
		type = Conduct.Type.Summon;
	}
	protected override void OnInit()
	{
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager> ("SendActionManager");
		if (sendActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
	}
	protected override void SetArguments ()
	{
		mapIndexTarget = -1;
		mapIndexTarget = (int)GetArgument (0);
	}
	protected override void Entering ()
	{
		subState = SubState.ActionSend;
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
			case SubState.ActionSend:
				OnActionSend ();
		        break;
			case SubState.ProcessCreate:
				OnProcessCreate ();
		        break;
		}
	}
    #endregion
    #region Local Functions
    private void OnActionSend()
	{
		// -1 means no index was given, so the conduct completes without sending.
		if (mapIndexTarget == -1) {
			subState = SubState.Complete;
			return;
		}
		Send ();
		
		lapse = Time.time;
		
		subState = SubState.ProcessCreate;
	}
	protected override void Send ()
	{
		// Returns without logging if the sender or identifier is missing; OnActionSend still moves
		// on to ProcessCreate.
		if (sendActionManager == null || identifier == null)
			return;

		sendActionManager.AddArgument (identifier.Id);
		sendActionManager.AddArgument (mapIndexTarget);
		sendActionManager.Do (ClientPacketID.ClientSummon);
	}
	private void OnProcessCreate()
	{
		if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		// e.g. sent at 2.0 and still not on the field at 12.1: 10.1 > 10, so an error is logged
		// and the state set to Complete.
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		if (identifier.TheState != Identifier.State.Field)
			return;
		
		subState = SubState.Complete;
	}
    #endregion
}
