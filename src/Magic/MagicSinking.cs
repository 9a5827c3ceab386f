/*
 * Sets the health of every non-leader unit on the field to one value read from the caster's
 * Ability, and plays a sinking effect on each. Units with an IceQueen buff or with health below 1
 * are skipped. There is no team filter, so the caster's side is hit as well. OnInit also marks the
 * spell as area-selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicSinking : Magic
{
	//***********************************************************
	// Enums
	//***********************************************************

	private enum ValueIndex
	{
		/// <summary>
		/// Index into the caster's Ability values for the health that targets are set to.
		/// </summary>
		Sink = 0
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private Ability ability = null;

	// Buff
	private BuffManager buffManager = null;

	// Effect
	private EffectManager effectManager = null;

	//***********************************************************
	// Funtions
	//***********************************************************

	protected override void SetType ()
	{
		type = Type.Sinking;
	}

	protected override void OnInit ()
	{
		ability = GetComponent<Ability>();
		if(ability == null) { CLog.Instance.ErrorLog(1); return; }

		buffManager = UtilManager.Instance.FindComponent<BuffManager>();
		if(buffManager == null) { CLog.Instance.ErrorLog(2); return; }

		effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) { CLog.Instance.ErrorLog(3); return; }

		// Reached only if all three lookups succeeded, because each failure returns first.
		selectType = SelectType.Area;
	}

	protected override void SetArguments ()
	{

	}

	protected override void OnFire ()
	{
		// With any reference missing, this logs and returns; End is not called on this path.
		if(unitManager == null || identifier == null || effectManager == null || buffManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		// The filters check field state, unit kind, leader status, the IceQueen buff and then
		// health; there is no team check.
		Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
		while(enumerator.MoveNext())
		{
			Identifier target = enumerator.Current.Value;
			if(target == null) { continue; }
			// checking State
			if(target.TheState != Identifier.State.Field) { continue; }
			// checking Kind
			if(target.TheKind != Identifier.Kind.Unit) { continue; }
			// checking Unit.Leader
			if(target.IsLeader() == true) { continue; }
			// checking Buff.IceQueen
			if(buffManager.IsHaveType(target, Buff.Type.IceQueen) == true) { continue; }
			// Ability
			Ability targetAbility = target.GetComponent<Ability>();
			// A unit without an Ability is logged and skipped, and the loop goes on.
			if(targetAbility == null) { CLog.Instance.ErrorLog(2); continue; }
			// checking Health
			if(targetAbility.CurrentHealth < 1) { continue; }
			// Action
			effectManager.Create(Effect.Type.Sinking, transform, target.transform, true, true);
			// Passes the gap between the Sink value and current health, so current plus delta
			// equals Sink. With Sink 1 and health 8 the delta is -7; with health below Sink the
			// delta is positive.
			targetAbility.AddHealth(ability.GetValue((int)ValueIndex.Sink) - targetAbility.CurrentHealth);
		}

		End();
	}
}
