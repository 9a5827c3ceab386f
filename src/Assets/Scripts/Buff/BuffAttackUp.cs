/*
 * Adds the buff's first XML value to the unit's current attack when fired and subtracts it in
 * Clear. Each time it refreshes the field label and syncs the unit with the server. The value is
 * read from the XML on both occasions, so the amount added and the amount removed come from the
 * same table entry.
 */
using UnityEngine;

//***********************************************************
// BuffAttackUp
// 공격력 강화 마법 (MagicAttackUp) 으로 공격력이 오른다. 끝나면 되돌린다.
//***********************************************************
public class BuffAttackUp : Buff
{
	/// <summary>
	/// Index into XmlBuff.values; AttackUp is 0.
	/// </summary>
	enum ValueIndex
	{
		AttackUp,
	}

	private Ability ability;
	private GameWnd gameWnd;

	public BuffAttackUp()
	{
	}

	protected override void SetType()
	{
		type = Buff.Type.AttackUp;
	}

	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
	}

	protected override void SetArguments()
	{
	}

	public override string GetExplanation()
	{
		return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffAttackUp_GetExplanation), GetValue((int)ValueIndex.AttackUp));
	}

	protected override void OnFire()
	{
		// If OnInit did not find either component, firing changes nothing.
		if (ability == null || gameWnd == null) { return; }

		ability.CurrentAttack += GetValue((int)ValueIndex.AttackUp);
		SetLabel();

		gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelAttack, transform.position, GetValue((int)ValueIndex.AttackUp), "@+");

		SendSyncUnit();
	}

	public override void Clear()
	{
		if (gameObject.activeInHierarchy == false) { return; }
		if (ability == null || gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		ability.CurrentAttack -= GetValue((int)ValueIndex.AttackUp);
		SetLabel();

		SendSyncUnit();
	}

	private void SetLabel()
	{
		gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);

		// Example: base attack 3 and current 5 after a +2 buff shows green; once Clear brings it
		// back to 3 it shows white.
		if (ability.CurrentAttack == ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
		}
		else if (ability.CurrentAttack > ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
		}
		else if (ability.CurrentAttack < ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
		}
	}
}
