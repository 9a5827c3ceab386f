/*
 * Plays the opponent team's turn as a frame-driven state machine. Change records a new state and
 * the time it was set, and Update sends each state to its handler. Once no unit on the board is
 * moving or firing, the AI gathers a weighted candidate action for every usable field unit and
 * affordable hand card. It passes these to the AIConductManager, then waits for that manager to
 * reach Sended or EndUpdate. A reply through Change(Receive), or a ten-second timeout, hands
 * control back to the conduct manager. When nothing can be done it sends ClientTurnComplete and
 * goes idle; Init must run first to find the managers the handlers use.
 */
using UnityEngine;
using System.Collections.Generic;

//***********************************************************
// AIEntityManager
// AI 상대(상대 팀)의 턴을 둔다. 사람이 쓰는 것과 같은 SendAction 으로 보낸다.
//   Change(Start)   : AI 턴이 시작됐다 (ReceiveActionAI, 연습).
//   생각             : 필드의 AI 유닛(엔티티)과 손패로 할 수 있는 행동(AIConduct)을 모두 모아
//                      AIConductManager 에 넣는다. 가장 무거운 행동을 보여 주고 보낸다.
//   Change(Receive) : 서버가 행동을 돌려줬다 (ReceiveActionMove/Attack/Skill/Summon/Magic, 연습이 보낸 것도).
//                      유닛들이 멈추면 남은 행동을 보내거나 다시 생각한다.
//   할 것이 없으면 턴을 끝낸다 (ClientTurnComplete).
//***********************************************************
public class AIEntityManager : MonoBehaviour
{
	//***********************************************************
	// Enums
	//***********************************************************

	public enum State
	{
		None = 0,
		Start,				// 턴 시작
		/// <summary>
		/// Also entered after the conduct manager reaches EndUpdate. Update keeps only this state
		/// and Start when another team is active, so OnProcessWait simply waits for the turn to
		/// come back.
		/// </summary>
		ProcessWait,		// 유닛들이 멈추길 기다린다
		ActionThink,		// 행동을 고른다
		ProcessConduct,		// 행동을 보여 주고 보낸다
		ProcessSended,		// 서버의 대답을 기다린다
		/// <summary>
		/// Lasts a single frame: Update moves straight on to ProcessReceive, and the lapse set by
		/// Change makes the ReceiveLength delay count from the reply.
		/// </summary>
		Receive,			// 서버가 대답했다
		ProcessReceive,		// 대답한 행동이 끝나길 기다린다
	}

	//***********************************************************
	// Constants
	//***********************************************************

	private const float ThinkLength = 1.0f;			// 생각하기 전에 기다리는 시간
	private const float ReceiveLength = 0.5f;		// 대답 후 기다리는 시간
	/// <summary>
	/// Once it runs out, the pending conduct is marked as an error and the conduct manager resumes
	/// at ActionRange, as it would after a reply.
	/// </summary>
	private const float ReceiveTimeout = 10.0f;		// 대답이 없으면 (에러) 포기하는 시간

	/// <summary>
	/// Hand cards have no board tile, so magic range offsets are laid around this fixed map index
	/// instead of around a unit.
	/// </summary>
	private const int MagicIndicateMapIndex = 21;	// 손패 카드의 범위 중심 (Range.GetPlayerMapIndex)

	private const int MaxLevel = 4;
	/// <summary>
	/// Noise returns a value from 0 up to (MaxLevel - level) * 20: level 1 gives 0..60, level 3
	/// gives 0..20 and level 4 always gives 0.
	/// </summary>
	private const int NoisePerLevel = 20;			// 레벨이 낮을수록 가중치가 흔들린다

	/// <summary>
	/// Attack example: attack power 3 on a leader with 2 health, before noise, gives 100 + 3 + 50 +
	/// 40 = 193. The same attack after a move loses 5, giving 188.
	/// </summary>
	private const int WeightAttack = 100;
	private const int WeightAttackAfterMove = -5;
	private const int WeightKill = 40;
	private const int WeightLeader = 50;
	private const int WeightSkillEnemy = 70;
	private const int WeightSkillTeam = 30;
	private const int WeightSkillTile = 20;
	private const int WeightSummon = 50;
	private const int WeightMagic = 45;
	private const int WeightMana = 5;
	/// <summary>
	/// Move example: a tile 2 steps nearer the human leader weighs 10 + 2 * 10 = 30, plus noise.
	/// </summary>
	private const int WeightMove = 10;
	private const int WeightMoveCloser = 10;

