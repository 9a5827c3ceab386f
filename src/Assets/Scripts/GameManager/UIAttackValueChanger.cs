/*
 * Keeps one unit's attack and health label in the field unit window in sync with its Ability. Init
 * binds it to the Identifier and Ability on the aimer's object and finds the game window and unit
 * manager. Do previews halved attack when a half-attack mark aims at an enemy unit. Otherwise it
 * falls back to DoNormal, which shows current values colored against base attack.
 */
using UnityEngine;

public class UIAttackValueChanger
{
	private Identifier identifier;
	private Ability ability;
	private GameWnd gameWnd;
	private UnitManager unitManager;

	//----- method -----
	public UIAttackValueChanger()
	{
	}

	public void Init(Aimer aimer)
	{
		if(aimer == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		identifier = aimer.GetComponent<Identifier>();
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		ability = aimer.GetComponent<Ability>();
		if(ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(theTopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		gameWnd = theTopWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
	}

	public void Do(Identifier.Type markType, int mapIndex)
	{
		// Any other mark type, or a half mark aimed at an empty cell or an ally, restores the
		// normal label.
		if(markType != Identifier.Type.MarkAttackHalf && markType != Identifier.Type.MarkAttackHalfOff)
		{
			DoNormal();
			return;
		}

		//Error Check
		if(identifier == null || ability == null || gameWnd == null || unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		//환혼 유닛 체크 (화살 유닛)
		if(IsHideUI() == true)
			return;

		Identifier aimingIdentifier = unitManager.MapIndex.Find(mapIndex);
		if(aimingIdentifier == null)
		{
			DoNormal();
			return;
		}

		if(identifier.TheTeam == aimingIdentifier.TheTeam)
		{
			DoNormal();
			return;
		}

		// This uses integer division, so attack 5 previews as 2 and attack 1 as 0.
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, (ability.CurrentAttack/2), ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetTweenScale(identifier.Id);
		gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, new Color(1.0f, 0.517f, 0.058f));

		//공격력이 1일때는 연출을 하지 않도록 수정
		if(ability.CurrentAttack < 2)
			return;
		// Reached only with attack 2 or more, and the notice is shown only for own-team units.
		if(identifier.TheTeam == Identifier.Team.My)
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.UIAttackValueChanger_Do), 25);
	}

	/// <summary>
	/// Only opponent units can hide their label, and only when one of their Buff components reports
	/// IsHideUI.
	/// </summary>
	private bool IsHideUI()
	{
		if(identifier == null)
			return false;

		if(identifier.TheTeam == Identifier.Team.My)
			return false;

		Buff[] theBuffs = identifier.GetComponents<Buff>();
		foreach(Buff theBuff in theBuffs)
		{
			if(theBuff.IsHideUI() == true)
				return true;
		}

		return false;
	}

	public void DoNormal()
	{
		//Error Check
		if(identifier == null || ability == null || gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		//지상의 필드 유닛이 아니면 처리하지 않음
		if(identifier.TheState != Identifier.State.Field)
			return;

		//환혼 유닛 체크 (화살 유닛)
		if(IsHideUI() == true)
			return;

		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		Color theColor = Color.white;
		// The label is green when above base Attack, red when below and white when equal; for
		// example, base 3 with current 5 gives green.
		if(ability.CurrentAttack > ability.Attack)
			theColor = Color.green;
		else if(ability.CurrentAttack < ability.Attack)
			theColor = Color.red;
		gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, theColor);
	}
}
