/*
 * Applies BuffSlowing in one pass to every unit on the field from another team than the caster,
 * skipping leaders and units that carry an IceQueen buff, then ends. No arguments are read.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicSlowing : Magic
{
	//***********************************************************
	// Fields
	//***********************************************************

	// Buff
	private BuffManager buffManager = null;

	//***********************************************************
	// Funtions
	//***********************************************************

	protected override void SetType ()
	{
		type = Type.Slowing;
	}

	protected override void OnInit ()
	{
		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null) { CLog.Instance.ErrorLog(); return; }
	}

	protected override void SetArguments ()
	{

	}

	protected override void OnFire ()
	{
		// With a reference missing, this logs and returns; End is not called on this path.
		if(buffManager == null || unitManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		// Filters run in order: null entries, field state, the caster's team, leaders, then the
		// IceQueen buff.
		Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
		while(enumerator.MoveNext())
		{
			Identifier target = enumerator.Current.Value;
			if(target == null) { continue; }
			// checking State
			if(target.TheState != Identifier.State.Field) { continue; }
			// checking Team
			if(target.TheTeam == identifier.TheTeam) { continue; }
			// checking Leader
			if(target.IsLeader() == true) { continue; }
			// checking Buff.IceQueen
			if(buffManager.IsHaveType(target, Buff.Type.IceQueen) == true) { continue; }
			// Action
			buffManager.Add<BuffSlowing>(null, target.gameObject, true);
		}

		// End runs once, after every unit has been examined.
		End();
	}
}
