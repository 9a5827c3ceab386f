/*
 * Raises a unit's attack while the buff is active. OnFire creates an AttackUp effect, adds the
 * AttackUp value to CurrentAttack, updates the field label and shows a floating label with the
 * gain. Clear subtracts the same value again. After each change the label colour compares
 * CurrentAttack with the base Attack: white when equal, green above and red below.
 */
using UnityEngine;

public class BuffYiSunSin : Buff
{
	private Ability ability;
	private GameWnd gameWnd;
	private EffectManager effectManager;
	
	private enum ValueIndex
	{
		AttackUp,
	}
	
	public BuffYiSunSin()
	{
	}
	
	protected override void SetType()
	{
		type = Type.YiSunSin;
	}
	
	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}
	
	protected override void SetArguments()
	{
	}
	
	public override string GetExplanation()
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffYiSunSin_GetExplanation), GetValue((int)ValueIndex.AttackUp));
	}
	
	protected override void OnFire()
	{
		if(effectManager == null || ability == null) {
			return;
		}
		
		effectManager.Create(Effect.Type.AttackUp, transform, null, true, true);
		
		// The floating label shows the change read back from Ability, not the value itself; for
		// example, 3 raised by 2 gives 5, and the label shows 2.
		int originalAttack = ability.CurrentAttack;
		ability.CurrentAttack += GetValue((int)ValueIndex.AttackUp);
		
		gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
		// The colour depends on the base Attack, not on the direction of this buff: with Attack 4
		// and CurrentAttack lowered to 1 by something else, adding 2 gives 3, and the label stays
		// red.
		if(ability.CurrentAttack == ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
		}
		else if(ability.CurrentAttack > ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
		}
		else if(ability.CurrentAttack < ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
		}
		
		gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelAttack, transform.position, ability.CurrentAttack - originalAttack, "@+", 0);
	}
	
	public override void Clear()
	{
		// On an inactive object the removal is skipped, so the added attack is not subtracted.
		if(gameObject.activeInHierarchy == false) {
			return;
		}

		if(ability == null || gameWnd == null) {
			return;
		}

		ability.CurrentAttack -= GetValue((int)ValueIndex.AttackUp);
		
		gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
		if(ability.CurrentAttack == ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
		}
		else if(ability.CurrentAttack > ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
		}
		else if(ability.CurrentAttack < ability.Attack) {
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
		}
	}
}
