/*
 * Re-fires the standing skill of a unit on resume. This happens only for unit types that have an
 * entry in the table that Init builds, so Init must be called first, and only when the server
 * reports the skill in its stay state.
 */
using System.Collections.Generic;
using UnityEngine;

// 패시브 스킬을 깨운다.
public class ResumeStaySkills
{
	// 서버 상태.
	private enum ServerState
	{
		StateNone,
		StateWait,
		StateStay,
		StatePassive,
		StatePassiveAndActive
	};

	// 메소드 델리게이트.
	private delegate void MethodDelegate(Identifier identifier);

	// 메소드.
	private Dictionary<Identifier.Type, MethodDelegate> methods = new Dictionary<Identifier.Type, MethodDelegate>();

	// 생성자.
	public ResumeStaySkills()
	{
	}

	// 초기화.
	public void Init()
	{
		AddMethods();
	}

	// 메소드들 추가.
	private void AddMethods()
	{
		methods.Clear();
		methods.Add(Identifier.Type.Defender, new MethodDelegate(FireSkillDefender));
		methods.Add(Identifier.Type.SummonPlace, new MethodDelegate(FireSkillSummonPlace));
	}

	// 객체 넘기기.
	public void Do(Identifier identifier, int skillServerState)
	{
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// ServerState values start at 0, so StateStay is 2; any other reported value, such as 3
		// for StatePassive, does nothing.
		if (skillServerState != (int)ServerState.StateStay)
			return;

		if (!methods.ContainsKey(identifier.TheType))
			return;

		methods[identifier.TheType](identifier);
	}

	// 디펜더.
	private void FireSkillDefender(Identifier identifier)
	{
		FireSkill(identifier, 0, null);
	}

	// 서머너 플레이스.
	private void FireSkillSummonPlace(Identifier identifier)
	{
		FireSkill(identifier, 0, null);
	}

	// FireSkill.
	private void FireSkill(Identifier identifier, int mapIndex, Identifier identifierTarget)
	{
		Skill skill = identifier.GetComponent<Skill>();

		if (skill == null)
			return;

		// A skill already in the local Stay state is not fired.
		if (skill.TheState == Skill.State.Stay)
			return;

		skill.AddArgument(mapIndex);
		skill.AddArgument(identifierTarget);
		skill.Fire();
	}
}
