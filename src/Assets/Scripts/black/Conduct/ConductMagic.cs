/*
 * Casts one spell: Do takes MaxTarget map indices as arguments, and on the first active fixed step
 * Send forwards the caster's id and those indices in a ClientMagic packet. The state then becomes
 * Complete, and the next step's Reason stops the conduct.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConductMagic : Conduct
{
	private enum SubState
	{
		ActionSend,
		ProcessDie,
		Complete,
	}
    #region Local Variables
    private const float Length = 10.0f;
	/// <summary>
	/// Number of arguments read by SetArguments and sent as targets.
	/// </summary>
	private const int MaxTarget = 2;
	private SubState subState;
	private SendActionManager sendActionManager;
	private float lapse;
	private List<int> mapIndexTargets
		= new List<int> ();
    #endregion
    #region Virtual Functions
    protected override void SetType()
	{
		type = Conduct.Type.Magic;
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
		// Cleared first so indices from an earlier cast are not resent; arguments are read in
		// index order 0, 1.
		mapIndexTargets.Clear ();
		
		for (int i = 0; i < MaxTarget; ++i) {
			mapIndexTargets.Add ((int)GetArgument (i));
		}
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
			case SubState.ProcessDie:
				OnProcessDie ();
		        break;
		}
	}
    #endregion

    #region Local Functions
    private void OnActionSend()
	{
		Send ();
		
		lapse = Time.time;
		
		subState = SubState.Complete;
	}
	protected override void Send ()
	{
		// Returns silently, without logging, when the sender or identifier is missing;
		// OnActionSend still sets the state to Complete afterwards.
		if (sendActionManager == null || identifier == null)
			return;
		
		sendActionManager.AddArgument (identifier.Id);
		
		foreach (int mapIndexTarget in mapIndexTargets) {
			sendActionManager.AddArgument (mapIndexTarget);
		}
		
		sendActionManager.Do (ClientPacketID.ClientMagic);
	}
	/// <summary>
	/// Waits until this unit's identifier reports the Die state, giving up after Length seconds
	/// counted from lapse.
	/// </summary>
	private void OnProcessDie()
	{
		if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.Complete;
			return;
		}
		
		if (Time.time - lapse > Length) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.Complete;
		}
		
		if (identifier.TheState != Identifier.State.Die)
			return;
		
		subState = SubState.Complete;
	}
    #endregion
}
