/*
 * Base class for short-lived visual effects made from cloned prefabs. Init runs SetType and then
 * OnInit, arguments are then queued with AddArgument, and Create lets the subclass read them in
 * SetArguments, clears them and runs OnCreate. While alive, Unity's Update forwards to OnUpdate
 * every frame. Setting Alive to false hides the GameObject and stops those updates. Each Type
 * member's name is turned into the bundle name by EffectManager.
 */
using UnityEngine;
using System.Collections;

//***********************************************************
// Effect
// 화면에 잠깐 나타나는 연출. 번들의 뷰(f/effect..., f/uieffect...)로 만들어지고
// EffectManager.Create 가 Init, AddArgument(부모 Transform), AddArgument(대상 Transform), Create 순서로 부른다.
// alive 인 동안 매 프레임 OnUpdate. Alive = false 로 끝난다.
//***********************************************************
public abstract class Effect : MonoBehaviour
{
	//***********************************************************
	// Enums
	//***********************************************************

	public enum Type
	{
		/// <summary>
		/// EffectManager.Create rejects None and anything from Max upward.
		/// </summary>
		None = 0,

		// 유닛/필드 이펙트 (번들 f/effect<이름>)
		AcidRainDamaged,
		/// <summary>
		/// Member names become bundle names through ToString, so renaming a member changes which
		/// bundle is loaded; for example, Hit builds f/effectHit.
		/// </summary>
		AliceSkill,
		AngryManAttack,
		AngryManSkill,
		Archer,
		ArmorManAttack,
		Arrow,
		ArtillerySkill,
		AttackUp,
		BikerMove,
		BikerSkill,
		BikerSkillDamaged,
		Bomber,
		Cannon,
		CatapultSkill,
		ChangerSkill,
		Chef,
		Dead,
		DefenderAttack,
		DefenderSkill01,
		DefenderSkill02,
		DefenseTotemSkill01,
		DefenseTotemSkill02,
		Discounter01,
		Discounter02,
		Discounter03,
		DiscounterAttack,
		DraculaSkill,
		Duplication,
		ElectricSkill,
		EnergySwordSkill,
		GermanyManAttack,
		GoBack,
		GolemAttack,
		GrenadeDie,
		GrenadeDieAttack,
		GridMyTeam,
		GridOpponentTeam,
		GuanYuAttack,
		GuanYuSkill,
		GuanYuSkillDamaged,
		HealerSkill,
		Hit,
		HongGildongAttack,
		HongGildongSkill,
		HopperAttack,
		HopperSkill,
		HumptyDumptySkill,
		IceQueen,
		Indicate,
		Inflation01,
		Inflation02,
		Inflation03,
		InvisibleManSkill,
		ItemDestroy,
		ItemFatty,
		ItemHider,
		JackolanternSkill01,
		JackolanternSkill02,
		JasonTombDead,
		JumperIdle,
		JumperSkill01,
		JumperSkill02,
		LeaderManBeginnerDead,
		LeaderManBeginnerSelect,
		LeaderManBeginnerSummon,
		MadScientist,
		MagnetSkill,
		MaidSkill,
		MermaidSkill01,
		MermaidSkill02,
		MissileBaseDamaged,
		MoleAttack,
		MoleSkill,
		MoveUp,
		OffenseTotemSkill,
		PaladinSkill,
		PeltastSkill,
		PinocchioSkill01,
		PinocchioSkill02,
		PirateSkill,
		PoisonerSkill01,
		PoisonerSkill02,
		Potion,
		RankBronze,
		RankDiamond,
		RankGold,
		RankMillenniumStar,
		RankPlatinum,
		RankSilver,
		Recovery,
		Repay,
		RepayDamaged,
		SamuraiAttack,
		SamuraiSkill,
		ScarecrowDead,
		SchoolBully,
		SealerSkill01,
		SealerSkill02,
		SealerSkill03,
		ShadowNinjaAttack,
		ShadowNinjaSkill01,
		ShadowNinjaSkill02,
		Shield,
		Silence,
		Sinking,
		Slowing,
		SmaugSkill01,
		SmaugSkill02,
		SnowWhiteSkill,
		Spearman,
		Summon,
		SummonPlaceSkill,
		SummonPlaceSkillIdle,
		SuperRobotSkill,
		SuperRobotWeapon,
		Token,
		Tombstone,
		TrapperSkill,
		TriceratopsSkill,
		TurretCaptainAttack,
		TurretCaptainSkill01,
		TurretCaptainSkill02,
		UFOAttack,
		UFOSkill,
		ViperSkill,
		Warrior,
		WerewolfBeastAttack,
		WerewolfSkill,
		WizardIdle,
		WizardSkill01,
		WizardSkill02,
		WukongSkill,
		YiSunSinAttack,
		YiSunSinSkill,
		ZombieIdle,

