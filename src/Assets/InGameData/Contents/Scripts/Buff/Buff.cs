using UnityEngine;
using System.Collections;

//***********************************************************
// Buff
// 유닛에 붙는 버프. BuffManager 가 AddComponent 하고 Init, AddArgument(시전자), Fire 순서로 부른다.
// Fire 하지 않은 버프는 Suspend 상태로 기다린다 (BuffManager.FindSuspend).
// 턴마다 live 가 줄고, live 가 0 이 되면 BuffManager 가 Clear 하고 지운다.
//***********************************************************
public abstract class Buff : MonoBehaviour
{
	//***********************************************************
	// Enums
	//***********************************************************

	// 종류: 이름은 XmlBuff (x/b/xbuff<Type>) 와 아이콘 이름으로 쓰인다.
	// 값의 구간이 UI 의 표시를 정한다.
	//   None < 아이템 버프 < Deception                  : 아이템 버프 (도감은 XmlItem 을 읽는다)
	//   GhostShip < 지속 버프 < BrokenAndEmpty          : 지속 아이콘, 흰색
	//   그 밖에 Locate(33) 보다 작으면 초록, 크면 빨강  : BuffCardItem.RedColorTypeStart = 33
	// 구간 표시는 게임마다 다른 이름으로 불린다 (BuffCardItem, DetailInfoItem, 도감).
	public enum Type
	{
		None = 0,

		// 아이템 버프
		ItemAttack,
		ItemHealth,
		ItemMove,
		ItemHider,
		Deception,				// 5: 아이템 버프 끝

		// 이로운 버프 (초록)
		Chef,
		AttackUp,
		Shield,
		Defender,
		Ent,
		OffenseTotem,
		YiSunSin,
		Repay,
		Pinocchio,
		Alice,
		Peltast,

		// 지속 버프 (흰색)
		GhostShip,				// 17: 지속 버프 시작 (이 값은 포함하지 않는다)
		InvisibleMan,
		Submarine,
		ShadowNinja,
		HongGildong,
		HongGildongDummy,
		RobotCar,
		SummonPlace,
		DefenderConductor,
		SealerConductor,
		MadScientist,
		Pump,
		MissileBase,
		PirateCannon,
		Artillery,
		BrokenAndEmpty,			// 32: 지속 버프 끝

		// 해로운 버프 (빨강)
		Locate,					// 33: 해로운 버프 시작 (BuffCardItem.RedColorTypeStart)
		IceQueen,
		Poisoner,
		Viper,
		Silence,
		Slowing,
		Sealer,
		SchoolBully,
		GuanYu,
		Biker,
		DefenseTotem,

		// 같은 구간 표시의 다른 이름
		ChangeStatusHit = GhostShip,		// BuffCardItem
		StatusLimitMax = BrokenAndEmpty,
		FastStart = GhostShip,				// DetailInfoItem
		RangeHighlight = BrokenAndEmpty,
		Defense_Down = Locate,
	}

	public enum State
	{
		None = 0,
		Suspend,	// Fire 를 기다린다.
		Firing,		// 걸려 있다.
	}

	// 공격을 받았을 때
	public enum CollideType
	{
		None = 0,			// 버프와 상관없이 피해를 받는다.
		CanFireBack,		// 피해 없음, 반격한다.
		NotFireBack,		// 피해 없음, 반격하지 않는다.
		DamagedNotFireBack,	// 피해를 받고, 반격하지 않는다.
	}

	public delegate void DelegateHandler();
	public event DelegateHandler OnEventBuffClear;

	//***********************************************************
	// Fields
	//***********************************************************

	protected Type type = Type.None;
	protected State state = State.None;
	protected CollideType collideType = CollideType.None;
	protected Identifier.Type identifierType = Identifier.Type.None;	// 아이콘으로 보일 유닛 종류

	protected int id = 0;		// 버프가 걸린 유닛 아이디
	protected int live = 0;		// 남은 턴

	protected UnitManager unitManager = null;

	protected ArrayList arguments = new ArrayList();

	private XmlBuff xml = null;
	private Identifier identifierBuffed = null;
	private SendActionManager sendActionManager = null;

