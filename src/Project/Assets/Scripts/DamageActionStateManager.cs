/*
 * Builds and serves the states of a unit's damage action. Create makes a new state for each
 * DamageActionStateID. The states call IsCanFireBack and IsLastAttack when choosing their next
 * step, and the Finish state reads DamageText to decide whether to send a resync.
 */
using UnityEngine;

public class DamageActionStateManager : StateManager<DamageActionStateID, DamageAction, DamageActionStateManager>
{
	private UnitManager unitManager;
	private bool damageText = true;
	
	public DamageActionStateManager()
	{
	}
	
	public bool DamageText
	{
		get { return damageText; }
		set { damageText = value; }
	}
	
	protected override State<DamageActionStateID, DamageAction, DamageActionStateManager>
	Create(DamageActionStateID theID)
	{
		if(theID == DamageActionStateID.Attacked){
			return new DamageActionAttackedState();
		}
		if(theID == DamageActionStateID.Buff){
			return new DamageActionBuffState();
		}
		if(theID == DamageActionStateID.Motion){
			return new DamageActionMotionState();
		}
		if(theID == DamageActionStateID.FireBack){
			return new DamageActionFireBackState();
		}
		if(theID == DamageActionStateID.Die){
			return new DamageActionDieState();
		}
		if(theID == DamageActionStateID.Idle){
			return new DamageActionIdleState();
		}
		if(theID == DamageActionStateID.Finish){
			return new DamageActionFinishState();
		}
		// An unknown ID logs and returns null.
		MonoSingleton<CLog>.Instance.ErrorLog();
		return null;
	}

	protected override void OnInit()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public bool IsCanFireBack(Buff.CollideType type)
	{
		if(unitManager == null){
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}
		// Each check returns false on the first failure: a blocked collide type, an attacker that
		// is missing or not a Unit, a failed IsFireBack for the current count, attack below 1, or
		// no attack coordinates.
		if(type == Buff.CollideType.NotFireBack || type == Buff.CollideType.DamagedNotFireBack){
			return false;
		}
		Identifier identifier = unitManager.Id.Find(owner.IdAttacker);
		if(identifier == null){
			return false;
		}
		if(identifier.TheKind != Identifier.Kind.Unit){
			return false;
		}
		Ability ability = owner.GetComponent<Ability>();
		if(ability == null){
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}
		if(ability.IsFireBack(owner.FireBackCount) == false){
			return false;
		}
		if(ability.CurrentAttack < 1){
			return false;
		}
		if(ability.GetAttackCoordinates() == null){
			return false;
		}
		return true;
	}

	public bool IsLastAttack()
	{
		// Kinds outside the Normal01..Normal10 range always count as last. Inside it, only a
		// FireBackCount equal to int.MaxValue gives false, so Normal03 with count 0 gives true.
		if(owner.WeaponKind < Weapon.Kind.Normal01 || owner.WeaponKind > Weapon.Kind.Normal10){
			return true; // 연속공격 시 FireBackCount = int.MaxValue (kind 있을 때)
		}
		if(owner.FireBackCount != int.MaxValue){
			return true;
		}
		return false;
	}
}