		// UI 이펙트 (번들 f/uieffect<UI 를 뺀 이름>)
		UIBook,
		UIBookCard,
		UIGameAcquireMana,
		UIGameChangeCardSelected,
		UIGameCountTime,
		UIGameLeaderDead,
		UIGameMatch,
		UIGameOpponent,
		UIGameResultBox,
		UIGameResultBoxOpen,
		UIGameResultBronze,
		UIGameResultDiamond,
		UIGameResultGold,
		UIGameResultLose,
		UIGameResultMillenniumStar,
		UIGameResultPlatinum,
		UIGameResultRankChange,
		UIGameResultSilver,
		UIGameResultTierDown,
		UIGameResultTierUp,
		UIGameResultWin01,
		UIGameResultWin02,
		UIGameResultWinStreak,
		UIGameSkill,
		UIGameSkillButtonGreen,
		UIGameSkillButtonSelected,
		UIGameUsableCard,
		UILoadingCircle,
		UILobby,
		UILobbyButton,
		UILobbyRankDiamond,
		UILobbyRankGold,
		UIMyCardDeckFull,
		UIMyCardOpenCard,
		UIMyCardOpenPack,
		UIMyCardOpenPackPremium,
		UIMyCardRarityHero,
		UIMyCardRarityLegend,
		UIMyCardRarityRare,
		UIMyCardResolve,
		UIMyCardSelect,
		UIMyCardSelectOut,
		UIPostNPC,
		UIQuestNPC,
		UIRobin,
		UIRoulette,
		UIRouletteNPC,
		UIShopNPC,
		UITitle,
		UITitleLeaderManTallBeginner,
		UITitleLeaderWomanTallBeginner,
		UITitleLogo01,
		UITitleLogo02,
		UITrainingButton,
		UIWalter,
		UIZenon,

		/// <summary>
		/// End marker for range checks. New types must be added before it.
		/// </summary>
		Max,
	}

	//***********************************************************
	// Fields
	//***********************************************************

	[SerializeField]
	protected Type type = Type.None;
	/// <summary>
	/// Create sets this back to true but does not reactivate a GameObject hidden by the Alive
	/// setter.
	/// </summary>
	protected bool alive = true;
	/// <summary>
	/// Filled before Create and cleared right after SetArguments. Subclasses can read arguments
	/// only inside SetArguments.
	/// </summary>
	protected ArrayList arguments = new ArrayList();

	//***********************************************************
	// Properties
	//***********************************************************

	public Type TheType { get { return type; } }

	public bool Alive
	{
		get { return alive; }
		set
		{
			alive = value;

			// 끝나면 보이지 않는다. (EffectManager 가 턴이 지날 때 지운다)
			if (alive == false && gameObject != null)
			{
				gameObject.SetActive(false);
			}
		}
	}

	//***********************************************************
	// Abstract / Virtual
	//***********************************************************

	protected abstract void SetType();
	/// <summary>
	/// The only point where the queued arguments are still available.
	/// </summary>
	protected abstract void SetArguments();
	protected abstract void OnCreate();

	/// <summary>
	/// Runs after SetType and before any argument is added.
	/// </summary>
	protected virtual void OnInit() { }
	protected virtual void OnUpdate() { }

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		// SetType runs first, so OnInit can rely on the type already being set.
		SetType();
		OnInit();
	}

	// 0: 부모 Transform, 1: 대상 Transform (없으면 null)
	public void AddArgument(object argument)
	{
		arguments.Add(argument);
	}

	protected object GetArgument(int index)
	{
		// An index outside the list returns null instead of throwing, so a missing argument reads
		// the same as an argument passed as null.
		if (index < 0 || index >= arguments.Count) { return null; }
		return arguments[index];
	}

	public void Create()
	{
		// The arguments are consumed, then dropped. After that the effect is marked alive and
		// OnCreate starts it.
		SetArguments();
		arguments.Clear();
		alive = true;
		OnCreate();
	}

	void Update()
	{
		// Once Alive is false, OnUpdate is no longer called.
		if (alive == false) { return; }

		OnUpdate();
	}
}