	//***********************************************************
	// Properties
	//***********************************************************

	public Type TheType { get { return type; } }
	public State TheState { get { return state; } }
	public CollideType TheCollideType { get { return collideType; } }
	public Identifier.Type TheIdentifierType { get { return identifierType; } }
	public int Id { get { return id; } }
	public int Live { get { return live; } set { live = value; } }

	public int TheSkillIcon
	{
		get
		{
			if (xml == null) { return 0; }
			return xml.skillIcon;
		}
	}

	//***********************************************************
	// Abstract / Virtual
	//***********************************************************

	protected abstract void SetType();
	protected abstract void OnInit();
	protected abstract void SetArguments();
	protected abstract void OnFire();

	protected virtual void OnUpdate() { }
	protected virtual void OnActionTurn() { }

	public virtual string GetExplanation() { return string.Empty; }

	// BuffManager 가 지우기 전에 부른다.
	public virtual void Clear() { }

	public virtual CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind)
	{
		return collideType;
	}

	public virtual bool IsCanAttack() { return true; }
	public virtual bool IsCanAttacked(SelectType selectType) { return true; }
	public virtual bool IsCanMove() { return true; }
	public virtual bool IsCanPush() { return true; }
	public virtual bool IsCanSelectTarget() { return true; }
	public virtual bool IsCanActionTurn() { return true; }
	public virtual bool IsMoveByWeapon() { return true; }
	public virtual bool IsHideUI() { return false; }

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		XmlBuffManager xmlBuffManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlBuffManager>("XmlBuffManager");
		if (xmlBuffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		identifierBuffed = GetComponent<Identifier>();
		if (identifierBuffed == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		id = identifierBuffed.Id;

		SetType();

		xml = xmlBuffManager.Load(type.ToString());
		if (xml != null) { live = xml.live; }

		state = State.Suspend;

		OnInit();
	}

	public void AddArgument(object argument)
	{
		arguments.Add(argument);
	}

	protected object GetArgument(int index)
	{
		if (index < 0 || index >= arguments.Count) { return null; }
		return arguments[index];
	}

	public void Fire()
	{
		SetArguments();
		arguments.Clear();
		state = State.Firing;
		OnFire();
	}

	void FixedUpdate()
	{
		if (state != State.Firing) { return; }

		OnUpdate();
	}

	// 턴이 지날 때 (BuffManager.ActionTurn)
	public virtual void ActionTurn()
	{
		if (state != State.Firing) { return; }

		if (live > 0) { live--; }

		OnActionTurn();
	}

	// live 가 음수이면 끝나지 않는다.
	public bool IsLive()
	{
		return live != 0;
	}

	public void ClearLive()
	{
		live = 0;
	}

	protected int GetValue(int index)
	{
		if (xml == null || index < 0 || index >= xml.values.Count)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(index);
			return 0;
		}
		return xml.values[index];
	}

	protected XmlBuff GetXml()
	{
		return xml;
	}

	// 버프가 걸린 유닛을 서버와 맞춘다.
	protected void SendSyncUnit()
	{
		if (sendActionManager == null || identifierBuffed == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		sendActionManager.AddArgument(identifierBuffed.Id);
		sendActionManager.AddArgument(identifierBuffed.MapIndex);
		sendActionManager.Do(ClientPacketID.ClientSyncUnit);
	}

	// 연속 공격의 마지막 타격인가? (DamageActionStateManager.IsLastAttack 과 같다)
	protected bool IsEndAttacked(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind)
	{
		if (kind < Weapon.Kind.Normal01 || kind > Weapon.Kind.Normal10) { return true; }
		if (fireBackCount != int.MaxValue) { return true; }
		return false;
	}

	protected void OnEvent()
	{
		if (OnEventBuffClear != null) { OnEventBuffClear(); }
	}

	// 피해를 받지 않는 충돌인가?
	public static bool IsNotDamaged(CollideType theCollideType)
	{
		if (theCollideType == CollideType.CanFireBack || theCollideType == CollideType.NotFireBack) { return true; }
		return false;
	}
}