	//***********************************************************
	// Fields
	//***********************************************************

	private bool active = false;
	/// <summary>
	/// Noise clamps this to 1..MaxLevel, so the default 0 plays like level 1, the noisiest.
	/// </summary>
	private int level = 0;
	private State state = State.None;
	/// <summary>
	/// Time.time of the last state change. The wait, timeout and receive delays are all measured
	/// from it.
	/// </summary>
	private float lapse = 0.0f;

	private AIConductManager conductManager = new AIConductManager();

	/// <summary>
	/// The order is kept between thinks: RefreshEntities drops units that left the field and
	/// appends new ones at the end.
	/// </summary>
	private List<Identifier> entities = new List<Identifier>();	// 필드의 AI 유닛
	/// <summary>
	/// AddHand rejects repeats, so each card id appears once, in arrival order.
	/// </summary>
	private List<int> hands = new List<int>();						// AI 손패 카드 아이디

	/// <summary>
	/// Scratch center, overwritten by each ComputeMapIndexes call.
	/// </summary>
	private Coordinate coordinateCenter = new Coordinate();

	private UserManager userManager = null;
	private UnitManager unitManager = null;
	private TurnManager turnManager = null;
	private BuffManager buffManager = null;
	private MapManager mapManager = null;
	private SendActionManager sendActionManager = null;

	//***********************************************************
	// Properties
	//***********************************************************

