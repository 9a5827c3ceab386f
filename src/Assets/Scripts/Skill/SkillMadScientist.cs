/*
 * Turns a target into a token in two steps. OnFire plays the effect on the target and stamps the
 * time. CreateToken, when called with the token data, hides whatever unit holds that map index,
 * creates the token there with its rotation, links the token back to it and hands its AI entity
 * over. OnUpdate then polls: once a token is stored it builds the token's field label and ends,
 * and past the time limit it ends without one.
 */
using UnityEngine;

//***********************************************************
// SkillMadScientist
// 미친 과학자: 대상 유닛을 토큰(개구리)으로 바꾼다.
// 토큰은 서버가 보내준다 (CreateToken): 대상은 숨겨지고(Suspend) 토큰이 그 자리에 선다.
// 토큰의 주인 아이디(GetOwnerId)는 숨겨진 대상이다 (DeathFrog 가 되돌린다).
//***********************************************************
public class SkillMadScientist : Skill
{
	private const float Length = 10.0f;		// 토큰을 기다리는 최대 시간

	/// <summary>
	/// Time.time at fire. For example, fired at 3.0 s, by 13.5 s the gap of 10.5 exceeds Length and
	/// the skill ends with no label.
	/// </summary>
	private float lapse;
	private Identifier identifierTarget;
	/// <summary>
	/// Set by CreateToken, consumed and cleared by OnUpdate; protected so subclasses can read it.
	/// </summary>
	protected Identifier identifierToken;

	private GameWnd gameWnd;
	protected EffectManager effectManager;
	private UnitManager unitManager;
	private PlayLogger playLogger;
	private AIEntityManager aiEntityManager;

	public SkillMadScientist()
		: base()
	{
	}

	protected override void SetType()
	{
		type = Skill.Type.MadScientist;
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

		aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
		if (aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillMadScientist_GetNameTexType;
	}

	protected override void SetArguments()
	{
		// 0: 대상 맵 인덱스, 1: 대상.
		identifierTarget = (Identifier)GetArgument(1);
		if (identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnFire()
	{
		// The caster identifier is not required here; only the effect manager and target are.
		if (effectManager == null || identifierTarget == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		effectManager.Create(Effect.Type.MadScientist, identifierTarget.transform, null, true, true);

		lapse = Time.time;
	}

	protected override void OnUpdate()
	{
		// 토큰이 오지 않았다.
		if (Time.time - lapse > Length)
		{
			identifierToken = null;
			state = Skill.State.End;
			return;
		}

		if (identifierToken == null)
		{
			return;
		}

		SetLabel();

		identifierToken = null;
		state = Skill.State.End;
	}

	public override void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
	{
		// Without these managers no unit is hidden and no token is made.
		if (unitManager == null || playLogger == null || gameWnd == null || aiEntityManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// 바뀔 유닛을 숨긴다.
		Identifier identifierChanged = unitManager.MapIndex.Find(mapIndex);
		// Rotation falls back to the scientist's own when no unit stands on the index.
		Vector3 eulerAngles = transform.eulerAngles;
		if (identifierChanged != null)
		{
			eulerAngles = identifierChanged.transform.eulerAngles;

			// The hidden unit's map index slot is moved to the next inactive indexer, freeing
			// mapIndex for the token; if that fails, nothing else happens.
			if (unitManager.MapIndex.Change(identifierChanged.MapIndex, unitManager.GetNextInactiveMapIndexer()) == false)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}

			identifierChanged.UpdateDepartureMapIndex();

			// The unit is deactivated, its field UI hidden and its live buffs cleared before it is
			// marked Suspend.
			MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierChanged.transform, false);
			gameWnd.TheFieldUnitWnd.SetActive(identifierChanged.Id, false);
			buffManager.ClearLiveBuffs(identifierChanged.Id);
			identifierChanged.TheState = Identifier.State.Suspend;
		}

		// 그 자리에 토큰을 만든다.
		identifierToken = unitManager.CreateUnit(theType, theAccount, mapIndex, theId);
		if (identifierToken == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		identifierToken.transform.eulerAngles = eulerAngles;
		playLogger.LogTokenSummon(identifierToken);

		// With no unit found, the token stands alone: no owner id, no OnChangeToken and no AI
		// hand-over.
		if (identifierChanged == null)
		{
			return;
		}

		identifierToken.SetOwnerId(identifierChanged.Id);
		// Virtual hook; the base version adds BuffMadScientist to the token.
		OnChangeToken(identifierToken);

		aiEntityManager.Change(identifierChanged, identifierToken);
	}

	// 토큰으로 바뀐 직후.
	protected virtual void OnChangeToken(Identifier theToken)
	{
		// With no buff manager, no buff is added and nothing is logged.
		if (buffManager == null)
		{
			return;
		}

		buffManager.Add<BuffMadScientist>(identifier, theToken.gameObject, true);
	}

	/// <summary>
	/// Builds the token's field label from its Ability: label, attack range sprite, current attack
	/// and health, and position. Only OnUpdate calls it, after CreateToken has set the token.
	/// </summary>
	private void SetLabel()
	{
		if (unitManager == null || gameWnd == null || identifierToken == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		Ability abilityToken = unitManager.FindAbility(identifierToken.Id);
		if (abilityToken == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		gameWnd.TheFieldUnitWnd.CreateLabel(identifierToken.Id, abilityToken);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifierToken.Id, abilityToken.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifierToken.Id, abilityToken.CurrentAttack, abilityToken.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetPosition(identifierToken.Id, identifierToken.transform.position);
	}
}
