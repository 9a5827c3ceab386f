/*
 * Loads one training level's table and serves it to the derived level class. Init looks up the
 * managers and the game window, then SetType sets trainingLevel, LoadXml reads the table, AddTurns
 * fills the turn dictionary, and each turn is initialised before OnInit runs. Play resets every
 * turn before OnPlay, and Update passes the current turn number to OnUpdate. The deployment
 * methods create units or items from the table's entity lists, and the getters read mana, rewards
 * and opponent card ids from the same table.
 */
using UnityEngine;
using System.Collections.Generic;

//***********************************************************
// Training
// 연습 게임 하나. TrainingManager 가 레벨마다 하나씩 만들고 (Training01..11),
// InitWnd 때 Init, 게임이 시작되면 Play, 매 프레임 Update 를 부른다.
// 배치/마나/보상은 연습 데이터 (x/tr/xtraining<레벨 두 자리>) 를 읽는다.
// 턴 진행은 턴 번호(TurnManager.TheTurn)마다의 TrainingTurn 이 맡는다.
//***********************************************************
public abstract class Training
{
	//***********************************************************
	// Fields
	//***********************************************************

	private const string XmlName = "x/tr/xtraining";

	/// <summary>
	/// Must be set by SetType before LoadXml, because it forms the two-digit suffix of the table
	/// name.
	/// </summary>
	protected int trainingLevel = 0;
	protected GameWnd gameWnd = null;
	/// <summary>
	/// Keyed by turn number. Derived classes fill it in AddTurns, and the base class calls Init and
	/// Reset on every entry.
	/// </summary>
	protected Dictionary<int, TrainingTurn> turns = new Dictionary<int, TrainingTurn>();

	/// <summary>
	/// After LoadXml this is not null: a failed load is replaced by an empty XmlTraining.
	/// </summary>
	private XmlTraining xml = null;

	private AssetBundleLoader assetBundleLoader = null;
	private UnitManager unitManager = null;
	private UserManager userManager = null;
	private TurnManager turnManager = null;
	private ItemManager itemManager = null;

	//***********************************************************
	// Abstract
	//***********************************************************

	protected abstract void SetType();
	protected abstract void AddTurns();
	protected abstract void OnInit();
	protected abstract void OnPlay();
	protected abstract void OnUpdate(int turn);

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		// Each lookup logs its own code from 1 to 7 and stops Init at the first one missing, so in
		// that case SetType, the table and the turns are never set up.
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (turnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if (itemManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }

		// SetType must run before LoadXml because the file name is built from trainingLevel.
		SetType();
		LoadXml();

		AddTurns();
		foreach (KeyValuePair<int, TrainingTurn> turn in turns)
		{
			turn.Value.Init();
		}

		OnInit();
	}

	private void LoadXml()
	{
		// Example: trainingLevel 1 formats as "01" and loads x/tr/xtraining01; level 11 loads
		// x/tr/xtraining11.
		xml = assetBundleLoader.LoadXml<XmlTraining>(XmlName + trainingLevel.ToString("00"));
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(trainingLevel);
			// The level number is logged and an empty table is used, so later reads get default
			// values instead of failing on null.
			xml = new XmlTraining();
		}
	}

	public void Play()
	{
		// Every turn is reset before OnPlay, so the level's start runs on freshly reset turns.
		foreach (KeyValuePair<int, TrainingTurn> turn in turns)
		{
			turn.Value.Reset();
		}

		OnPlay();
	}

	public void Update()
	{
		// Does nothing until Init has found the TurnManager.
		if (turnManager == null) { return; }

		OnUpdate(turnManager.TheTurn);
	}

	// 게임 결과가 나왔는가?
	protected bool IsGameResult()
	{
		if (userManager == null) { return false; }

		// True once my account's user state is StateGameResult.
		return userManager.GetState(userManager.MyAccount) == User.State.StateGameResult;
	}

	//***********************************************************
	// Deployment
	//***********************************************************

	public void DeploymentMyEntitys()
	{
		if (userManager == null) { return; }

		// My entities go to MyAccount and team My; the opponent's entities go to OpponentAccount
		// and team Opponent.
		foreach (XmlChallenge.EntityData entityData in xml.myEntityDatas)
		{
			Deployment(entityData, userManager.MyAccount, Identifier.Team.My);
		}
	}

	public void DeploymentOpponentEntitys()
	{
		if (userManager == null) { return; }

		foreach (XmlChallenge.EntityData entityData in xml.opponentEntityDatas)
		{
			Deployment(entityData, userManager.OpponentAccount, Identifier.Team.Opponent);
		}
	}

	private void Deployment(XmlChallenge.EntityData entityData, int account, Identifier.Team team)
	{
		// The type number chooses the path: values below Identifier.Type.Max become units owned by
		// the account, and anything at or above becomes an item placed for the team.
		if (entityData.type < (int)Identifier.Type.Max)
		{
			DeploymentUnit(entityData, account);
		}
		else
		{
			DeploymentItem(entityData, team);
		}
	}

	private void DeploymentUnit(XmlChallenge.EntityData entityData, int account)
	{
		if (unitManager == null || userManager == null || gameWnd == null) { return; }

		// The table's id is passed to CreateUnit together with the type, owner and tile.
		Identifier identifier = unitManager.CreateUnit((Identifier.Type)entityData.type, account, entityData.mapIndex, entityData.id);
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		Ability ability = identifier.GetComponent<Ability>();
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		ability.Init();
		// Only units owned by my account get InitActing after Init.
		if (userManager.MyAccount == account)
		{
			ability.InitActing();
		}

		Skill skill = identifier.GetComponent<Skill>();
		if (skill != null)
		{
			// Skill is optional; units without one skip this step.
			skill.Init();
		}

		// Creates the unit's field label, then sets its attack-range sprite, its attack and health
		// text, and its screen position.
		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
	}

	private void DeploymentItem(XmlChallenge.EntityData entityData, Identifier.Team team)
	{
		if (itemManager == null) { return; }

		Item item = itemManager.Create((Identifier.Type)entityData.type, entityData.mapIndex, team, entityData.id);
		if (item == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		Skill.SetInactiveOppositeItemTeamMark(item.gameObject, team);
	}

	public void SetOpponentLeaderHealth()
	{
		if (unitManager == null || gameWnd == null) { return; }

		// The opponent leader is found through the leader tile for team Opponent.
		int mapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.Opponent);
		Identifier identifier = unitManager.MapIndex.Find(mapIndex);
		if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		Ability ability = unitManager.FindAbility(identifier.Id);
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		ability.MaxHealth = xml.opponentLeaderHealth;
		// Passes the difference between the new maximum and current health. Example: a table value
		// of 30 with current health 20 passes 10; if current health is above the new maximum, the
		// amount passed is negative.
		ability.AddHealth(ability.MaxHealth - ability.CurrentHealth);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
	}

	//***********************************************************
	// Values
	//***********************************************************

	public int GetOpponentCardId(int index)
	{
		// An out-of-range index is logged and returns 0 instead of a card id.
		if (index < 0 || index >= xml.opponentCardDatas.Count)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(index);
			return 0;
		}

		return xml.opponentCardDatas[index].id;
	}

	/// <summary>
	/// These getters read the loaded table directly; after a failed load they return the defaults
	/// of an empty XmlTraining.
	/// </summary>
	public int GetMyMana()
	{
		return xml.myMana;
	}

	public int GetOpponentMana()
	{
		return xml.opponentMana;
	}

	public int GetGold()
	{
		return xml.gold;
	}

	public int GetGem()
	{
		return xml.gem;
	}
}
