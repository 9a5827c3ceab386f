/*
 * Rebuilds a match already in progress on the client from a server resume packet. Init and InitWnd
 * look up the managers and windows first; Do then branches on the packet's leading sub-type. Start
 * only marks the stage as resuming, Error shows a message, and Data runs DoData, which reads the
 * rest of the packet in one fixed sequence of sections. The sections are hand cards, turn, card
 * counts, buffs, own units, opponent units, suspended units and items, so each helper must pop
 * exactly the fields of its own section. The shared ResumeBuffs object holds the buff section read
 * in DoData and hands it to each unit as that unit is rebuilt, and it is cleared at the end.
 */
using UnityEngine;
using System.Collections.Generic;



public class ReceiveActionResume : ReceiveAction
{
	/// <summary>
	/// The first int of the packet is compared with these values, which are 0, 1 and 2 by
	/// declaration order, so reordering them changes how packets are read.
	/// </summary>
	public enum SubType
	{
		Start,
		Data,
		Error,
	}



	private StageManager stageManager = null;
	private UnitManager unitManager = null;


	private BusyWnd busyWnd = null;
	private MessageWnd messageWnd = null;
	private GameWnd gameWnd = null;
	private LobbyWnd lobbyWnd = null;

	private MapManager mapManager = null;
	private UserManager userManager = null;
	private ItemManager itemManager = null;
	private TurnManager turnManager = null;
	private ItemAcquireManager itemAcquireManager = null;

	/// <summary>
	/// Created with the receiver and wired up in Init; they carry data from one part of DoData to
	/// the next.
	/// </summary>
	private ResumeBuffs resumeBuffs = new ResumeBuffs();
	private ResumeStaySkills resumeStaySkills = new ResumeStaySkills();
	private ResumeSuspends resumeSuspends = new ResumeSuspends();



