/*
 * Summons a token at the target and grows it to full size. OnFire shows a waiting effect on the
 * target, and CreateToken spawns the token at 1% scale. OnUpdate then steps through ProcessWait,
 * ProcessIncreaseScale and ActionUpdate: it swaps the effects, scales the token up and finally
 * builds its field label. identifierToken is the state shared between CreateToken and these steps,
 * and ActionUpdate clears it.
 */
using System;
using UnityEngine;

public class SkillHumptyDumpty : Skill
{
	private enum SubState
	{
		None = 0,
		ProcessWait = 1,
		ProcessIncreaseScale = 2,
		ActionUpdate = 3,
	}

	private const float Speed = 5f;
	private float lapse;
	private SkillHumptyDumpty.SubState subState;
	private GameWnd gameWnd;
	/// <summary>
	/// Waiting effect created in OnFire and hidden by EffectOff.
	/// </summary>
	private Effect effect;
	private EffectManager effectManager;
	protected Identifier identifierToken;
	protected Identifier identifierTarget;
	private UnitManager unitManager;
	private PlayLogger playLogger;

	public SkillHumptyDumpty() : base()
	{
	}

	protected override void SetType()
	{
		this.type = Skill.Type.HumptyDumpty;
	}

	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
		if (this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (this.playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillHumptyDumpty_GetNameTexType;
	}

	protected override void SetArguments()
	{
		this.identifierTarget = (Identifier)this.GetArgument(1);
		if (this.identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	/// <summary>
	/// The waiting effect is created only when no token exists yet.
	/// </summary>
	protected override void OnFire()
	{
		if (this.effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		if (this.identifierToken == null)
		{
			this.effect = this.effectManager.Create(Effect.Type.Token, this.identifierTarget.transform, null, true, true);
			if (this.effect == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}
		this.lapse = UnityEngine.Time.time;
		this.subState = SkillHumptyDumpty.SubState.ProcessWait;
	}

	protected override void OnUpdate()
	{
		if (this.subState == SkillHumptyDumpty.SubState.ProcessWait)
		{
			this.OnProcessWait();
		}
		else if (this.subState == SkillHumptyDumpty.SubState.ProcessIncreaseScale)
		{
			this.OnProcessIncreaseScale();
		}
		else if (this.subState == SkillHumptyDumpty.SubState.ActionUpdate)
		{
			this.OnActionUpdate();
		}
	}

	/// <summary>
	/// Stores the token for the update steps. Its owner is set to the caster, and its scale starts
	/// at 1% so ProcessIncreaseScale can grow it.
	/// </summary>
	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		if (this.unitManager == null || this.playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.identifierToken = this.unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
		if (this.identifierToken == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.identifierToken.SetOwnerId(this.identifier.Id);
		this.identifierToken.transform.localScale *= 0.01f;
		this.playLogger.LogTokenSummon(this.identifierToken);
	}

	/// <summary>
	/// Ends the skill after 10 seconds if no token has arrived. Otherwise, as soon as
	/// identifierToken is set, it replaces the waiting effect with the skill effect and starts
	/// scaling.
	/// </summary>
	private void OnProcessWait()
	{
		if (this.effectManager == null || this.identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		if (UnityEngine.Time.time - this.lapse > 10f)
		{
			this.EffectOff();
			this.state = Skill.State.End;
			return;
		}
		if (this.identifierToken == null)
		{
			return;
		}
		this.EffectOff();
		this.effectManager.Create(Effect.Type.HumptyDumptySkill, this.identifierTarget.transform, null, true, true);
		this.subState = SkillHumptyDumpty.SubState.ProcessIncreaseScale;
	}

	private void EffectOff()
	{
		if (this.effect == null)
		{
			return;
		}
		this.effect.Alive = false;
		this.effect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each frame the scale moves deltaTime*5 of the remaining way toward one. Example: at 60
	/// frames per second that fraction is about 0.083, so a scale of 0.01 becomes about 0.092 after
	/// one frame. When UtilManager.IsEqual reports the result equal to one, the scale is set to
	/// exactly one and the label step follows.
	/// </summary>
	private void OnProcessIncreaseScale()
	{
		if (this.identifierToken == null)
		{
			this.identifierToken = null;
			this.state = Skill.State.End;
			return;
		}
		Vector3 v = UnityEngine.Vector3.Lerp(this.identifierToken.transform.localScale, UnityEngine.Vector3.one, UnityEngine.Time.deltaTime * 5f);
		if (!MonoSingleton<UtilManager>.Instance.IsEqual(v, UnityEngine.Vector3.one))
		{
			this.identifierToken.transform.localScale = v;
			return;
		}
		this.identifierToken.transform.localScale = UnityEngine.Vector3.one;
		this.subState = SkillHumptyDumpty.SubState.ActionUpdate;
	}

	/// <summary>
	/// Ends without a label if the token is gone or has left the field. If its Ability is missing,
	/// the substate stays the same, so the next update repeats this step.
	/// </summary>
	private void OnActionUpdate()
	{
		if (this.identifierToken == null || this.gameWnd == null)
		{
			this.state = Skill.State.End;
			return;
		}
		if (this.identifierToken.TheState != Identifier.State.Field)
		{
			this.identifierToken = null;
			this.state = Skill.State.End;
			return;
		}
		Ability ability = this.unitManager.FindAbility(this.identifierToken.Id);
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Clears the token's Acting before the label is built.
		ability.Acting.Clear();
		this.gameWnd.TheFieldUnitWnd.CreateLabel(this.identifierToken.Id, ability);
		this.gameWnd.TheFieldUnitWnd.SetAttackSprite(this.identifierToken.Id, ability.AttackRange);
		this.gameWnd.TheFieldUnitWnd.SetLabel(this.identifierToken.Id, ability.CurrentAttack, ability.CurrentHealth);
		// The label color compares current attack with base attack: white when equal, green when
		// above, red when below.
		if (ability.CurrentAttack == ability.Attack)
		{
			this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifierToken.Id, UnityEngine.Color.white);
		}
		else if (ability.CurrentAttack > ability.Attack)
		{
			this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifierToken.Id, UnityEngine.Color.green);
		}
		else if (ability.CurrentAttack < ability.Attack)
		{
			this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifierToken.Id, UnityEngine.Color.red);
		}
		this.gameWnd.TheFieldUnitWnd.SetPosition(this.identifierToken.Id, this.identifierToken.transform.position);
		// Dropping the reference means a later OnFire sees no token and creates the waiting effect
		// again.
		this.identifierToken = null;
		this.state = Skill.State.End;
	}
}
