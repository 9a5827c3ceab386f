/*
 * Stuns the unit: it reports that it cannot move, be pushed or attack. Firing clears the unit's
 * Acting and spawns a BikerSkillDamaged effect on it, and Clear marks that effect as no longer
 * alive.
 */
using UnityEngine;

//***********************************************************
// BuffBiker
// 바이커에게 치여 (WeaponBikerSkillExplosion) 쓰러져 있다: 움직이지도, 공격하지도 못한다.
//***********************************************************
public class BuffBiker : Buff
{
	private Ability ability;
	private Effect effect;
	private EffectManager effectManager;

	public BuffBiker()
	{
	}

	protected override void SetType()
	{
		type = Buff.Type.Biker;
	}

	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	protected override void SetArguments()
	{
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffBiker_GetExplanation);
	}

	protected override void OnFire()
	{
		if (ability == null || effectManager == null) { return; }

		ability.Acting.Clear();

		effect = effectManager.Create(Effect.Type.BikerSkillDamaged, transform);
		if (effect == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	protected override void OnActionTurn()
	{
		// ActionTurn has already decremented live before this runs. Example: live 2 becomes 1 and
		// Acting is cleared again; live 1 becomes 0 and it is not.
		if (live >= 1)
		{
			ability.Acting.Clear();
		}
	}

	public override void Clear()
	{
		// effect is null if OnFire never ran or if creating the effect failed.
		if (effect != null)
		{
			effect.Alive = false;
		}
	}

	public override bool IsCanMove()
	{
		return false;
	}

	public override bool IsCanPush()
	{
		return false;
	}

	public override bool IsCanAttack()
	{
		return false;
	}
}
