using UnityEngine;
using System.Collections.Generic;

public class Identifier : MonoBehaviour 
{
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
		LeaderManBeginner = 30001,
		LeaderWomanBeginner,
		LeaderWomanTallBeginnerTraining,
		LeaderManTallBeginner,
		LeaderWomanTallBeginner,
		LeaderWomanTallBeginnerTry = 30009,
		LeaderAllianceSoldier,
		LeaderAlliance,
		LeaderWalterAdjutant,
		LeaderJason,
		LeaderMourner,
		LeaderMax,
	}
	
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

    [SerializeField]
    protected Type type;
    [SerializeField]
    protected Kind kind;
    protected Team team;
    protected State state;
    protected Category category;
    protected Buff.Type buffType;
    protected Type illustrationType;
    protected int mapIndex = -1;
	protected int id = -1;
    protected int account = -1;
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
    
    public Buff.Type TheBuffType
    {
        get { return buffType; }
    }

    public Type TheIllustrationType
    {
        get { return illustrationType; }
    }
	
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
        SetType();
		weaponTypes.Clear();
        SetWeaponType();
        OnInit();
        AttachComponents();
    }
    /// <summary>
    /// 게임에는 사용되지 않고 에디터의 프리팹에 표시하기 위한 용도입니다.
    /// </summary>
    public void InitPrefab()
    {
        SetType();
        weaponTypes.Clear();
        SetWeaponType();
        OnInit();
    }

    protected virtual void SetType()
    {
        // empty
    }
    
    protected virtual void OnInit()
    {
        // empty
    }
    
	protected virtual void SetWeaponType()
	{
		// empty
	}
	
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
        MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", transform);
    }

    protected void AttachMagicComponents()
    {
        gameObject.AddComponent <AimerMagic>();
        gameObject.AddComponent <ConductMagic>();
    }
    
	public Weapon.Type GetWeaponType(Weapon.Kind kind)
	{
        if (weaponTypes.ContainsKey(kind) == false)
        {
			return Weapon.Type.None;
		}
	
		return weaponTypes[kind];
	}
	
    public void UpdateDepartureMapIndex()
    {
        departureMapIndex = mapIndex;
    }
    
    public bool Moved()
    {
        if (mapIndex != departureMapIndex)
        {
            return true;
        }
        
        return false;
    }
    
    public bool IsLeader()
    {
        if (type >= Type.LeaderManBeginner &&
            type < Type.LeaderMax)
        {
            return true;
        }
        
        return false;
    }
}
