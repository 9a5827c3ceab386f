/*
 * Returns a unit card to its owner's hand after playing an effect, driven by a small state machine
 * run from OnUpdate. SetInfo supplies the account, id and type of the unit to bring back. OnFire
 * only starts the sequence, and OnProcessWait holds it until id is nonzero. The effect step waits
 * for the spawned effect to stop being alive. OnActionTakeCard then either only updates the grave
 * and hand counters, when the caster is not on Team.My, or removes the id from UnitDieManager,
 * recreates the unit hidden in the Hand state and loads it into the hand card window.
 */
using UnityEngine;

public class SkillJackolantern : Skill
{
	private enum SubState
	{
		None,
		ProcessWait,
		ProcessEffect,
		ProcessEffectEnd,
		ActionTakeCard,
	}

	private int				account;
	private int				id;
	private Identifier.Type targetType;

	private SubState subState = SubState.None;
	
	private UnitDieManager	unitDieManager  = null; // Init 때 Get.
	private UnitManager		unitManager     = null; // Init 때 Get.
	private GameWnd			gameWnd         = null; // Init 때 Get.
	private Effect			effect          = null; // OnProcessEffect 때 Set.
	private EffectManager	effectManager   = null; // Init 때 Get.
	
	public SkillJackolantern()
	{
	}

	public void SetInfo(int theAccount, int theId, Identifier.Type theType)
	{
		account = theAccount;
		id = theId;
		targetType = theType;
	}

	protected override void SetType()
	{
		type = global::Skill.Type.Jackolantern;
	}

	protected override void OnInit()
	{
		unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
		if (unitDieManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
	}

	public override TextType GetNameTexType()
	{
		return TextType.SkillJackolantern_GetNameTexType;
	}

	protected override void SetArguments()
	{
	}

	protected override void OnFire()
	{
		subState = SubState.ProcessWait;
	}

	protected override void OnUpdate()
	{
		if (subState == SubState.ProcessWait)
		{
			OnProcessWait();
		}
		else if (subState == SubState.ProcessEffect)
		{
			OnProcessEffect();
		}
		else if (subState == SubState.ProcessEffectEnd)
		{
			OnProcessEffectEnd();
		}
		else if (subState == SubState.ActionTakeCard)
		{
			OnActionTakeCard();
		}
	}

	private void OnProcessWait()
	{
		// A zero id means SetInfo has not given a unit yet; the sequence stays in this state on
		// each update until it does.
		if (id == 0)
			return;

		subState = SubState.ProcessEffect;
	}

	private void OnProcessEffect()
	{
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// If creation fails the sub-state is unchanged, so the next OnUpdate tries to create the
		// effect again.
		effect = effectManager.Create(Effect.Type.JackolanternSkill01, transform, null, true, true);
		if (effect == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		subState = SubState.ProcessEffectEnd;
	}

	private void OnProcessEffectEnd()
	{
		// A missing effect does not block the sequence; it moves on as if the effect had finished.
		if (effect != null)
		{
			if (effect.Alive)
			{
				return;
			}
		}

		subState = SubState.ActionTakeCard;
	}

	private void OnActionTakeCard()
	{
		if (identifier == null ||
			unitDieManager == null ||
			unitManager == null ||
			gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		if (identifier.TheTeam != Identifier.Team.My)
		{
			GraveToHand(identifier);
			state = Skill.State.End;
			return;
		}

		// Removed from UnitDieManager before the unit is recreated under the same id.
		if (unitDieManager.Have(id))
		{
			unitDieManager.Remove(id);
		}

		// A map index of -1 is passed here; on failure the sub-state stays ActionTakeCard and this
		// step runs again on the next update.
		Identifier targetIdentifier = unitManager.CreateUnit(targetType, account, -1, id);
		if (targetIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		MonoSingleton<UtilManager>.Instance.SetActiveObject(targetIdentifier.transform, false);

		targetIdentifier.TheState = Identifier.State.Hand;
		gameWnd.TheHandCardWnd.Load(targetIdentifier.Id);

		GraveToHand(targetIdentifier);

		state = global::Skill.State.End;
	}

	private void GraveToHand(Identifier theIdentifier)
	{
		if (theIdentifier == null ||
			gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		QuantityInfoWnd quantityInfoWnd = gameWnd.TheQuantityInfoWnd;
		// Moves one card from grave to hand in the counter display for the given unit's team.
		quantityInfoWnd.GraveToHand(theIdentifier.TheTeam, 1);
	}
}
