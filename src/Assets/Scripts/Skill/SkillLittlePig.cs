/*
 * Shows a placeholder effect on a target until a wall token created through CreateToken is ready,
 * then reveals that token, or gives up after ten seconds. OnFire attaches the Token effect to the
 * target only when no wall exists yet, and records the start time in lapse. CreateToken builds the
 * wall hidden and logs its summon. The next OnUpdate turns off the placeholder, activates the
 * wall, builds its field label and plays an effect on it. OnUpdate tests the timeout first, so a
 * wall that arrives after ten seconds is never revealed by this skill.
 */
using UnityEngine;

public class SkillLittlePig : Skill
{
	private float		lapse           = 0f;
	
	private Identifier		   identifierTarget = null; // FetArgument에서 Get.
	/// <summary>
	/// Set only by CreateToken and cleared after the wall is revealed.
	/// </summary>
	private IdentifierWall	   identifierWall   = null; // 파라미터로 받음.

	private GameWnd			gameWnd			= null; // Init 때 Get.
	private Effect			effect			= null; // OnFire 때 Set.
	private EffectManager	effectManager	= null; // Init 때 Get.
	private UnitManager		unitManager		= null; // Init 때 Get.
	private PlayLogger		playLogger		= null; // Init 때 Get.

	public SkillLittlePig()
	{
	}

	protected override void SetType()
	{
		type = global::Skill.Type.LittlePig;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillLittlePig_GetNameTexType;
	}

	protected override void SetArguments()
	{
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// 토큰이 없으면 이펙트를 붙이고 10초 후에 끈다.
		if (identifierWall == null)
		{
			effect = effectManager.Create(Effect.Type.Token, identifierTarget.transform, null, true, true);
			if (effect == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}

		// Start time for the timeout; e.g. firing at Time.time 5.0 ends the skill on the first
		// update after 15.0.
		lapse = Time.time;
	}

	protected override void OnUpdate()
	{
		if ((Time.time - lapse) > 10f)
		{
			EffectOff();
			state = Skill.State.End;
			return;
		}
		
		// 토큰식별자가 있으면 토큰을 킨다.
		if (identifierWall != null &&
			effectManager != null)
		{
			EffectOff();
			identifierWall.gameObject.SetActive(true);
			SetLabel();
			effectManager.Create(Effect.Type.ShadowNinjaSkill02, identifierWall.transform, null, true, true);
			identifierWall = null;
			state = Skill.State.End;
		}
	}

	private void EffectOff()
	{
		if (effect == null)
		{
			return;
		}
		
		// Clears both the Alive flag and the active state; calling this when no effect was created
		// does nothing.
		effect.Alive = false;
		effect.gameObject.SetActive(false);
	}

	private void SetLabel()
	{
		if (unitManager == null ||
			gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// 정보 보여주기.
		Ability ability = unitManager.FindAbility(identifierWall.Id);
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		gameWnd.TheFieldUnitWnd.CreateLabel(identifierWall.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierWall.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifierWall.Id, ability.CurrentAttack, ability.CurrentHealth);
		
		// 색 바꾸기.
		if (ability.CurrentAttack == ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierWall.Id, Color.white);
		}
		else if (ability.CurrentAttack > ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierWall.Id, Color.green);
		}
		else if (ability.CurrentAttack < ability.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierWall.Id, Color.red);
		}

		gameWnd.TheFieldUnitWnd.SetPosition(identifierWall.Id, identifierWall.transform.position);
	}

	// 친추로부터 소환됨.
	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		if (unitManager == null ||
			playLogger == null ||
			identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// The cast yields null for a unit that is not an IdentifierWall; that is logged and leaves
		// identifierWall null, so the skill can only time out.
		identifierWall = unitManager.CreateUnit(theType, theAccount, mapIndex, theId) as IdentifierWall;
		if (identifierWall == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		identifierWall.SetOwnerId(identifier.Id);

		playLogger.LogTokenSummon(identifierWall);
		// Kept inactive until OnUpdate reveals it.
		identifierWall.gameObject.SetActive(false);
	}
}
