/*
 * Restores the link between a suspended unit and the unit holding it. Init stores the unit and
 * turn managers and builds a table keyed by unit type. Do finds the owner unit by ownerId and runs
 * the method for the owner's type, passing both the owner and the suspended unit; owners of other
 * types are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

// 서스펜드를 재개한다.
public class ResumeSuspends
{
	// UnitManager.
	private UnitManager unitManager;

	// TurnManager.
	private TurnManager turnManager;

	// 메소드 델리게이트.
	private delegate void MethodDelegate(Identifier identifierOwner, Identifier identifierSuspend);

	// 메소드.
	private Dictionary<Identifier.Type, MethodDelegate> methods = new Dictionary<Identifier.Type, MethodDelegate>();

	// 생성자.
	public ResumeSuspends()
	{
	}

	// 초기화.
	public void Init(UnitManager theUnitManager, TurnManager theTurnManager)
	{
		unitManager = theUnitManager;
		turnManager = theTurnManager;

		AddMethods();
	}

	// 메소드들 추가.
	private void AddMethods()
	{
		// Clearing first lets Init run again without Dictionary.Add throwing on duplicate keys.
		methods.Clear();
		methods.Add(Identifier.Type.Frog, new MethodDelegate(ActionFrog));
		methods.Add(Identifier.Type.UFO, new MethodDelegate(ActionUFO));
		methods.Add(Identifier.Type.JasonTomb, new MethodDelegate(ActionJasonTomb));
		methods.Add(Identifier.Type.WerewolfMan, new MethodDelegate(ActionWerewolfMan));
		methods.Add(Identifier.Type.WerewolfBeast, new MethodDelegate(ActionWerewolfBeast));
	}

	// 객체 넘기기.
	public void Do(Identifier identifierSuspend, int ownerId)
	{
		if (identifierSuspend == null || unitManager == null || turnManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// The dispatch key is the owner's type, not the suspended unit's type.
		Identifier identifierOwner = unitManager.Id.Find(ownerId);

		if (identifierOwner == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		if (!methods.ContainsKey(identifierOwner.TheType))
			return;

		methods[identifierOwner.TheType](identifierOwner, identifierSuspend);
	}

	// 개구리.
	private void ActionFrog(Identifier identifierOwner, Identifier identifierSuspend)
	{
		// The owner unit records the suspended unit's id through SetOwnerId.
		identifierOwner.SetOwnerId(identifierSuspend.Id);

		SkillFrog frog = identifierOwner.GetComponent<SkillFrog>();

		if (frog == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// Live becomes 1 when the owner's team is the active team and 2 otherwise; for example,
		// resuming on the other team's turn gives 2.
		if (turnManager.ActiveTeam == identifierOwner.TheTeam)
			frog.Live = 1;
		else
			frog.Live = 2;
	}

	// 유에프오.
	private void ActionUFO(Identifier identifierOwner, Identifier identifierSuspend)
	{
		// The suspended unit is passed as the skill's target with map index 0; a skill already in
		// Stay is not fired.
		FireSkill(identifierOwner, 0, identifierSuspend);
	}

	// 제이슨 무덤.
	private void ActionJasonTomb(Identifier identifierOwner, Identifier identifierSuspend)
	{
		SkillJasonTomb jasonTomb = identifierOwner.GetComponent<SkillJasonTomb>();

		if (jasonTomb == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Only the suspended unit's id is stored on the tomb skill; no skill is fired.
		jasonTomb.IdJason = identifierSuspend.Id;
	}

	// 늑대남.
	private void ActionWerewolfMan(Identifier identifierOwner, Identifier identifierSuspend)
	{
		SkillWerewolfMan werewolfMan = identifierOwner.GetComponent<SkillWerewolfMan>();

		if (werewolfMan == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	// 늑대괴물.
	private void ActionWerewolfBeast(Identifier identifierOwner, Identifier identifierSuspend)
	{
		SkillWerewolfBeast werewolfBeast = identifierOwner.GetComponent<SkillWerewolfBeast>();

		if (werewolfBeast == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	// FireSkill.
	private void FireSkill(Identifier identifier, int mapIndex, Identifier identifierTarget)
	{
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		Skill skill = identifier.GetComponent<Skill>();

		if (skill == null)
			return;

		if (skill.TheState == Skill.State.Stay)
			return;

		skill.AddArgument(mapIndex);
		skill.AddArgument(identifierTarget);
		skill.Fire();
	}
}
