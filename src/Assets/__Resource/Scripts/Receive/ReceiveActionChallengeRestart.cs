/*
 * Rebuilds the game board when the server confirms a restart. Init resolves the managers and
 * InitWnd finds GameWnd. On any code other than Error, Do clears the selector, effects and items,
 * resets units and weapons, recomputes map entrances and recreates the grid and skill effects. It
 * then reads both leaders and the turn number, resets turns and spawns the leaders. In challenge
 * mode it deploys entities, then it rebuilds the unit labels, fills the hand and starts the turn
 * for the player's own account.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionChallengeRestart : ReceiveAction
{
	private TurnManager turnManager;				//< 턴 매니저
	private UserManager userManager;				//< 유저 매니저
	private UnitManager unitManager;				//< 유닛 매니저
	private ChallengeManager challengeManager;		//< 챌린지 매니저
	private GameWnd gameWnd;						//< 게임 윈도우
	private Selector selector;						//< 셀렉터
	private EffectManager effectManager;			//< 이펙트 매니저
	private ItemManager itemManager;				//< 아이템 매니저
	private WeaponManager weaponManager;			//< 무기 매니저
	private MapManager mapManager;					//< 맵 매니저
	private StageManager stageManager;				//< 스테이지 매니저


	/// <summary>
	/// Cleared at the start of each Do and passed read-only to turnManager.Turn. This class never
	/// adds to it, so Turn gets an empty list.
	/// </summary>
	private List<int> ids = new List<int>();		//< 들어온 턴 ids

	//-----------------------------------------------------------------------
	// Initialization
	//-----------------------------------------------------------------------

	public override void Init()
	{
		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if(turnManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
		if(challengeManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
		if(selector == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if(itemManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}

		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if(weaponManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}

		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if(stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	//-----------------------------------------------------------------------
	// Member Function
	//-----------------------------------------------------------------------

	public override void Do(SP2Packet respond)
	{
		// Returns early if Init or InitWnd left any checked dependency unresolved.
		if(turnManager == null || 
		   gameWnd == null || 
		   userManager == null  ||
		   challengeManager == null || 
		   unitManager == null || 
		   itemManager == null || 
		   weaponManager == null ||
		   mapManager == null ||
		   stageManager == null) 
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		int subType = respond.PopInt();
		// Only Error aborts. Succeed and any unknown code both rebuild the board.
		if(subType == (int)SubType.Error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		ids.Clear();

		// All of the old board state is torn down and units and weapons are reinitialized before
		// any new unit is created below, so the new leaders and hand cards are not cleared away.
		selector.Stop();
		effectManager.ClearInstantiate();
		itemManager.Clear();
		selector.Clear();
		selector.Do();
		unitManager.Init();
		weaponManager.Init();
		mapManager.TheEnteranceComputer.ComputeEntrances();
		
		// Both team grid overlays are recreated after ClearInstantiate removed the previous effect
		// instances.
		effectManager.Create(Effect.Type.GridMyTeam, null, null, true, true);
		effectManager.Create(Effect.Type.GridOpponentTeam, null, null, true, true);
		
		gameWnd.TheSkillWnd.CreateEffects();

		// Packet order: first leader id, first leader type, second leader id, second leader type,
		// then the turn number.
		int firstOrderLeaderId = respond.PopInt();
		int firstOrderLeatherType = respond.PopInt();
		int secondOrderLeaderId = respond.PopInt();
		int secondOrderLeatherType = respond.PopInt();
		int turn = respond.PopInt();

		// InitTurn runs before any unit is placed, and Turn runs last, once the leaders, challenge
		// units, labels and hand exist.
		turnManager.InitTurn();
		SetLeaders(firstOrderLeaderId, firstOrderLeatherType, secondOrderLeaderId, secondOrderLeatherType);
		SetChallenge();
		SetAttackAndHealthLabel();
		SetHandCard();
		turnManager.Turn(userManager.MyAccount, ids.AsReadOnly(), turn);

		gameWnd.TheDisableFrameWnd.UpdateMana();
	}

	/// <summary>
	/// The first leader goes to the player's own account at the My team leader index. The second
	/// goes to the opponent account at the Opponent index.
	/// </summary>
	private void SetLeaders(int firstOrderLeaderId, 
	                        int firstOrderLeaderType, 
	                        int secondOrderLeaderId, 
	                        int secondOrderLeaderType)
	{
		SetLeader
		(
			(Identifier.Type)firstOrderLeaderType, 
			userManager.MyAccount, 
			MapManager.GetLeaderMapIndex(Identifier.Team.My), 
			firstOrderLeaderId
		);

		SetLeader
		(
			(Identifier.Type)secondOrderLeaderType, 
			userManager.OpponentAccount, 
			MapManager.GetLeaderMapIndex(Identifier.Team.Opponent), 
			secondOrderLeaderId
		);
	}

	/// <summary>
	/// Creates the leader unit, requires an Ability for it, removes its team mark and adjusts its
	/// collider. Any failed step logs and stops the rest.
	/// </summary>
	private void SetLeader(Identifier.Type type, int account, int mapIndex, int id)
	{
		Identifier identifier = unitManager.CreateUnit(type, account, mapIndex, id);
		if(identifier== null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		Ability ability = unitManager.FindAbility(identifier.Id);
		if(ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		RemoveTeamMark(identifier);

		BoxCollider boxCollider = identifier.GetComponentInChildren<BoxCollider>();
		if(boxCollider == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// The collider's local center moves down 0.2 while its transform moves up 0.2. With unit
		// scale and no rotation, a world center at y 0 stays at 0 and the transform ends at 0.2.
		boxCollider.center += Vector3.down * 0.2f;
		boxCollider.transform.position += Vector3.up * 0.2f;
	}

	/// <summary>
	/// Searches each direct child's subtree for a Roll component and destroys the first one found,
	/// then breaks, so at most one object is removed. Unity's Destroy takes effect at the end of
	/// the frame.
	/// </summary>
	private void RemoveTeamMark(Identifier identifier)
	{
		foreach(Transform child in identifier.transform)
		{
			Roll roll = child.GetComponentInChildren<Roll>();
			if(roll == null)
			{
				continue;
			}
		
			GameObject.Destroy(roll.gameObject);
			break;
		}
	}

	private void SetChallenge()
	{
		// Only the challenge game type deploys both teams' entities and the neutral items and sets
		// leader health. Other types keep just the two leaders.
		if(stageManager.TheGameType != StageManager.GameType.TypeChallenge)
		{
			return;
		}
		challengeManager.DeploymentMyEntitys();
		challengeManager.DeploymentOpponentEntitys();
		challengeManager.DeploymentNeutralityItems();

		challengeManager.SetLeaderHealth();
	}

	private void SetAttackAndHealthLabel()
	{
		gameWnd.TheFieldUnitWnd.RemoveAllLabel();
		gameWnd.TheAttackJudgementWnd.Clear();

		// Visits every registered identifier and skips null entries and units without an Ability.
		// The old labels and attack judgements were cleared first so none are left behind.
		Dictionary<int, Identifier>.Enumerator en = unitManager.Id.GetIdentifiers();
		while(en.MoveNext())
		{
			Identifier identifier = en.Current.Value;
			if(identifier == null)
			{
				continue;
			}
			
			Ability ability = unitManager.FindAbility(identifier.Id);
			if(ability == null)
			{
				continue;
			}
			
			gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
			gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
			gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
			gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.gameObject.transform.position);
		}

		// The opponent's name and nation come from UserManager for the opponent account.
		gameWnd.TheQuantityInfoWnd.SetNameLabel(userManager.GetName(userManager.OpponentAccount));
		gameWnd.TheQuantityInfoWnd.SetOpponentNation(userManager.GetNation(userManager.OpponentAccount));
	}

	private void SetHandCard()
	{
		gameWnd.TheHandCardWnd.ClearHands();

		// The hand is capped at three cards. With five entries only the first three become units,
		// and a failed creation stops the loop early with fewer cards.
		List<XmlTraining.cardData> data = challengeManager.GetHandCardInfo();
		int count = 0;

		foreach(XmlTraining.cardData d in data)
		{
			if(count == 3)
			{
				break;
			}

			Identifier identifier = unitManager.CreateUnit
			(
				(Identifier.Type)d.type, 
				userManager.MyAccount, 
				unitManager.GetNextInactiveMapIndexer(), 
				d.id
			);

			if(identifier == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}

			// Hand units are created at the next inactive map index, deactivated and flagged as
			// Hand before their card is loaded into the hand window.
			MonoSingleton<UtilManager>.Instance.SetActiveObject(identifier.transform, false);
			identifier.TheState = Identifier.State.Hand;

			gameWnd.TheHandCardWnd.Load(d.id);

			count++;
		}
	}

	/// <summary>
	/// Succeed = 0 and Error = 1, matching the server's int code.
	/// </summary>
	private enum SubType
	{
		Succeed,
		Error
	}

}