	public bool Active { get { return active; } set { active = value; } }
	public int Level { set { level = value; } }

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		// Each lookup stops Init on failure. That leaves later managers null, the conduct manager
		// uninitialised and Clear not run.
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if (turnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (buffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		conductManager.Init();

		Clear();
	}

	public void Clear()
	{
		conductManager.Clear();
		entities.Clear();
		hands.Clear();
		state = State.None;
	}

	public void Change(State theState)
	{
		if (active == false) { return; }

		// 보낸 행동의 대답만 기다린다. 연습이 상대 대신 보낸 행동(마법, 소환)의 대답은 AI 턴을 이어 간다.
		if (theState == State.Receive && state != State.ProcessSended
			&& (state != State.None || turnManager == null || turnManager.ActiveTeam != Identifier.Team.Opponent)) { return; }

		// Receive passes the filter only while a sent action awaits its answer, or while idle
		// during the opponent's turn. Any other Receive leaves state and lapse untouched.
		state = theState;
		lapse = Time.time;
	}

	// 엔티티가 다른 유닛으로 바뀌었다 (늑대인간 변신).
	public void Change(Identifier from, Identifier to)
	{
		// The replacement keeps the same list position, so the order of units is kept; an unknown
		// from is ignored.
		int index = entities.IndexOf(from);
		if (index < 0) { return; }

		entities[index] = to;
	}

	// AI 손패에 카드가 들어왔다 (ReceiveActionAI). 카드는 손패 유닛으로 만들어져 있다.
	public void AddHand(int playerNumber, int cardId)
	{
		if (hands.Contains(cardId) == true) { return; }

		hands.Add(cardId);
	}

	// 손패에서 나갔다 (소환, 마법).
	public void RemoveHand(int id)
	{
		// Removing an id that is not present does nothing.
		hands.Remove(id);
	}

	void Update()
	{
		// Nothing runs while inactive, idle, or when Init failed before finding the TurnManager.
		if (active == false || state == State.None || turnManager == null) { return; }

		// 턴이 넘어갔다.
		if (state != State.Start && state != State.ProcessWait && turnManager.ActiveTeam != Identifier.Team.Opponent)
		{
			// If the turn leaves the opponent in the middle of acting, the AI drops to idle. A
			// later Start is needed to resume.
			state = State.None;
			return;
		}

		if (state == State.Start)
		{
			OnStart();
		}
		else if (state == State.ProcessWait)
		{
			OnProcessWait();
		}
		else if (state == State.ActionThink)
		{
			OnActionThink();
		}
		else if (state == State.ProcessConduct)
		{
			OnProcessConduct();
		}
		else if (state == State.ProcessSended)
		{
			OnProcessSended();
		}
		else if (state == State.Receive)
		{
			// Passing through this state takes one frame, giving the ProcessReceive delay its
			// starting point.
			state = State.ProcessReceive;
		}
		else if (state == State.ProcessReceive)
		{
			OnProcessReceive();
		}
	}

	private void OnStart()
	{
		// Empties the conduct manager before the first think of a turn.
		conductManager.Clear();

		lapse = Time.time;
		state = State.ProcessWait;
	}

	private void OnProcessWait()
	{
		// All three checks must pass on the same frame: the ThinkLength delay has passed, the
		// opponent is still active, and no unit is busy.
		if (Time.time - lapse < ThinkLength) { return; }
		if (turnManager.ActiveTeam != Identifier.Team.Opponent) { return; }
		if (IsBusy() == true) { return; }

		state = State.ActionThink;
	}

	private void OnActionThink()
	{
		// If no unit or card yields a candidate (for example, no field units and no affordable
		// cards), the turn is ended right away.
		AddConducts();

		if (conductManager.Empty() == true)
		{
			SendTurnComplete();
			state = State.None;
			return;
		}

		// Starting the conduct manager at ActionAddSends begins its pass over the candidates just
		// added.
		conductManager.Change(AIConductManager.State.ActionAddSends);
		state = State.ProcessConduct;
	}

	private void OnProcessConduct()
	{
		// Ticks the conduct manager once per frame. Sended starts the reply timeout, and EndUpdate
		// goes back to waiting and then thinking again.
		conductManager.OnUpdate();

		if (conductManager.TheState == AIConductManager.State.Sended)
		{
			lapse = Time.time;
			state = State.ProcessSended;
		}
		else if (conductManager.TheState == AIConductManager.State.EndUpdate)
		{
			lapse = Time.time;
			state = State.ProcessWait;
		}
	}

	private void OnProcessSended()
	{
		// Keeps waiting until ReceiveTimeout seconds pass since the send. A reply before then
		// moves the state away through Change.
		if (Time.time - lapse < ReceiveTimeout) { return; }

		// 대답이 없다: 이 유닛/카드는 이번 턴에 다시 고르지 않는다.
		conductManager.AddErrorId();
		conductManager.Change(AIConductManager.State.ActionRange);
		state = State.ProcessConduct;
	}

	private void OnProcessReceive()
	{
		// Waits ReceiveLength seconds after the reply and until the resulting animations stop.
		if (Time.time - lapse < ReceiveLength) { return; }
		if (IsBusy() == true) { return; }

		// 남은 행동을 보낸다. 없으면 다시 생각한다.
		conductManager.Change(AIConductManager.State.ActionRange);
		state = State.ProcessConduct;
	}

	private void SendTurnComplete()
	{
		// Logs and sends nothing if Init never found the SendActionManager.
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		sendActionManager.Do(ClientPacketID.ClientTurnComplete);
	}

	// 움직이거나 스킬/마법을 쓰는 중인 유닛이 있는가?
	private bool IsBusy()
	{
		// Scans every identifier, on both teams and of every kind. Any unit still moving or firing
		// a skill or magic counts as busy.
		Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
		while (enumerator.MoveNext())
		{
			Identifier identifier = enumerator.Current.Value;
			if (identifier == null) { continue; }

			ActionManager actionManager = identifier.GetComponent<ActionManager>();
			if (actionManager != null && actionManager.IsAction() == true) { return true; }

			Skill skill = identifier.GetComponent<Skill>();
			if (skill != null && skill.IsFiring() == true) { return true; }

			Magic magic = identifier.GetComponent<Magic>();
			if (magic != null && magic.IsFiring() == true) { return true; }
		}

		return false;
	}

	//***********************************************************
	// Conducts
	//***********************************************************

	private void AddConducts()
	{
		// Field units are added before hand cards.
		RefreshEntities();

		foreach (Identifier entity in entities)
		{
			AddEntityConducts(entity);
		}

		foreach (int id in hands)
		{
			AddHandConducts(id);
		}
	}

	// 필드의 AI 유닛을 순서대로 둔다 (죽은 유닛은 빼고, 새 유닛은 뒤에 붙인다).
	private void RefreshEntities()
	{
		// Removes null entries and units no longer on the field or no longer on the opponent team,
		// such as dead units.
		entities.RemoveAll(x => x == null || x.TheState != Identifier.State.Field || x.TheTeam != Identifier.Team.Opponent);

		Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
		while (enumerator.MoveNext())
		{
			Identifier identifier = enumerator.Current.Value;
			if (identifier == null) { continue; }
			if (identifier.TheKind != Identifier.Kind.Unit) { continue; }
			if (identifier.TheState != Identifier.State.Field) { continue; }
			if (identifier.TheTeam != Identifier.Team.Opponent) { continue; }
			// The Contains check keeps one entry per unit. Only units on the field and on the
			// opponent team are appended.
			if (entities.Contains(identifier) == true) { continue; }

			entities.Add(identifier);
		}
	}

	private void AddEntityConducts(Identifier entity)
	{
		// Units without an Ability or Acting offer nothing. Attack and skill come from the current
		// tile; moves are only for unmoved non-leaders.
		Ability ability = unitManager.FindAbility(entity.Id);
		if (ability == null || ability.Acting == null) { return; }

		if (ability.Acting.IsActingType(AbilityActing.ActingType.Attack) == true)
		{
			AddAttackConducts(entity, ability, entity.MapIndex, null);
		}

		if (ability.Acting.IsActingType(AbilityActing.ActingType.Skill) == true)
		{
			AddSkillConducts(entity, ability);
		}

		if (ability.Acting.IsActingType(AbilityActing.ActingType.Move) == true && entity.IsLeader() == false && entity.Moved() == false)
		{
			AddMoveConducts(entity, ability);
		}
	}

	// move 가 있으면 그 타일로 옮긴 다음의 공격
	private void AddAttackConducts(Identifier entity, Ability ability, int mapIndex, AIConduct move)
	{
		// Needs attack coordinates, at least 1 attack left and a buff state that allows attacking.
		// mapIndex may be a tile the unit has not moved to yet.
		IList<Coordinate> coordinates = ability.GetAttackCoordinates();
		if (coordinates == null) { return; }
		if (ability.CurrentAttack < 1) { return; }
		if (buffManager.IsCanAttack(entity.Id) == false) { return; }

		RangeAttack rangeAttack = entity.GetComponent<RangeAttack>();
		if (rangeAttack == null) { return; }

		foreach (int targetMapIndex in ComputeMapIndexes(coordinates, mapIndex))
		{
			Identifier target = unitManager.MapIndex.Find(targetMapIndex);
			if (target == null) { continue; }
			if (target.TheTeam == entity.TheTeam || target.TheState != Identifier.State.Field) { continue; }

			if (move == null)
			{
				// From the current tile, the shown RangeAttack marks decide. For a tile reached by
				// moving, those marks do not apply, so only the target's buffs are checked.
				if (rangeAttack.IsActiveMark(targetMapIndex) == false) { continue; }
			}
			else
			{
				if (buffManager.IsCanAttacked(target.Id, SelectType.Target) == false) { continue; }
			}

			int weight = WeightAttack + ability.CurrentAttack + Noise();
			if (target.IsLeader() == true) { weight += WeightLeader; }

			Ability targetAbility = unitManager.FindAbility(target.Id);
			// Counts as a kill when the target's health is at most this unit's attack; for
			// example, 3 health against 3 attack qualifies.
			if (targetAbility != null && targetAbility.CurrentHealth <= ability.CurrentAttack) { weight += WeightKill; }

			if (move != null) { weight += WeightAttackAfterMove; }

			// Value1 carries the target's id, not a tile. AIRangeShower turns it back into the
			// target's map index.
			AIConduct attack = new AIConduct(ClientPacketID.ClientAttack, entity.Id, target.Id, 0, weight);
			// The move conduct created by AddMoveConducts has weight 0, so it serves only as the
			// prerequisite of this attack.
			if (move != null) { attack.AddDependence(move); }

			conductManager.Add(attack);
		}
	}

	private void AddSkillConducts(Identifier entity, Ability ability)
	{
		Skill skill = entity.GetComponent<Skill>();
		if (skill == null || skill.CanUse() == false) { return; }

		RangeSkill rangeSkill = entity.GetComponent<RangeSkill>();
		if (rangeSkill == null) { return; }

		IList<Coordinate> coordinates = ability.GetSkillCoordinates();
		if (coordinates == null) { return; }

		foreach (int mapIndex in ComputeMapIndexes(coordinates, entity.MapIndex))
		{
			if (rangeSkill.IsActiveMark(mapIndex) == false) { continue; }

			// Before noise: an empty tile weighs 20, an ally 30, an enemy 70 and an enemy leader
			// 120.
			int weight = WeightSkillTile;

			Identifier target = unitManager.MapIndex.Find(mapIndex);
			if (target != null && target.TheTeam == entity.TheTeam)
			{
				weight = WeightSkillTeam;
			}
			else if (target != null)
			{
				weight = WeightSkillEnemy;
				if (target.IsLeader() == true) { weight += WeightLeader; }
			}

			conductManager.Add(new AIConduct(ClientPacketID.ClientSkill, entity.Id, mapIndex, 0, weight + Noise()));
		}
	}

	// 상대 리더에게 가까워지는 이동만 고른다.
	private void AddMoveConducts(Identifier entity, Ability ability)
	{
		if (buffManager.IsCanMove(entity.Id) == false) { return; }

		IList<Coordinate> coordinates = ability.GetMoveCoordinates();
		if (coordinates == null) { return; }

		RangeMove rangeMove = entity.GetComponent<RangeMove>();
		if (rangeMove == null) { return; }

		// Distances are measured to the leader of the human side, Team.My.
		int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.My);
		int distance = ComputeDistance(entity.MapIndex, leaderMapIndex);
		bool canAttack = ability.Acting.IsActingType(AbilityActing.ActingType.Attack);

		foreach (int mapIndex in ComputeMapIndexes(coordinates, entity.MapIndex))
		{
			if (rangeMove.IsActiveMark(mapIndex) == false) { continue; }

			// Manhattan steps gained toward that leader; for example, going from 6 to 4 gives
			// closer = 2.
			int closer = distance - ComputeDistance(mapIndex, leaderMapIndex);
			if (closer > 0)
			{
				conductManager.Add(new AIConduct(ClientPacketID.ClientMove, entity.Id, mapIndex, 0, WeightMove + closer * WeightMoveCloser + Noise()));
			}

			// Every marked tile, even one that gains no distance, is still tried as a start point
			// for a move-then-attack.
			if (canAttack == true)
			{
				AddAttackConducts(entity, ability, mapIndex, new AIConduct(ClientPacketID.ClientMove, entity.Id, mapIndex, 0, 0));
			}
		}
	}

