/*
 * Sealer skill: adds BuffSealer to the target and a BuffSealerConductor to the sealer, links the
 * conductor to that buff, and leaves the skill in Stay instead of End. OnActionCancel is what ends
 * it, and it clears the conductor's life if that is still nonzero.
 */
using UnityEngine;

//***********************************************************
// SkillSealer
// 실러: 아군 리더를 봉인해 공격 받지 않게 한다 (BuffSealer).
// 실러는 자리를 지키며(BuffSealerConductor) 스킬은 대기 상태(Stay)로 남는다.
//***********************************************************
public class SkillSealer : Skill
{
	private Identifier identifierTarget;
	private BuffSealerConductor buffConductor;

	public SkillSealer()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Sealer;
	}

	protected override void OnInit()
	{
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillSealer_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상 (아군 리더).
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (buffManager == null || identifier == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		Buff buff = buffManager.Add<BuffSealer>(identifier, identifierTarget.gameObject, true);
		if (buff == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		buffConductor = buffManager.Add<BuffSealerConductor>(identifier, gameObject, true);
		if (buffConductor == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// The link is made only after both buffs were created. If either Add fails, the method
		// logs 2 or 3 and returns with the state unchanged.
		buffConductor.TheBuff = buff;

		state = Skill.State.Stay;
	}

	public override void OnActionCancel()
	{
		if (buffConductor != null && buffConductor.Live != 0)
		{
			buffConductor.ClearLive();
		}

		// The reference is dropped even when Live was already 0, so a later cancel only sets End
		// again.
		buffConductor = null;
		state = Skill.State.End;
	}
}
