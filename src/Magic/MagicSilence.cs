/*
 * Silences in one pass every unit on the field that belongs to another team than the caster and is
 * not a leader, then ends. No arguments are read; the caster's team comes from the inherited
 * identifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicSilence : Magic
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
		type = Type.Silence;
	}

	protected override void OnInit ()
	{
		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null) { CLog.Instance.ErrorLog(1); return; }
	}

	protected override void SetArguments ()
	{

	}

	protected override void OnFire ()
	{
		// With a reference missing, the spell ends with no effect.
		if(buffManager == null || unitManager == null) { End(); return; }

		// Targets are filtered in order: null entries, units not on the field, units on the
		// caster's team, then leaders.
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

			// Each unit that passes every filter gets one BuffSilence per cast.
			buffManager.Add<BuffSilence>(null, target.gameObject, true);
		}

		End();
	}
}