	private void AddHandConducts(int id)
	{
		// Only cards still in the hand state count. A card already played is skipped even if it is
		// still in hands.
		Identifier card = unitManager.Id.Find(id);
		if (card == null || card.TheState != Identifier.State.Hand) { return; }

		Ability ability = card.GetComponent<Ability>();
		if (ability == null) { return; }

		// 마나가 모자라다.
		if (userManager.GetMana(card.Account) < ability.CurrentMana) { return; }

		if (card.TheKind == Identifier.Kind.Unit)
		{
			AddSummonConducts(card, ability);
		}
		else if (card.TheKind == Identifier.Kind.Magic)
		{
			AddMagicConducts(card, ability);
		}
	}

	// 보통 입구에 소환한다.
	private void AddSummonConducts(Identifier card, Ability ability)
	{
		// No summon once the team already has the maximum number of active units, counting the
		// leader.
		if (unitManager.MapIndex.CountActive(card.TheTeam) >= UnitManager.MaxSummonUnitsWithLeader) { return; }

		// 입구가 따로 정해진 카드는 고르지 않는다.
		if (ability.GetEntranceCoordinates() != null) { return; }

		RangeSummon rangeSummon = card.GetComponent<RangeSummon>();
		if (rangeSummon == null) { return; }

		IList<int> entrances = mapManager.TheEnteranceComputer.GetEntranceIndexes(card.TheTeam);
		if (entrances == null) { return; }

		int leaderMapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.My);

