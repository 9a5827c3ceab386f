/*
 * Firing does nothing; the only effect is in Clear, which calls ReduceScale on the SkillAlice that
 * OnInit found on the same GameObject.
 */
using UnityEngine;

//***********************************************************
// BuffAlice
// 앨리스가 물약을 마시고 커진 동안 걸려 있다 (SkillAlice).
// 버프가 끝나면 원래 크기로 줄어든다 (SkillAlice.ReduceScale).
//***********************************************************
public class BuffAlice : Buff
{
	private SkillAlice skillAlice;

	public BuffAlice()
	{
	}

	protected override void SetType()
	{
		type = Buff.Type.Alice;
	}

	protected override void OnInit()
	{
		skillAlice = GetComponent<SkillAlice>();
		if (skillAlice == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	protected override void SetArguments()
	{
	}

	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffAlice_GetExplanation);
	}

	protected override void OnFire()
	{
	}

	public override void Clear()
	{
		// Skipped while the object is inactive in the hierarchy, so ReduceScale runs only for an
		// active unit.
		if (gameObject.activeInHierarchy == false) { return; }
		if (skillAlice == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		skillAlice.ReduceScale();
	}
}
