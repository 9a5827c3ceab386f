/*
 * Identifies what a game object is (its type, kind, category, team and board position) and builds
 * its behaviour from that. Init runs a fixed sequence of hooks: SetType fills type, kind and
 * category, the weapon table is cleared and refilled by SetWeaponType, OnInit runs, and
 * AttachComponents adds the component set that matches kind. Subclasses supply their data by
 * overriding these hooks and the two text lookups, while the base returns neutral defaults.
 * Movement is tracked by comparing mapIndex against a departure snapshot taken with
 * UpdateDepartureMapIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class Identifier : MonoBehaviour 
{
	/// <summary>
	/// A member without an explicit value takes the previous value plus one, so inserting or
	/// removing a member shifts every later value, and the explicit assignments below hold the rest
	/// in place. These numbers matter because code compares types with &lt; and &gt;=, as IsLeader
	/// does.
	/// </summary>
	public enum Type
	{
		None,
		Archer,
		Warrior,
		MadScientist,
		Magnet,
		Cannon,
		Frog,
		Spearman,
		Bomber,
		Shield,
		Grenade,
		Skateboarder,
		LandmineRobot,
		Healer,
		Golem,
		HumptyDumpty,
		Chicken,
		Fighter,
		Crossbowman,
		/// <summary>
		/// Value 19 is left unassigned here. Wall = 23 likewise skips 22, and Smaug = 45 skips 44,
		/// so the members after each of them stay at fixed numbers.
		/// </summary>
		IceQueen = 20,
		LittlePig,
		Wall = 23,
		SchoolBully,
		SuperRobot,
		AcidRain,
		PainSharing,
		ShadowNinja,
		Chef,
		GermanyMan,
		Portal,
		Mole,
		WerewolfMan,
		WerewolfBeast,
		EnergySword,
		UFO,
		Zombie,
		ZombieInfectee,
		InvisibleMan,
		Duplication,
		MissileBase,
		Dracula,
		RobotCar,
		Smaug = 45,
		Ent,
		Trapper,
		Electric,
		Sealer,
		Pump,
		Potion,
		Defender,
		SummonPlace,
		Triceratops,
		Rats,
		Rat,
		Merchant,
		Fatty,
		Discounter,
		Changer,
		Poler,
		Puller,
		Viper,
		AngryMan,
		Peltast,
		Hider,
		Artillery,
		SnowWhite,
		Dwarf,
		Silence,
		Pinocchio,
		Wukong,
		Healing,
		Sinking,
		Tombstone,
		Inflation,
		Slowing,
		Relocation,
		Repay,
		AttackUp,
		RandomArrow,
		Arrow,
		Recovery,
		TurretCaptain,
		Turret,
		ArmorMan,
		Alice,
		Pirate,
		PirateCannon,
		GuanYu,
		YiSunSin,
		Mermaid,
		GoBack,
		HongGildong,
		HongGildongDummy,
		Samurai,
		Scarecrow,
		Jackolantern,
		Submarine,
		Biker,
		Jumper,
		Jason,
		JasonTomb,
		Maid,
		Wizard,
		Hopper,
		TimeBomber,
		Mourner,
		OffenseShaman,
		OffenseTotem,
		DefenseShaman,
		DefenseTotem,
		Shepherd,
		Lamb,
		Catapult,
		Poisoner,
		Barracks,
		BarracksSoldier,
		Shover,
		MarineShortLow01,
		MarineShortLow02,
		MarineShortLow03,
		MarineShortMedium01,
		MarineShortMedium02,
		MarineShortMedium03,
		EliteMarineShortTop01,
		MarineShortTop01,
		MarineShortTop02,
		MarineShortTop03,
		MarineLongLow01,
		MarineLongLow02,
		EliteMarineLongMedium01,
		MarineLongMedium01,
		EliteMarineLongMedium02,
		MarineLongTop01,
		EliteMarineLongTop01,
		MarineLongTop02,
		EliteMarineLongTop02,
		Zatoichi,
		RockStar,
		Paladin,
		Necromancer,
		Max,
		// 구간 표시 (카드가 아님, 기존 값은 옮기지 않는다)
		Unit,                               // 144: 이 값 이상은 유닛/마법 카드가 아니다 (BaseLoading 사운드)
		/// <summary>
		/// Every alias below equals Unit, so each range check built on them splits at that same
		/// value. Calling ToString on that value may return any one of the aliased names.
		/// </summary>
		Monster = Unit,                     // 이 값 이상은 행동 아이콘이 없다 (DetailInfoWnd)
		CardEnd = Unit,                     // 이 값 이상은 카드가 아니다 (PackOpenWnd)
		SummonSoldier = Unit,               // 이 값보다 크면 소환 유닛이 아니다 (Training08Turn)
		Token01 = Unit,                     // [Token01, Grave) 위치 보정을 하지 않는 토큰 구간: 해당 유닛 없음 (Selector)
		Grave = Unit,
		CeaselessGraveyard = Unit,          // [CeaselessGraveyard, Phantom] 도감에서 숨기는 구간: 해당 유닛 없음 (BookCardListWnd)
		Phantom = Unit,
		/// <summary>
		/// ItemAttack is pinned to 10001, so no real item sits on 10000, the value of ItemStart
		/// itself.
		/// </summary>
		ItemStart = 10000,                  // [ItemStart, ItemEnd) 아이템 (BaseLoading 아이템 사운드)
        ItemAttack = 10001,
        ItemHealth,
        ItemRandom,
        ItemShadowNinja,
        ItemMove,
        ItemPortal,
        ItemEnt,
        ItemTrapper,
        ItemLandmineRobot,
        ItemFatty,        
        ItemHider,
        ItemJumper,
        ItemTimeBomber,
        ItemShover,
		ItemEnd,                            // 10015: 아이템 끝
		TrapStart = ItemEnd,                // [TrapStart, TrapEnd] 엔티티 사운드를 쓰는 아이템 구간: 해당 아이템 없음 (BaseLoading)
		TrapEnd = ItemEnd,
		/// <summary>
		/// Tile starts at 20001 and the Mark members count up from it, ending with
		/// MarkSkillExplosion at 20028.
		/// </summary>
		Tile = 20001,
		MarkEntrance,
		MarkEntranceOff,
		MarkMyTeam,
		MarkOpponentTeam,
		Shadow,
		MarkMyItem,
		MarkOpponentItem,
		MarkUnitSelected,
		MarkTileSelected,
		MarkTileConfirm,
		MarkMoveOff,
		MarkAttackOff,
		MarkAttackHalfOff,
		MarkSkillOff,
		MarkMagicOff,
		MarkMove,
		MarkAttack,
		MarkAttackHalf,
		MarkSkill,
		MarkMagic,
		MarkMagicExplosionOff,
		MarkAttackExplosionOff,
		MarkSkillExplosionOff,
		MarkEntranceExplosion,
		MarkMagicExplosion,
		MarkAttackExplosion,
		MarkSkillExplosion,
		StartLeader = 30000,                // 이 값 이상은 리더 카드 (CardInfoWnd)
		LeaderManBeginner = 30001,
		LeaderWomanBeginner,
		LeaderWomanTallBeginnerTraining,
		LeaderManTallBeginner,
		LeaderWomanTallBeginner,
		/// <summary>
		/// 30006 to 30008 stay unassigned. LeaderAllianceSoldier continues at 30010, and LeaderMax
		/// lands on 30015, which IsLeader uses as its exclusive upper bound.
		/// </summary>
		LeaderWomanTallBeginnerTry = 30009,
		LeaderAllianceSoldier,
		LeaderAlliance,
		LeaderWalterAdjutant,
		LeaderJason,
		LeaderMourner,
		LeaderMax,
	}
	
	/// <summary>
	/// Kind decides which component set the base AttachComponents adds. None and ETC get no
	/// components from it.
	/// </summary>
	public enum Kind 
	{
		None,
		Unit,
		Magic,		
		Item,
		ETC,
	}
	
	public enum Team
	{
		None,
		My,
		Opponent,
	}
	
	public enum State
	{
		None,
		Hand,
		Field,
		Suspend,
		Die,
	}
	
	public enum Category
	{
		None,
		Attack,
		Defence,
		Install,
		Move,
		Buff,
		Summon,
	}

	// 그림 종류(TheIllustrationType)는 Identifier.Type 값이다: 지정하지 않음 = Type.None
	public static class IllustrationType
	{
		/// <summary>
		/// Both constants are Type.None, so a comparison against either one matches the same unset
		/// illustration value.
		/// </summary>
		public const Type None = Type.None;
		public const Type Undefined = Type.None;
	}

	// 버프 종류(TheBuffType)는 Buff.Type 값이다: 도감에서 쓰는 구간 표시
	public static class BuffType
	{
		public const Buff.Type Deception = Buff.Type.Deception;
		public const Buff.Type GhostShip = Buff.Type.GhostShip;
		public const Buff.Type BrokenAndEmpty = Buff.Type.BrokenAndEmpty;
		public const Buff.Type Locate = Buff.Type.Locate;
	}

    /// <summary>
    /// type and kind are serialized, so they can be set on a prefab. A subclass whose SetType
    /// assigns them overwrites those values when Init or InitPrefab runs.
    /// </summary>
    [SerializeField]
    protected Type type;
    [SerializeField]
    protected Kind kind;
    /// <summary>
    /// These fields are not serialized and start at their defaults on each new component. mapIndex,
    /// id, account and departureMapIndex start at -1 until game code assigns them.
    /// </summary>
    protected Team team;
    protected State state;
    protected Category category;
    protected Buff.Type buffType;
    protected Type illustrationType;
    protected int mapIndex = -1;
	protected int id = -1;
    protected int account = -1;
	/// <summary>
	/// Maps each weapon slot to its weapon. SetWeaponType fills it with Add, which throws on a
	/// repeated key, so the dictionary has to be cleared before every refill.
	/// </summary>
	protected Dictionary<Weapon.Kind, Weapon.Type> weaponTypes = new Dictionary<Weapon.Kind, Weapon.Type>();
    protected int departureMapIndex = -1;
    protected bool plusGraveUI = true;

    public Type TheType
    {
        get { return type; }
        set { type = value; }
    }
	
	public Kind TheKind
    {
		get { return kind; }
        set { kind = value; }
	}
	
    public int MapIndex
    {
        get { return mapIndex; }
        set { mapIndex = value; }
    }
    
    public Team TheTeam
    {
        get { return team; }
        set { team = value; }
    }
	
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    
    public State TheState
    {
        get { return state; }
        set { state = value; }
    }
    
    public int Account
    {
        get { return account; }
        set { account = value; }
    }
	
	public int DepartureMapIndex
	{
		get { return departureMapIndex; }
		set { departureMapIndex = value; }
	}
    
    public bool PlusGraveUI
    {
        get { return plusGraveUI; }
        set { plusGraveUI = value; }
    }
    
    public Category TheCategory
    {
        get { return category; }
        set { category = value; }
    }
    
    /// <summary>
    /// Read-only. Only a subclass's SetType assigns buffType, so other types keep Buff.Type's
    /// default value.
    /// </summary>
    public Buff.Type TheBuffType
    {
        get { return buffType; }
    }

    public Type TheIllustrationType
    {
        get { return illustrationType; }
    }
	
	/// <summary>
	/// Swaps My and Opponent. Team.None and any other value give Team.None.
	/// </summary>
	public static Team GetOppositeTeam(Team theTeam)
	{
		if (theTeam == Team.My)
		{
			return Team.Opponent;
		}
		else if (theTeam == Team.Opponent)
		{
			return Team.My;
		}
		
		return Team.None;
	}

    public void Init()
    {
        // SetType must run first, because AttachComponents branches on the kind it sets.
        SetType();
		// Without this Clear, a second Init would make the Add calls in SetWeaponType throw on
		// keys that are already present.
		weaponTypes.Clear();
        SetWeaponType();
        OnInit();
        // Runs last, after type and weapons are known. AddComponent adds rather than replaces, so
        // each further Init call attaches another full set of components.
        AttachComponents();
    }
    /// <summary>
    /// 게임에는 사용되지 않고 에디터의 프리팹에 표시하기 위한 용도입니다.
    /// </summary>
    public void InitPrefab()
    {
        // Runs the same steps as Init except AttachComponents, so type, kind, category and the
        // weapon table get filled without adding any behaviour components.
        SetType();
        weaponTypes.Clear();
        SetWeaponType();
        OnInit();
    }

    /// <summary>
    /// Overrides set kind here, because AttachComponents reads it. The base leaves the serialized
    /// type and kind as they are.
    /// </summary>
    protected virtual void SetType()
    {
        // empty
    }
    
    protected virtual void OnInit()
    {
        // empty
    }
    
	/// <summary>
	/// Overrides register slots with weaponTypes.Add. A slot that is never added reads back as
	/// Weapon.Type.None through GetWeaponType.
	/// </summary>
	protected virtual void SetWeaponType()
	{
		// empty
	}
	
    /// <summary>
    /// The effect lookups return Effect.Type.None unless a subclass names a specific effect.
    /// </summary>
    public virtual Effect.Type GetAttackEffect()
    {
        return Effect.Type.None;
    }
    
    public virtual Effect.Type GetDamagedEffect()
    {
        return Effect.Type.None;
    }
    
    public virtual Effect.Type GetDieEffect()
    {
        return Effect.Type.None;
    }
    
    /// <summary>
    /// Tokens override IsToken together with the owner-id pair. In the base, GetOwnerId reports 0
    /// and SetOwnerId discards its argument, so an owner id is kept only by overriding classes.
    /// </summary>
    public virtual bool IsToken()
    {
        return false;
    }
    
    public virtual int GetOwnerId()
    {
        return 0;
    }
    
    public virtual void SetOwnerId(int theOwnerId)
    {
        // empty
    }
    
    public virtual bool IsFastDieAction()
    {
        return false;
    }
    
    public string GetName()
    {
        // Resolves the subclass's TextType through the TextManager singleton. If a class does not
        // override GetNameTextType, the lookup gets TextType.None.
        return MonoSingleton<TextManager>.Instance.GetValue(GetNameTextType());
    }
    
    public string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(GetExplanationTextType());
    }
    
    protected virtual TextType GetNameTextType()
    {
        return TextType.None;
    }
    
    protected virtual TextType GetExplanationTextType()
    {
        return TextType.None;
    }
    
    /// <summary>
    /// Unit gets the unit set, and Magic gets the magic set, each followed by
    /// AttachChildComponents. Item gets only the child components, and None or ETC get nothing. A
    /// subclass that overrides this method skips the whole branch, including AttachChildComponents.
    /// </summary>
    protected virtual void AttachComponents()
    {
        if (kind == Kind.Unit)
        {
            AttachUnitComponents();
            AttachChildComponents();
        }
        else if (kind == Kind.Magic)
        {
            AttachMagicComponents();
            AttachChildComponents();
        }
        else if (kind == Kind.Item)
        {
            AttachChildComponents();
        }
    }
    
    protected virtual void AttachChildComponents()
    {
        // empty
    }

    protected void AttachUnitComponents()
    {
        // Adds the full unit set: animator, the move, attack, damage, die and rotate actions, the
        // aimer, the move, attack, skill and summon conduct components, and the range finders.
        gameObject.AddComponent <AnimatorUnit>();

        gameObject.AddComponent <ActionManager>();
        gameObject.AddComponent <MoveAction>();
        gameObject.AddComponent <AttackAction>();
        gameObject.AddComponent <DamageAction>();
        gameObject.AddComponent <DieAction>();
        gameObject.AddComponent <RotateAction>();
        
        gameObject.AddComponent <AimerUnit>();
        gameObject.AddComponent <ConductMove>();
        gameObject.AddComponent <ConductAttack>();
        gameObject.AddComponent <ConductSkill>();
        gameObject.AddComponent <ConductSummon>();
        
        // 타겟 찾기
		gameObject.AddComponent<RangeSummon>();
		gameObject.AddComponent<RangeSummonExplosion>();
		gameObject.AddComponent<RangeMove>();
		gameObject.AddComponent<RangeAttack>();
		gameObject.AddComponent<RangeAttackExplosion>();
 
        gameObject.AddComponent<PositionCorrector>();
        // Passes the name "Object" and this transform to UtilManager, which adds
        // AnimationEventSound.
        MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", transform);
    }

    /// <summary>
    /// Magic kind gets only the aimer and the conduct component. Concrete magic behaviour comes
    /// from AttachChildComponents.
    /// </summary>
    protected void AttachMagicComponents()
    {
        gameObject.AddComponent <AimerMagic>();
        gameObject.AddComponent <ConductMagic>();
    }
    
	public Weapon.Type GetWeaponType(Weapon.Kind kind)
	{
        // The key check turns a missing slot into Weapon.Type.None, where a bare indexer would
        // throw KeyNotFoundException.
        if (weaponTypes.ContainsKey(kind) == false)
        {
			return Weapon.Type.None;
		}
	
		return weaponTypes[kind];
	}
	
    public void UpdateDepartureMapIndex()
    {
        // Takes a snapshot of the current position, which Moved later compares against.
        departureMapIndex = mapIndex;
    }
    
    public bool Moved()
    {
        // For example, a departure of 12 and a mapIndex of 15 give true. If neither field has been
        // set, both are -1 and the result is false.
        if (mapIndex != departureMapIndex)
        {
            return true;
        }
        
        return false;
    }
    
    public bool IsLeader()
    {
        // The range runs from 30001 up to but not including 30015. LeaderMourner (30014) gives
        // true, while StartLeader (30000) and LeaderMax (30015) give false.
        if (type >= Type.LeaderManBeginner &&
            type < Type.LeaderMax)
        {
            return true;
        }
        
        return false;
    }
}