	/// <summary>
	/// Looks up each manager by name and stops at the first missing one with a numbered log. Every
	/// later field is then left null, including itemAcquireManager, so Do's null check rejects
	/// every packet.
	/// </summary>
	public override void Init()
	{
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if(stageManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
		if(itemManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if(turnManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		itemAcquireManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemAcquireManager>("ItemAcquireManager");
		if(itemAcquireManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(7); return; }


		// Reached only when all seven lookups succeeded, so the helpers never get null managers
		// from here.
		resumeBuffs.Init(unitManager, itemManager);
		resumeStaySkills.Init();
		resumeSuspends.Init(unitManager, turnManager);
	}

	/// <summary>
	/// Busy and Message windows are taken from TopWnd with Find, and the Game and Lobby windows
	/// with FindChild; the method stops at the first one missing.
	/// </summary>
	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if(messageWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if(lobbyWnd == null){ MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
	}

	public override void Do(SP2Packet respond)
	{
		if(stageManager == null || busyWnd == null || messageWnd == null || gameWnd == null || unitManager == null || mapManager == null || userManager == null || itemManager == null || lobbyWnd == null || itemAcquireManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Runs before the sub-type is read, so the busy indicator is hidden for every sub-type,
		// including unknown ones.
		if(busyWnd.IsShow() == true) busyWnd.Hide();

		// Only the Data branch reads further; Start and Error carry nothing more in this handler.
		int subType = respond.PopInt();
		if(subType == (int)SubType.Start)
		{
			// DoData clears this flag again when the board data arrives.
			stageManager.Resume = true;
			lobbyWnd.TheState = LobbyWnd.State.None;
		}
		else if(subType == (int)SubType.Data)
		{
			DoData(respond);
		}
		else if(subType == (int)SubType.Error)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionResume_Do), MessageWnd.Type.Ok, null, null);
		}
		else
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}
	}



	/// <summary>
	/// Order matters because every helper pops from the same packet. Moving a call, or making a
	/// helper read more or fewer fields, shifts every later section.
	/// </summary>
	private void DoData(SP2Packet respond)
	{
		stageManager.Resume = false;

		HandCards(respond);
		Turn(respond);
		// Runs after the hand and turn are restored and before the card counts and units are read.
		gameWnd.TheStartCardWnd.StartPlay();

		SetActiveLeaderUI(Identifier.Team.My);
		SetActiveLeaderUI(Identifier.Team.Opponent);

		CardQuantities(respond);

		// Reads the buff section before any unit is deployed, so each deployment below and
		// BuffLeaders can hand buffs to their units.
		resumeBuffs.Add(respond);
		FieldUnits(respond);
		FieldOpponentUnits(respond);
		SuspendUnits(respond);
		FieldItems(respond);
		
		// Leaders get their buffs only after all unit sections have been read.
		BuffLeaders();

		// Picks the music by offset from BGMGameDarkForest: map type 0 plays that entry, and map
		// type 2 plays the entry two places after it.
		MonoSingleton<SoundManager>.Instance.Play((Sound.Type)(Sound.Type.BGMGameDarkForest + (int)mapManager.TheMapLoader.MapType));

		// Empties the collected buffs so they do not carry into a later resume.
		resumeBuffs.Clear();
	}

	/// <summary>
	/// Converts the team to its leader's map index, finds the unit standing there and enables its
	/// field UI. If no unit is found it only logs the error.
	/// </summary>
	private void SetActiveLeaderUI(Identifier.Team team)
	{
		if(unitManager == null || gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		int mapIndex = MapManager.GetLeaderMapIndex(team);
		Identifier tempUnit = unitManager.MapIndex.Find(mapIndex);
		if(tempUnit == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		gameWnd.TheFieldUnitWnd.SetActive(tempUnit.Id, true);
	}

	/// <summary>
	/// Reads account, turn count, max cost and elapsed time in that order.
	/// </summary>
	private void Turn(SP2Packet respond)
	{
		int account = respond.PopInt();
		int count   = respond.PopInt();
		int maxCost = respond.PopInt();
		int elapsed = respond.PopInt();

		// Set to one below the packet count before Turn is called; a count of 5 leaves TheTurn at
		// 4 going into the call.
		turnManager.TheTurn = count - 1;
		turnManager.Turn(account, null, maxCost);

		// Input is enabled only when the turn belongs to this client's account and is disabled for
		// any other account.
		if(account == userManager.MyAccount)
		{
			gameWnd.TheDisableFrameWnd.OperatingDisable(false);
		}
		else
		{
			gameWnd.TheDisableFrameWnd.OperatingDisable(true);
		}

		gameWnd.TheTimeWnd.SetLapsedTime(elapsed);
	}

	/// <summary>
	/// Each entry holds five ints per account: hand, grave, grave_all and mana come after the
	/// account id.
	/// </summary>
	private void CardQuantities(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			int account     = respond.PopInt();
			int hand        = respond.PopInt();
			int grave       = respond.PopInt();
			int grave_all   = respond.PopInt();
			int mana        = respond.PopInt();

			// With grave_all 6, hand 5 and grave 2 this gives 24 - 13 = 11. If the three add up to
			// more than 24, for example 30, the result is clamped to 0.
			int stack = 24 - grave_all - hand - grave;
			if(stack < 0) stack = 0;

			// Mana is stored first, and the labels read it back through GetMana.
			userManager.SetMana(account, mana);

			// Any account other than this client's is shown on the opponent side. The grave label
			// shows grave_all, not grave.
			if(account == userManager.MyAccount)
			{
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyGrave, grave_all.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyHand, hand.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyStack, stack.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyMana, userManager.GetMana(account).ToString());
				gameWnd.TheDisableFrameWnd.UpdateMana();
			}
			else
			{
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentGrave, grave_all.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentHand, hand.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentStack, stack.ToString());
				gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentMana, userManager.GetMana(account).ToString());
			}
		}
	}

	/// <summary>
	/// Every hand entry is created under this client's account, and each entry is an id followed by
	/// a type.
	/// </summary>
	private void HandCards(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			int id              = respond.PopInt();
			Identifier.Type type  = (Identifier.Type)respond.PopInt();

			CreateUnit(userManager.MyAccount, id, type);
			gameWnd.TheHandCardWnd.Load(id);
		}
	}

	/// <summary>
	/// An id of 0 creates nothing, but the caller has already popped that entry, so the packet
	/// stays in step. The unit is created at map index -1, hidden, and put in the Hand state.
	/// </summary>
	private void CreateUnit(int theAccount, int theId, Identifier.Type type)
	{
		if(theId == 0) return;

		Identifier unit = unitManager.CreateUnit(type, theAccount, -1, theId);
		if(unit == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		MonoSingleton<UtilManager>.Instance.SetActiveObject(unit.transform, false);
		unit.TheState = Identifier.State.Hand;
	}

	private void FieldUnits(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			DeploymentUnit(respond);
		}
	}

	/// <summary>
	/// Pops all fourteen fields before any early return, so a failed unit does not misalign later
	/// sections. A unit that already exists with this id, such as one created by HandCards, is
	/// reused; otherwise one is created with pack as its type at mapIndex.
	/// </summary>
	private void DeploymentUnit(SP2Packet respond)
	{
		int account     = respond.PopInt();
		int id       = respond.PopInt();
		int pack = respond.PopInt();
		int att         = respond.PopInt();
		int hp          = respond.PopInt();
		int move        = respond.PopInt();
		// Both map indices pass through FakeMapIndex before they are used for creation or stored
		// as the departure.
		int mapIndex    = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		int departure   = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		bool acting_a   = respond.PopBool();
		bool acting_m   = respond.PopBool();
		bool acting_s   = respond.PopBool();
		int mana        = respond.PopInt();
		int energy      = respond.PopInt();
		int skill       = respond.PopInt();


		Identifier identifier = unitManager.Id.Find(id);
		if(identifier == null) identifier = unitManager.CreateUnit((Identifier.Type)pack, account, mapIndex, id);
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Buffs and the stay skill are handed over before the current stats below are overwritten
		// with the packet's values.
		resumeBuffs.Do(identifier);
		resumeStaySkills.Do(identifier, skill);
		identifier.DepartureMapIndex = departure;

		Ability ability = identifier.GetComponent<Ability>();
		if(ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// InitActing resets the acting set, then each action the packet marks false is removed.
		ability.InitActing();
		if(acting_a == false) ability.Acting.Remove(AbilityActing.ActingType.Attack);
		if(acting_m == false) ability.Acting.Remove(AbilityActing.ActingType.Move  );
		if(acting_s == false) ability.Acting.Remove(AbilityActing.ActingType.Skill );

		ability.CurrentAttack = att;
		ability.CurrentHealth = hp;
		ability.CurrentMove   = move;
		ability.CurrentMana   = mana;

		// Energy is reset to the packet value. Units without a Skill component read the value but
		// do not use it.
		Skill identifierSkill = identifier.GetComponent<Skill>();
		if(identifierSkill != null)
		{
			identifierSkill.ClearEnergy();
			identifierSkill.AddEnergy(energy);
		}

		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);

		// The label colour compares current attack with base attack: equal is white, higher is
		// green and lower is red. For example, base 3 with current 5 shows green.
		if(ability.CurrentAttack == ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white);
		else if(ability.CurrentAttack > ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green);
		else if(ability.CurrentAttack < ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red);
		gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
	}

	private void FieldOpponentUnits(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			DeploymentUnitOpponent(respond);
		}
	}

	/// <summary>
	/// Carries only seven fields; opponent units get no move, departure, mana, energy or acting
	/// flags, so their acting set stays as InitActing leaves it.
	/// </summary>
	private void DeploymentUnitOpponent(SP2Packet respond)
	{
		int account     = respond.PopInt();
		int id          = respond.PopInt();
		int pack        = respond.PopInt();
		int att         = respond.PopInt();
		int hp          = respond.PopInt();
		int mapIndex    = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		int skill       = respond.PopInt();

		Identifier identifier = unitManager.Id.Find(id);
		if(identifier == null) identifier = unitManager.CreateUnit((Identifier.Type)pack, account, mapIndex, id);
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		resumeBuffs.Do(identifier);
		resumeStaySkills.Do(identifier, skill);

		Ability ability = identifier.GetComponent<Ability>();
		if(ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		ability.InitActing();
		ability.CurrentAttack = att;
		ability.CurrentHealth = hp;
		
		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
		gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
		gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);

		if(ability.CurrentAttack == ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white);
		else if(ability.CurrentAttack > ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green);
		else if(ability.CurrentAttack < ability.Attack) gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red);
		gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
	}

	private void SuspendUnits(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			DeploymentUnitSuspend(respond);
		}
	}

	/// <summary>
	/// A new suspended unit is placed at the next inactive map index, not at a position from the
	/// packet. Buffs go to the unit found by the source id, not to this unit.
	/// </summary>
	private void DeploymentUnitSuspend(SP2Packet respond)
	{
		int account     = respond.PopInt();
		int id       = respond.PopInt();
		int pack = respond.PopInt();
		int att         = respond.PopInt();
		int hp          = respond.PopInt();
		int move        = respond.PopInt();
		int source      = respond.PopInt();


		Identifier identifier = unitManager.Id.Find(id);
		if(identifier == null) identifier = unitManager.CreateUnit((Identifier.Type)pack, account, unitManager.GetNextInactiveMapIndexer(), id);
		if(identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		resumeSuspends.Do(identifier, source);
		resumeBuffs.Do(unitManager.Id.Find(source));
		
		// The unit is hidden and set to Suspend, and it gets a label but no attack sprite or
		// position.
		MonoSingleton<UtilManager>.Instance.SetActiveObject(identifier.transform, false);
		identifier.TheState = Identifier.State.Suspend;

		Ability ability = identifier.GetComponent<Ability>();
		if(ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		ability.CurrentAttack = att;
		ability.CurrentHealth = hp;
		ability.CurrentMove = move;

		gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
	}

	private void FieldItems(SP2Packet respond)
	{
		int size = respond.PopInt();
		for(int i = 0; i < size; ++i)
		{
			DeploymentItem(respond);
		}
	}

	/// <summary>
	/// Reads five fields per item, and the bool chooses between the My team and the Opponent team.
	/// </summary>
	private void DeploymentItem(SP2Packet respond)
	{
		int id       = respond.PopInt();
		int type        = (int)respond.PopInt();
		bool my         = respond.PopBool();
		int mapIndex    = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		int live        = respond.PopInt();

		Identifier.Team team = Identifier.Team.Opponent;
		if(my == true) team = Identifier.Team.My;

		Item item = itemManager.Create((Identifier.Type)type, mapIndex, team, id);
		if(item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Live is set from the packet before the team marks are hidden and before AcquireItemEnt
		// runs.
		item.Live = live;
		Skill.SetInactiveOppositeItemTeamMark(item.gameObject, team);
		AcquireItemEnt(item, type, mapIndex, live, team);
	}

	/// <summary>
	/// Only ItemEnt items are handled, and only when a unit of the other team stands at the item's
	/// map index. That index is registered with itemAcquireManager with 2, the item acquires the
	/// unit, and Live is assigned again after Acquire so the packet's value is what stays.
	/// </summary>
	private void AcquireItemEnt(Item item, int type, int mapIndex, int live, Identifier.Team team)
	{
		if(type != (int)Identifier.Type.ItemEnt) return;

		Identifier identifier = unitManager.MapIndex.Find(mapIndex);
		if(identifier == null) return;
		if(identifier.TheTeam == team) return;

		itemAcquireManager.Add(mapIndex, 2);

		item.Acquire(identifier);

		item.Live = live;
	}

	/// <summary>
	/// Goes through every identifier, skips null entries and non-leaders, and hands the collected
	/// buffs to each leader.
	/// </summary>
	private void BuffLeaders()
	{
		Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
		while(enumerator.MoveNext())
		{
			Identifier identifier = enumerator.Current.Value;
			if(identifier == null) continue;
			if(identifier.IsLeader() == false ) continue;
			resumeBuffs.Do(identifier);
		}
	}
}
