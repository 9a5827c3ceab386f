/*
 * Places a jumper item on the target cell for the caster's team, aligned with the caster's
 * rotation and linked back to the caster, then plays the jumper effect on the caster and ends.
 */
using UnityEngine;

public class SkillJumper : Skill
{
	private Identifier	 identifierTarget   = null; // FetArgument에서 Get.
	private EffectManager effectManager     = null; // Init에서 Get.
	

	public SkillJumper()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.Jumper;
	}

	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillJumper_GetNameTexType;
	}
	
	protected override void SetArguments()
	{
		// Argument 1 is cast directly to Identifier; only its MapIndex is used when firing.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (itemManager == null ||
			identifierTarget == null ||
			identifier == null ||
			effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Passes -1 as the last argument; the as-cast turns a non-ItemJumper result into null,
		// which is logged and leaves the state unchanged.
		ItemJumper itemJumper = itemManager.Create(Identifier.Type.ItemJumper, identifierTarget.MapIndex, identifier.TheTeam, -1) as ItemJumper;
		if (itemJumper == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		Skill.SetInactiveOppositeItemTeamMark(itemJumper.gameObject, identifier.TheTeam);

		// 아이템 각도 = 점퍼 각도.
		itemJumper.transform.eulerAngles = transform.eulerAngles;
		itemJumper.TheJumper = identifier;

		effectManager.Create(Effect.Type.JumperSkill01, transform, null, true, true);

		state = Skill.State.End;
	}
}