		foreach (int mapIndex in entrances)
		{
			if (rangeSummon.IsActiveMark(mapIndex) == false) { continue; }

			// Example: cost 3 at an entrance 5 steps from the human leader gives 50 + 3 * 5 - 5 =
			// 60, plus noise. Pricier cards and closer entrances rank higher.
			int weight = WeightSummon + ability.CurrentMana * WeightMana - ComputeDistance(mapIndex, leaderMapIndex) + Noise();
			conductManager.Add(new AIConduct(ClientPacketID.ClientSummon, card.Id, mapIndex, 0, weight));
		}
	}

	// 타일 하나를 고르는 마법만 쓴다 (범위가 없으면 타일 없이).
	private void AddMagicConducts(Identifier card, Ability ability)
	{
		// Cards carrying an AimerMagicPortal are never played by the AI.
		if (card.GetComponent<AimerMagicPortal>() != null) { return; }

		// Example: a card costing 4 mana starts at 45 + 4 * 5 = 65.
		int weight = WeightMagic + ability.CurrentMana * WeightMana;

		RangeMagic rangeMagic = card.GetComponent<RangeMagic>();
		if (rangeMagic == null)
		{
			// With no RangeMagic, the card is offered once with -1 for both values, meaning no
			// tile.
			conductManager.Add(new AIConduct(ClientPacketID.ClientMagic, card.Id, -1, -1, weight + Noise()));
			return;
		}

		IList<Coordinate> coordinates = ability.GetMagicCoordinates();
		if (coordinates == null) { return; }

		foreach (int mapIndex in ComputeMapIndexes(coordinates, MagicIndicateMapIndex))
		{
			if (rangeMagic.IsActiveMark(mapIndex) == false) { continue; }

			int weightTarget = weight;

			Identifier target = unitManager.MapIndex.Find(mapIndex);
			// Adds 50 when the marked tile holds a leader.
			if (target != null && target.IsLeader() == true) { weightTarget += WeightLeader; }

			conductManager.Add(new AIConduct(ClientPacketID.ClientMagic, card.Id, mapIndex, -1, weightTarget + Noise()));
		}
	}

	//***********************************************************
	// Util
	//***********************************************************

	// 중심 타일에서 범위 좌표들이 가리키는 타일 (맵 밖은 뺀다, Range.OnActive 와 같다)
	private IList<int> ComputeMapIndexes(IList<Coordinate> coordinates, int centerMapIndex)
	{
		// Results follow the order of coordinates. Offsets landing outside the map are left out,
		// so the list may be empty.
		List<int> result = new List<int>();

		// The center is written into the shared coordinateCenter before the loop uses it.
		coordinateCenter.SetCoordinate(centerMapIndex);
		foreach (Coordinate coordinate in coordinates)
		{
			if (MapManager.IsOutMap(coordinate.PlusX(coordinateCenter.X), coordinate.PlusY(coordinateCenter.Y))) { continue; }

			result.Add(coordinate.PlusMapIndex(coordinateCenter));
		}

		return result;
	}

	private int ComputeDistance(int mapIndexFrom, int mapIndexTo)
	{
		// Manhattan distance; for example, (1,2) to (4,0) is 3 + 2 = 5.
		return Mathf.Abs(MapManager.GetX(mapIndexFrom) - MapManager.GetX(mapIndexTo)) +
			Mathf.Abs(MapManager.GetY(mapIndexFrom) - MapManager.GetY(mapIndexTo));
	}

	// 레벨이 낮을수록 큰 흔들림
	private int Noise()
	{
		// Random.Range with int bounds excludes the upper bound, so the + 1 keeps the maximum
		// reachable.
		int theLevel = Mathf.Clamp(level, 1, MaxLevel);
		return Random.Range(0, (MaxLevel - theLevel) * NoisePerLevel + 1);
	}
}
