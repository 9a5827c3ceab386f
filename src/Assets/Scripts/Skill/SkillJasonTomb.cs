/*
 * Passive skill on a tomb unit that counts turns and, on the turn given by the Ability's
 * ChangeTurn value, puts the unit whose id is IdJason back on the board in the tomb's place.
 * OnActionTurn advances the counter and OnActionPassive decides whether to revive. RiviveJason
 * then frees the tomb's map index, moves the revived unit onto it, refreshes its stats and field
 * label, plays its skill animation and effect, and finally runs the tomb's Die action. Every exit
 * from RiviveJason, failed or not, sets the state to None.
 */
using UnityEngine;

public class SkillJasonTomb : Skill
{
	private enum ValueIndex
	{
		ChangeTurn = 0,
	}

	/// <summary>
	/// Until IdJason is set, the revive lookup searches for int.MaxValue.
	/// </summary>
	private int					idJason			= int.MaxValue; // 제이슨살리기

	private Ability				ability			= null; // Init 때 Get.
	private GameWnd				gameWnd			= null; // Init 때 Get.
	private Effect				effect			= null; // OnReviveJason 때 Set.
	private EffectManager		effectManager	= null; // Init 때 Get.
	private UnitManager			unitManager		= null; // Init 때 Get.
	private PlayLogger			playLogger		= null; // Init 때 Get.
	private ActionManager		actionManager	= null; // Init 때 Get.

	public SkillJasonTomb()
	{
	}

	public int IdJason
	{
		get
		{
			return idJason;
		}
		set
		{
			idJason = value;
		}
	}

	protected override void SetType()
	{
		type = global::Skill.Type.JasonTomb;
	}

	protected override void OnInit()
	{
		ability = GetComponent<Ability>();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		
		actionManager = GetComponent<ActionManager>();
		if (actionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		SetPassive();
	}

	protected override void OnInitBookUI(Ability theAbility)
	{
		ability = theAbility;

		SetPassive();
		SetPassiveState(Skill.PassiveState.Disposable);
	}

	public override TextType GetNameTexType()
	{
		return TextType.IdentifierJasonTomb_GetNameTextType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
	}

	protected override void OnActionTurn()
	{
		++turn;
	}
	
	protected override void OnActionPassive()
	{
		if (unitChangeManager == null ||
			identifier == null ||
			buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Fires only when turn is exactly the ChangeTurn value; e.g. with a value of 3 it fires at
		// turn 3, and turns 4 and up never match again.
		if (turn != ability.GetValue((int)ValueIndex.ChangeTurn))
		{
			return;
		}

		// A Viper buff on the tomb blocks the revive for this check.
		if (buffManager.IsHaveType(identifier, Buff.Type.Viper))
		{
			return;
		}
		
		if (!unitChangeManager.Have(identifier.Id))
		{
			RiviveJason();
		}
		else
		{
			// Any pending unit-change entry for the tomb is removed first; the revive itself is
			// the same in both branches.
			unitChangeManager.Remove(identifier.Id);
			RiviveJason();
		}
	}

	private void RiviveJason()
	{
		if (identifier == null ||
			unitManager == null ||
			actionManager == null ||
			effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			state = global::Skill.State.None;
			return;
		}
		
		// 제이슨 무덤의 mapIndex.
		int jasonTombMapIndex = identifier.MapIndex;
		
		// 제이슨 무덤의 x, y 좌표.
		Vector3 jasonTombVector = transform.position;

		// 제이슨 무덤의 mapIndex를 임시 명단으로 옮기다.
		if (!unitManager.MapIndex.Change(identifier.MapIndex, unitManager.GetNextInactiveMapIndexer()))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			state = global::Skill.State.None;
			return;
		}

		identifier.UpdateDepartureMapIndex();

		// 제이슨을 찾다.
		Identifier identifierJason = unitManager.Id.Find(idJason);
		if (identifierJason == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			state = global::Skill.State.None;
			return;
		}

		identifierJason.TheState = global::Identifier.State.Field; // 상태가 PASE면 해제 안되고 Field로.

		// 제이슨의 mapIndex를 제이슨 무덤의 mapIndex로 옮긴다.
		if (!unitManager.MapIndex.Change(identifierJason.MapIndex, jasonTombMapIndex))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			state = global::Skill.State.None;
			return;
		}

		identifierJason.UpdateDepartureMapIndex();
		// The revived unit takes the tomb's world position captured earlier, matching its new map
		// index.
		identifierJason.transform.position = jasonTombVector; // 위치 보정.
		MonoSingleton<UtilManager>.Instance.SetActiveObject(identifierJason.transform, true);
		
		// 제이슨 유닛 Wnd 붙이기.
		Ability jasonAbility = unitManager.FindAbility(identifierJason.Id);
		if (jasonAbility == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			state = global::Skill.State.None;
			return;
		}

		// InitCurrent runs before the label so the label shows the reset current values; the
		// colour below is white when current attack equals base, green above, red below, e.g. base
		// 3 and current 4 gives green.
		jasonAbility.InitCurrent();
		gameWnd.TheFieldUnitWnd.SetLabel(identifierJason.Id, jasonAbility.CurrentAttack, jasonAbility.CurrentHealth);
		
		// 색 바꾸기.
		if (jasonAbility.CurrentAttack == jasonAbility.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierJason.Id, Color.white);
		}
		else if (jasonAbility.CurrentAttack > jasonAbility.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierJason.Id, Color.green);
		}
		else if (jasonAbility.CurrentAttack < jasonAbility.Attack)
		{
			gameWnd.TheFieldUnitWnd.SetLabelColor(identifierJason.Id, Color.red);
		}

		gameWnd.TheFieldUnitWnd.SetPosition(identifierJason.Id, identifierJason.transform.position);
		gameWnd.TheFieldUnitWnd.SetActive(identifierJason.Id, true);

		// 제이슨 SKILL 애니 / 이펙트 붙이기.
		AnimatorUnit animatorUnit = identifierJason.GetComponent<AnimatorUnit>();
		if (animatorUnit == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			state = global::Skill.State.None;
			return;
		}

		animatorUnit.PlayAnimation(AnimatorUnit.State.Skill);

		effect = effectManager.Create(Effect.Type.JasonTombDead, identifierJason.transform, null, true, true);
		if (effect == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			state = global::Skill.State.None;
			return;
		}

		// 제이슨 무덤 Die.
		actionManager.DoAction(ActionType.Die);
		state = Skill.State.None; // 스킬 끈다.
	}

	public override int RemainTurn()
	{
		// Turns left until the revive; e.g. ChangeTurn 3 and turn 1 gives 2.
		return ability.GetValue((int)ValueIndex.ChangeTurn) - turn;
	}
}
