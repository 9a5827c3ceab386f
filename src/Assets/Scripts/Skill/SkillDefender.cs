/*
 * Fire adds a BuffDefenderConductor to this unit and parks the skill in Stay; cancelling clears
 * that buff if it is still live and ends the skill.
 */
using UnityEngine;

//***********************************************************
// SkillDefender
// 수비수: 자리를 지키며 주변 아군을 보호한다 (BuffDefenderConductor -> BuffDefender).
// 스킬은 대기 상태(Stay)로 남고, 움직이거나 취소하면 끝난다.
//***********************************************************
public class SkillDefender : Skill
{
	/// <summary>
	/// Buff made by OnFire, held so OnActionCancel can clear it; null before fire and after cancel.
	/// </summary>
	private Buff buff;

	public SkillDefender()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.Defender;
	}

	protected override void OnInit()
	{
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillDefender_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
		if (buffManager == null || identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		buff = buffManager.Add<BuffDefenderConductor>(identifier, gameObject, true);
		if (buff == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		state = Skill.State.Stay;
	}

	public override void OnActionCancel()
	{
		// A Live of zero means the buff is already spent, so ClearLive is called only while it is
		// non-zero.
		if (buff != null && buff.Live != 0)
		{
			buff.ClearLive();
		}

		buff = null;
		state = Skill.State.End;
	}
}
