/*
 * Applies a BuffShield to the single target taken from argument 0, then ends at once. SetArguments
 * must run before OnFire, or there is no target.
 */
using UnityEngine;

public class MagicShield : Magic
{
	//***********************************************************
	// Fields
	//***********************************************************

	private Identifier identifierTarget = null;

	// Buff
	private BuffManager buffManager = null;

	//***********************************************************
	// Funtions
	//***********************************************************

	protected override void SetType ()
	{
		type = Type.Shield;
	}

	protected override void OnInit ()
	{
		buffManager = UtilManager.Instance.FindComponent<BuffManager>();
		if(buffManager == null) { CLog.Instance.ErrorLog(); return; }
	}

	protected override void SetArguments ()
	{
		// The cast throws if argument 0 is some other type of object; a null argument is only
		// logged.
		identifierTarget = (Identifier)GetArgument(0);
		if(identifierTarget == null) { CLog.Instance.ErrorLog(); return; }
	}

	protected override void OnFire ()
	{
		// Both paths call End, so the spell finishes even when the buff manager or target is
		// missing.
		if(buffManager == null || identifierTarget == null) { End(); return; }
		
		buffManager.Add<BuffShield>(null, identifierTarget.gameObject, true);
		End();
	}
}
