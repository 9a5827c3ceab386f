/*
 * Starts a match when the server reports both sides ready. Init finds seven managers and, only if
 * all are found, builds a table mapping each rank tier to its effect; InitWnd finds the game
 * window. Do pops the account that moves first and both leaders' ids and types. It then switches
 * the stage to the game, resets turns, assigns turn order and spawns both leaders with their
 * labels and rank effects. Finally it runs the challenge or training deployment for those game
 * types, marks the local user as in game and reports a screen name matching the game type to GA.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionReady : ReceiveAction
{
	private enum SubType
	{
		Succeed,
		SucceedResume,
		Error
	}

	public const float LeaderHeight = 0.2f;

	private StageManager stageManager;

	private TurnManager turnManager;

	private UserManager userManager;

	private UnitManager unitManager;

	private GameWnd gameWnd;

	private EffectManager effectManager;

	private ChallengeManager challengeManager;

	private TrainingManager trainingManager;

	/// <summary>
	/// Filled only at the end of a successful Init. If Init stopped early, the table is empty and
	/// every leader's rank effect is skipped with a log.
	/// </summary>
	private Dictionary<Rank.Type, Effect.Type> rankEffectTypes = new Dictionary<Rank.Type, Effect.Type>();

	public override void Init()
	{
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (turnManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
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
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
		if (challengeManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		AddRankEffectTypes();
	}

	private void AddRankEffectTypes()
	{
		// Clearing first lets Init run again without Dictionary.Add throwing on duplicate keys.
		// The three sub-tiers of each rank share one effect: eighteen keys over six effects.
		rankEffectTypes.Clear();
		rankEffectTypes.Add(Rank.Type.Bronze3, Effect.Type.RankBronze);
		rankEffectTypes.Add(Rank.Type.Bronze2, Effect.Type.RankBronze);
		rankEffectTypes.Add(Rank.Type.Bronze1, Effect.Type.RankBronze);
		rankEffectTypes.Add(Rank.Type.Silver3, Effect.Type.RankSilver);
		rankEffectTypes.Add(Rank.Type.Silver2, Effect.Type.RankSilver);
		rankEffectTypes.Add(Rank.Type.Silver1, Effect.Type.RankSilver);
		rankEffectTypes.Add(Rank.Type.Gold3, Effect.Type.RankGold);
		rankEffectTypes.Add(Rank.Type.Gold2, Effect.Type.RankGold);
		rankEffectTypes.Add(Rank.Type.Gold1, Effect.Type.RankGold);
		rankEffectTypes.Add(Rank.Type.Platinum3, Effect.Type.RankPlatinum);
		rankEffectTypes.Add(Rank.Type.Platinum2, Effect.Type.RankPlatinum);
		rankEffectTypes.Add(Rank.Type.Platinum1, Effect.Type.RankPlatinum);
		rankEffectTypes.Add(Rank.Type.Diamond3, Effect.Type.RankDiamond);
		rankEffectTypes.Add(Rank.Type.Diamond2, Effect.Type.RankDiamond);
		rankEffectTypes.Add(Rank.Type.Diamond1, Effect.Type.RankDiamond);
		rankEffectTypes.Add(Rank.Type.MillenniumStar3, Effect.Type.RankMillenniumStar);
		rankEffectTypes.Add(Rank.Type.MillenniumStar2, Effect.Type.RankMillenniumStar);
		rankEffectTypes.Add(Rank.Type.MillenniumStar1, Effect.Type.RankMillenniumStar);
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		// trainingManager is not in this check; SetTraining checks it itself.
		if (stageManager == null || turnManager == null || gameWnd == null || userManager == null || challengeManager == null || unitManager == null || effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		int num = respond.PopInt();
		// 2 is the value of SubType.Error. Any other value, including 0 and 1, goes through the
		// same start-up path.
		if (num == 2)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		// Fields are popped in the sender's order: the first-moving account, then the first-order
		// leader's id and type, then the second-order leader's id and type.
		int account = respond.PopInt();
		int firstOrderLeaderId = respond.PopInt();
		int firstOrderLeaderType = respond.PopInt();
		int secondOrderLeaderId = respond.PopInt();
		int secondOrderLeaderType = respond.PopInt();
		stageManager.Change(Stage.Type.Game);
		turnManager.InitTurn();
		SetTurnOrder(account);
		SetLeaders(account, firstOrderLeaderId, firstOrderLeaderType, secondOrderLeaderId, secondOrderLeaderType);
		SetChallenge();
		SetTraining();
		userManager.SetState(userManager.MyAccount, User.State.StateGame);
		if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameTraining");
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeTry)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameTry");
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameChallenge");
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeAI)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameAI");
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeNormal)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameNormal");
		}
		else if (stageManager.TheGameType == StageManager.GameType.TypeFriendlyMatch)
		{
			MonoSingleton<GA>.Instance.LogScreen("GameFriendlyMatch");
		}
	}

	private void SetTurnOrder(int account)
	{
		// Example: if the popped account is MyAccount, the local user is First and the opponent
		// Second. Any other value, not only the opponent's account, gives the reverse.
		if (account == userManager.MyAccount)
		{
			userManager.SetTurnOrder(userManager.MyAccount, User.TurnOrder.First);
			userManager.SetTurnOrder(userManager.OpponentAccount, User.TurnOrder.Second);
		}
		else
		{
			userManager.SetTurnOrder(userManager.MyAccount, User.TurnOrder.Second);
			userManager.SetTurnOrder(userManager.OpponentAccount, User.TurnOrder.First);
		}
	}

	private void SetLeaders(int account, int firstOrderLeaderId, int firstOrderLeaderType, int secondOrderLeaderId, int secondOrderLeaderType)
	{
		// The first-order leader belongs to whoever moves first, so when the opponent moves first
		// the pairs are swapped. The second-order leader then spawns at the local leader map index
		// and the first-order one at the opponent's. SetLeaderName always receives the opponent's
		// leader id.
		if (account == userManager.MyAccount)
		{
			SetLeader((Identifier.Type)firstOrderLeaderType, userManager.MyAccount, MapManager.GetLeaderMapIndex(Identifier.Team.My), firstOrderLeaderId);
			SetLeader((Identifier.Type)secondOrderLeaderType, userManager.OpponentAccount, MapManager.GetLeaderMapIndex(Identifier.Team.Opponent), secondOrderLeaderId);
			SetLeaderName(secondOrderLeaderId);
		}
		else
		{
			SetLeader((Identifier.Type)secondOrderLeaderType, userManager.MyAccount, MapManager.GetLeaderMapIndex(Identifier.Team.My), secondOrderLeaderId);
			SetLeader((Identifier.Type)firstOrderLeaderType, userManager.OpponentAccount, MapManager.GetLeaderMapIndex(Identifier.Team.Opponent), firstOrderLeaderId);
			SetLeaderName(firstOrderLeaderId);
		}
	}

	private void SetLeader(Identifier.Type type, int account, int mapIndex, int id)
	{
		// Each failed lookup logs and returns, so a unit without an Ability gets no label, no rank
		// effect and no collider change.
		Identifier identifier = unitManager.CreateUnit(type, account, mapIndex, id);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Ability ability = unitManager.FindAbility(identifier.Id);
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		RemoveTeamMark(identifier);
		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
		gameWnd.TheFieldUnitWnd.SetActive(identifier.Id, false);
		// The effect uses the rank tier of the account passed in, so each leader shows its own
		// owner's rank.
		CreateRankEffect(account, identifier);
		BoxCollider componentInChildren = identifier.GetComponentInChildren<BoxCollider>();
		if (componentInChildren == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// Moving the collider's center down 0.2 local units while raising its transform 0.2 world
		// units lifts the collider's object and its children. At unit scale with no rotation, the
		// collider volume stays where it was.
		componentInChildren.center += Vector3.down * 0.2f;
		componentInChildren.transform.position += Vector3.up * 0.2f;
	}

	private void RemoveTeamMark(Identifier identifier)
	{
		// Only direct children are visited, and within each one GetComponentInChildren searches
		// that child's subtree. The first Roll found is destroyed and the loop stops. Unity defers
		// Destroy to the end of the frame.
		foreach (Transform item in identifier.transform)
		{
			Roll componentInChildren = item.GetComponentInChildren<Roll>();
			if (!(componentInChildren == null))
			{
				Object.Destroy(componentInChildren.gameObject);
				break;
			}
		}
	}

	private void CreateRankEffect(int account, Identifier identifier)
	{
		// A tier missing from rankEffectTypes gets no effect and is logged; when the table is
		// empty, this applies to every tier.
		Rank.Type type = userManager.Rank.Type(account);
		if (!rankEffectTypes.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// The effect is parented to the leader's transform, so the localPosition set below puts it
		// 0.3 units up in the leader's local space.
		Effect effect = effectManager.Create(rankEffectTypes[type], identifier.transform, null, true, true);
		if (effect == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			effect.transform.localPosition = Vector3.up * 0.3f;
		}
	}

	private void SetLeaderName(int id)
	{
		// AI, Normal and FriendlyMatch games keep whatever opponent name is already stored. All
		// other game types take the name from the spawned opponent leader.
		if (stageManager.TheGameType == StageManager.GameType.TypeAI || stageManager.TheGameType == StageManager.GameType.TypeNormal || stageManager.TheGameType == StageManager.GameType.TypeFriendlyMatch)
		{
			return;
		}
		Identifier identifier = unitManager.Id.Find(id);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			userManager.SetName(userManager.OpponentAccount, identifier.GetName());
			gameWnd.TheQuantityInfoWnd.SetNameLabel(userManager.GetName(userManager.OpponentAccount));
			gameWnd.TheQuantityInfoWnd.SetOpponentNation(userManager.GetNation(userManager.OpponentAccount));
		}
	}

	private void SetChallenge()
	{
		if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
		{
			challengeManager.DeploymentMyEntitys();
			challengeManager.DeploymentOpponentEntitys();
			challengeManager.DeploymentNeutralityItems();
			challengeManager.SetLeaderHealth();
		}
	}

	private void SetTraining()
	{
		// Do's guard does not cover trainingManager, so this check is the only one protecting
		// these calls.
		if (!(userManager == null) && !(trainingManager == null) && stageManager.TheGameType == StageManager.GameType.TypeTraining)
		{
			trainingManager.DeploymentMyEntitys();
			trainingManager.DeploymentOpponentEntitys();
			trainingManager.SetLeaderHealth();
		}
	}
}
