/*
 * Builds three fixed lookup tables keyed by identifier type and answers lookups into them: the
 * effect types each identifier uses, the buff types it carries or applies, and the identifier
 * types it places on the field as tokens. Init fills all three tables by clearing them and then
 * adding every entry. The three getters only read the tables, so Init has to run before any lookup
 * returns data. The tables link up through token types: Pirate places PirateCannon, and
 * PirateCannon is in turn a key in the effect table, mapping to {Cannon}.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only Init writes the three tables and the getters never add to them, so an identifier type
/// without an entry at Init time stays without one until Init runs again.
/// </summary>
public class PreLoader : MonoBehaviour {

    /// <summary>
    /// Effect lists per identifier type. The None key holds nine shared effects. Many keys borrow
    /// effects named after other identifiers rather than having their own; the Turret and Marine
    /// entries, for example, reuse TurretCaptainAttack.
    /// </summary>
    Dictionary<Identifier.Type, List<Effect.Type>> identifierEffectTypes = new Dictionary<Identifier.Type, List<Effect.Type>>();
    /// <summary>
    /// Buff lists per identifier type. Far fewer identifier types have an entry here than in the
    /// effect table, and most lists hold a single buff.
    /// </summary>
    Dictionary<Identifier.Type, List<Buff.Type>> identifierBuffTypes = new Dictionary<Identifier.Type, List<Buff.Type>>();
	/// <summary>
	/// Token lists per identifier type: the identifier types that a key places on the field. Token
	/// types appear here only as values, never as keys.
	/// </summary>
	Dictionary<Identifier.Type, List<Identifier.Type>> identifierTokenTypes = new Dictionary<Identifier.Type, List<Identifier.Type>>();
	
	/// <summary>
	/// The three steps fill separate dictionaries, so their order does not matter. Because each
	/// step clears its table before adding, calling Init a second time rebuilds the same tables
	/// instead of throwing on keys that already exist.
	/// </summary>
	public void Init()
	{
		InitIdentifierEffect ();
		InitBuff ();
		InitToken ();
	}
	
	/// <summary>
	/// Every entry goes in through Dictionary.Add, which throws ArgumentException when the key is
	/// already present. A second Add for the same identifier type inside this method would
	/// therefore make Init throw.
	/// </summary>
	private void InitIdentifierEffect()
	{
		// identifier가 기본적으로 가지고 있는 effect
		identifierEffectTypes.Clear ();

		// Besides the general effects, None lists both LeaderManBeginner effects, which the
		// LeaderManBeginner and LeaderWomanBeginner entries further down list again.
		identifierEffectTypes.Add (Identifier.Type.None, 
                                   new List<Effect.Type> { Effect.Type.Hit,
															Effect.Type.Summon,
															Effect.Type.Token,
															Effect.Type.ItemDestroy,
															Effect.Type.MoveUp,
															Effect.Type.LeaderManBeginnerSummon,
															Effect.Type.LeaderManBeginnerSelect,		// 여자 리더도 사용함.
															Effect.Type.Dead,
															Effect.Type.Indicate});
        // Most keys map to a one-element list holding an effect of the same name. Keys with
        // several effects usually list attack, skill and damaged effects as separate entries.
        identifierEffectTypes.Add(Identifier.Type.Archer,
                                   new List<Effect.Type> { Effect.Type.Archer });
		identifierEffectTypes.Add (Identifier.Type.Warrior,
                                   new List<Effect.Type> { Effect.Type.Warrior });
        identifierEffectTypes.Add(Identifier.Type.MadScientist,
			                       new List<Effect.Type> { Effect.Type.MadScientist });
        identifierEffectTypes.Add(Identifier.Type.Cannon,
			                       new List<Effect.Type> { Effect.Type.Cannon });
        identifierEffectTypes.Add(Identifier.Type.Spearman,
			                       new List<Effect.Type> { Effect.Type.Spearman });
        identifierEffectTypes.Add(Identifier.Type.Bomber,
			                           new List<Effect.Type> { Effect.Type.Bomber });
		identifierEffectTypes.Add(Identifier.Type.Shield,
			                           new List<Effect.Type> { Effect.Type.Shield });
		// Grenade has two death effects. GrenadeDie is also listed under GermanyMan and
		// TimeBomber, so three keys return it.
		identifierEffectTypes.Add(Identifier.Type.Grenade,
			                           new List<Effect.Type> { Effect.Type.GrenadeDie,
																Effect.Type.GrenadeDieAttack});
		identifierEffectTypes.Add(Identifier.Type.IceQueen,
			                           new List<Effect.Type> { Effect.Type.IceQueen });
		identifierEffectTypes.Add(Identifier.Type.Chef,
			                           new List<Effect.Type> { Effect.Type.Chef });
		identifierEffectTypes.Add(Identifier.Type.SchoolBully,
			                           new List<Effect.Type> { Effect.Type.SchoolBully });
        // The order inside a list is kept as written: GetIdentifierEffects(SuperRobot) returns
        // SuperRobotWeapon first and SuperRobotSkill second.
        identifierEffectTypes.Add(Identifier.Type.SuperRobot,
							       new List<Effect.Type> { Effect.Type.SuperRobotWeapon,
															Effect.Type.SuperRobotSkill});
		identifierEffectTypes.Add(Identifier.Type.Mole,
						          new List<Effect.Type> { Effect.Type.MoleSkill });
		identifierEffectTypes.Add(Identifier.Type.EnergySword,
						          new List<Effect.Type> { Effect.Type.EnergySwordSkill });
		identifierEffectTypes.Add(Identifier.Type.MissileBase,
						          new List<Effect.Type> { Effect.Type.MissileBaseDamaged });
		identifierEffectTypes.Add(Identifier.Type.InvisibleMan,
						          new List<Effect.Type> { Effect.Type.InvisibleManSkill });
		identifierEffectTypes.Add(Identifier.Type.Dracula,
						          new List<Effect.Type> { Effect.Type.DraculaSkill });
		identifierEffectTypes.Add(Identifier.Type.ShadowNinja,
								  new List<Effect.Type> { Effect.Type.ShadowNinjaAttack,
						    										Effect.Type.ShadowNinjaSkill01,
						   											Effect.Type.ShadowNinjaSkill02});
		identifierEffectTypes.Add(Identifier.Type.AcidRain,
								  new List<Effect.Type> { Effect.Type.AcidRainDamaged });
		identifierEffectTypes.Add(Identifier.Type.Smaug,
								  new List<Effect.Type> { Effect.Type.SmaugSkill01,
															Effect.Type.SmaugSkill02});
		identifierEffectTypes.Add(Identifier.Type.Sealer,
								  new List<Effect.Type> { Effect.Type.SealerSkill01,
															Effect.Type.SealerSkill02,
															Effect.Type.SealerSkill03});
		identifierEffectTypes.Add(Identifier.Type.Healer,
								  new List<Effect.Type> { Effect.Type.HealerSkill });
		identifierEffectTypes.Add(Identifier.Type.WerewolfBeast,
								  new List<Effect.Type> { Effect.Type.WerewolfBeastAttack });
		identifierEffectTypes.Add(Identifier.Type.WerewolfMan,
	                              new List<Effect.Type> { Effect.Type.WerewolfSkill});
		identifierEffectTypes.Add(Identifier.Type.UFO,
							      new List<Effect.Type> { Effect.Type.UFOAttack,
															Effect.Type.UFOSkill});
		identifierEffectTypes.Add(Identifier.Type.Trapper,
							      new List<Effect.Type> { Effect.Type.TrapperSkill});
		identifierEffectTypes.Add(Identifier.Type.Electric,
							      new List<Effect.Type> { Effect.Type.ElectricSkill});
		identifierEffectTypes.Add(Identifier.Type.Defender,
							      new List<Effect.Type> { Effect.Type.DefenderAttack,
															Effect.Type.DefenderSkill01,
															Effect.Type.DefenderSkill02});
		identifierEffectTypes.Add(Identifier.Type.SummonPlace,
							      new List<Effect.Type> { Effect.Type.SummonPlaceSkill});
		identifierEffectTypes.Add(Identifier.Type.Triceratops,
							      new List<Effect.Type> { Effect.Type.TriceratopsSkill});
		identifierEffectTypes.Add(Identifier.Type.Golem,
							      new List<Effect.Type> { Effect.Type.GolemAttack});
		identifierEffectTypes.Add(Identifier.Type.Changer,
							      new List<Effect.Type> { Effect.Type.ChangerSkill});
		// Discounter has the longest own list, four effects: three numbered effects plus an
		// attack.
		identifierEffectTypes.Add(Identifier.Type.Discounter,
							      new List<Effect.Type> { Effect.Type.Discounter01,
															Effect.Type.Discounter02,
															Effect.Type.Discounter03,
															Effect.Type.DiscounterAttack});
		identifierEffectTypes.Add(Identifier.Type.Viper,
							      new List<Effect.Type> { Effect.Type.ViperSkill});
		identifierEffectTypes.Add(Identifier.Type.AngryMan,
							      new List<Effect.Type> { Effect.Type.AngryManAttack,
															Effect.Type.AngryManSkill});
		identifierEffectTypes.Add(Identifier.Type.Peltast,
							      new List<Effect.Type> { Effect.Type.PeltastSkill});
		identifierEffectTypes.Add(Identifier.Type.HumptyDumpty,
								  new List<Effect.Type> { Effect.Type.HumptyDumptySkill});
		identifierEffectTypes.Add(Identifier.Type.Pinocchio,
							      new List<Effect.Type> { Effect.Type.PinocchioSkill01,
															Effect.Type.PinocchioSkill02});
		identifierEffectTypes.Add(Identifier.Type.Wukong,
							      new List<Effect.Type> { Effect.Type.WukongSkill});
		identifierEffectTypes.Add(Identifier.Type.Silence,
							      new List<Effect.Type> { Effect.Type.Silence});
		identifierEffectTypes.Add(Identifier.Type.Artillery,
							      new List<Effect.Type> { Effect.Type.ArtillerySkill});
		identifierEffectTypes.Add(Identifier.Type.SnowWhite,
							      new List<Effect.Type> { Effect.Type.SnowWhiteSkill});
		identifierEffectTypes.Add(Identifier.Type.Sinking,
							      new List<Effect.Type> { Effect.Type.Sinking});
		identifierEffectTypes.Add(Identifier.Type.Tombstone,
							      new List<Effect.Type> { Effect.Type.Tombstone});
		identifierEffectTypes.Add(Identifier.Type.Slowing,
							      new List<Effect.Type> { Effect.Type.Slowing});
		identifierEffectTypes.Add(Identifier.Type.GermanyMan,
							      new List<Effect.Type> { Effect.Type.GermanyManAttack,
															Effect.Type.GrenadeDie});
		identifierEffectTypes.Add(Identifier.Type.Repay,
							      new List<Effect.Type> { Effect.Type.Repay,
															Effect.Type.RepayDamaged});
		identifierEffectTypes.Add(Identifier.Type.AttackUp,
							      new List<Effect.Type> { Effect.Type.AttackUp});
		identifierEffectTypes.Add(Identifier.Type.Arrow,
							      new List<Effect.Type> { Effect.Type.Arrow});
		identifierEffectTypes.Add(Identifier.Type.Recovery,
							      new List<Effect.Type> { Effect.Type.Recovery});
		identifierEffectTypes.Add(Identifier.Type.ArmorMan,
							      new List<Effect.Type> { Effect.Type.ArmorManAttack});
		identifierEffectTypes.Add(Identifier.Type.Alice,
							      new List<Effect.Type> { Effect.Type.AliceSkill});
		identifierEffectTypes.Add(Identifier.Type.ItemFatty,
							      new List<Effect.Type> { Effect.Type.ItemFatty});
		identifierEffectTypes.Add(Identifier.Type.ItemHider,
							      new List<Effect.Type> { Effect.Type.ItemHider});
		identifierEffectTypes.Add(Identifier.Type.Inflation,
							      new List<Effect.Type> { Effect.Type.Inflation01,
															Effect.Type.Inflation02,
															Effect.Type.Inflation03});
		identifierEffectTypes.Add(Identifier.Type.Mermaid,
							      new List<Effect.Type> { Effect.Type.MermaidSkill01,
															Effect.Type.MermaidSkill02});
		// TurretCaptainAttack is listed under eleven keys: TurretCaptain, Turret, Pirate, Poisoner
		// and seven of the Marine and EliteMarine entries.
		identifierEffectTypes.Add(Identifier.Type.TurretCaptain,
							      new List<Effect.Type> { Effect.Type.TurretCaptainAttack,
															Effect.Type.TurretCaptainSkill01,
															Effect.Type.TurretCaptainSkill02});
		// Turret is the token that TurretCaptain places in the token table. It carries the
		// captain's attack effect rather than an effect of its own name.
		identifierEffectTypes.Add(Identifier.Type.Turret,
							      new List<Effect.Type> { Effect.Type.TurretCaptainAttack});
		identifierEffectTypes.Add(Identifier.Type.Pirate,
							      new List<Effect.Type> { Effect.Type.PirateSkill,
															Effect.Type.TurretCaptainAttack});
		// PirateCannon is the token Pirate places, and it reuses the plain Cannon effect. Looking
		// up Pirate and then its token therefore yields PirateSkill, TurretCaptainAttack and
		// Cannon.
		identifierEffectTypes.Add(Identifier.Type.PirateCannon,
							      new List<Effect.Type> { Effect.Type.Cannon});
		// LittlePig borrows ShadowNinjaSkill02, the third ShadowNinja effect. In the token table
		// it places Wall, which has no effect entry, so GetIdentifierEffects(Wall) returns null.
		identifierEffectTypes.Add(Identifier.Type.LittlePig,
							      new List<Effect.Type> { Effect.Type.ShadowNinjaSkill02});
		identifierEffectTypes.Add(Identifier.Type.GuanYu,
							      new List<Effect.Type> { Effect.Type.GuanYuAttack,
															Effect.Type.GuanYuSkill,
															Effect.Type.GuanYuSkillDamaged});
		identifierEffectTypes.Add(Identifier.Type.YiSunSin,
						          new List<Effect.Type> { Effect.Type.YiSunSinAttack,
															Effect.Type.YiSunSinSkill});
		identifierEffectTypes.Add(Identifier.Type.HongGildong,
						          new List<Effect.Type> { Effect.Type.HongGildongAttack,
															Effect.Type.HongGildongSkill});
		identifierEffectTypes.Add(Identifier.Type.Samurai,
							      new List<Effect.Type> { Effect.Type.SamuraiAttack,
															Effect.Type.SamuraiSkill});
		identifierEffectTypes.Add(Identifier.Type.Scarecrow,
							      new List<Effect.Type> { Effect.Type.ScarecrowDead});
		identifierEffectTypes.Add(Identifier.Type.JasonTomb,
							      new List<Effect.Type> { Effect.Type.JasonTombDead});
		identifierEffectTypes.Add(Identifier.Type.Wizard,
							      new List<Effect.Type> { Effect.Type.WizardSkill01,
															Effect.Type.WizardSkill02});
		identifierEffectTypes.Add(Identifier.Type.Jackolantern,
							      new List<Effect.Type> { Effect.Type.JackolanternSkill01,
															Effect.Type.JackolanternSkill02});
		identifierEffectTypes.Add(Identifier.Type.Biker,
							      new List<Effect.Type> { Effect.Type.BikerSkill,
															Effect.Type.BikerSkillDamaged,
															Effect.Type.BikerMove});
		identifierEffectTypes.Add(Identifier.Type.Jumper,
							      new List<Effect.Type> { Effect.Type.JumperIdle,
															Effect.Type.JumperSkill01,
															Effect.Type.JumperSkill02});
		identifierEffectTypes.Add(Identifier.Type.GoBack,
							      new List<Effect.Type> { Effect.Type.GoBack});
		identifierEffectTypes.Add(Identifier.Type.LeaderManBeginner,
							      new List<Effect.Type> { Effect.Type.LeaderManBeginnerSummon,
															Effect.Type.LeaderManBeginnerSelect});
		identifierEffectTypes.Add(Identifier.Type.LeaderWomanBeginner,
							      new List<Effect.Type> { Effect.Type.LeaderManBeginnerSummon,	
															Effect.Type.LeaderManBeginnerSelect});
		identifierEffectTypes.Add(Identifier.Type.Hopper,
							      new List<Effect.Type> { Effect.Type.HopperAttack,
															Effect.Type.HopperSkill});
		identifierEffectTypes.Add(Identifier.Type.Maid,
							      new List<Effect.Type> { Effect.Type.MaidSkill});
		identifierEffectTypes.Add(Identifier.Type.Magnet,
							      new List<Effect.Type> { Effect.Type.MagnetSkill});
		identifierEffectTypes.Add(Identifier.Type.Potion,
							      new List<Effect.Type> { Effect.Type.Potion});
		identifierEffectTypes.Add(Identifier.Type.Duplication,
							      new List<Effect.Type> { Effect.Type.Duplication});
		// Shepherd reuses the MadScientist effect. Both place a token (Lamb and Frog
		// respectively), but only MadScientist also has a buff entry.
		identifierEffectTypes.Add(Identifier.Type.Shepherd,
							      new List<Effect.Type> { Effect.Type.MadScientist});
		// Mourner has no effect of its own name and borrows one effect each from the Hopper and
		// WerewolfMan entries.
		identifierEffectTypes.Add(Identifier.Type.Mourner,
							      new List<Effect.Type> { Effect.Type.HopperAttack,
															Effect.Type.WerewolfSkill});
        // TimeBomber lists only GrenadeDie, the same death effect as Grenade, and in the token
        // table it places ItemTimeBomber.
        identifierEffectTypes.Add(Identifier.Type.TimeBomber,
                                  new List<Effect.Type> { Effect.Type.GrenadeDie});
        identifierEffectTypes.Add(Identifier.Type.OffenseShaman,
                                  new List<Effect.Type> { Effect.Type.OffenseTotemSkill });
        identifierEffectTypes.Add(Identifier.Type.DefenseShaman,
								  new List<Effect.Type> { Effect.Type.DefenseTotemSkill01,
								  											Effect.Type.DefenseTotemSkill02});
        identifierEffectTypes.Add(Identifier.Type.Poisoner,
								  new List<Effect.Type> { Effect.Type.TurretCaptainAttack,  // 터렛 캡틴 소환하므로 넣어준다.
											  					Effect.Type.ViperSkill,			 // 바이퍼 영향이니 넣어준다.
                                                                Effect.Type.PoisonerSkill01,
                                                                Effect.Type.PoisonerSkill02});
        identifierEffectTypes.Add(Identifier.Type.Catapult,
                                  new List<Effect.Type> { Effect.Type.CatapultSkill });
        // OffenseTotem is the token that OffenseShaman places. It repeats the shaman's
        // OffenseTotemSkill, adds AttackUp (the same effect the AttackUp key lists), and also has
        // a buff entry of its own.
        identifierEffectTypes.Add(Identifier.Type.OffenseTotem,
                                  new List<Effect.Type> { Effect.Type.OffenseTotemSkill,
                                                          Effect.Type.AttackUp});
        // Each Marine and EliteMarine key borrows exactly one attack effect: TurretCaptainAttack,
        // AngryManAttack, UFOAttack or Warrior. None of them has an effect of its own name.
        identifierEffectTypes.Add(Identifier.Type.MarineLongLow01,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.MarineLongLow02,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.MarineLongMedium01,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.MarineLongTop01,
                                  new List<Effect.Type> { Effect.Type.AngryManAttack });
        identifierEffectTypes.Add(Identifier.Type.MarineLongTop02,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.MarineShortMedium01,
                                  new List<Effect.Type> { Effect.Type.Warrior });
        identifierEffectTypes.Add(Identifier.Type.MarineShortTop02,
                                  new List<Effect.Type> { Effect.Type.Warrior });
        identifierEffectTypes.Add(Identifier.Type.EliteMarineLongMedium01,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.EliteMarineLongMedium02,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.EliteMarineLongTop01,
                                  new List<Effect.Type> { Effect.Type.TurretCaptainAttack });
        identifierEffectTypes.Add(Identifier.Type.EliteMarineLongTop02,
                                  new List<Effect.Type> { Effect.Type.UFOAttack });
        identifierEffectTypes.Add(Identifier.Type.EliteMarineShortTop01,
                                  new List<Effect.Type> { Effect.Type.Warrior });
        // Zatoichi and RockStar likewise map only to the Warrior effect. Together with Warrior and
        // the three short-range Marine entries, six keys return it.
        identifierEffectTypes.Add(Identifier.Type.Zatoichi,
                                  new List<Effect.Type> { Effect.Type.Warrior });
        identifierEffectTypes.Add(Identifier.Type.RockStar,
                                  new List<Effect.Type> { Effect.Type.Warrior });
        // Paladin combines the borrowed ArmorManAttack with its own PaladinSkill.
        identifierEffectTypes.Add(Identifier.Type.Paladin,
                                  new List<Effect.Type> { Effect.Type.ArmorManAttack,
                                                            Effect.Type.PaladinSkill});
    }
    
	/// <summary>
	/// The buff table uses the same identifier type keys as the effect table, but many keys with
	/// effect entries are absent here.
	/// </summary>
	private void InitBuff()
	{
		// Identifier가 기본적으로 가지고 있거나 상대에게 Buff를 걸어주는 목록
		identifierBuffTypes.Clear ();

        identifierBuffTypes.Add(Identifier.Type.Shield,
                                new List<Buff.Type> { Buff.Type.Shield });
		identifierBuffTypes.Add(Identifier.Type.IceQueen,
                                new List<Buff.Type> { Buff.Type.IceQueen });
		identifierBuffTypes.Add(Identifier.Type.MadScientist,
                                new List<Buff.Type> { Buff.Type.MadScientist });
		identifierBuffTypes.Add(Identifier.Type.ShadowNinja,
                                new List<Buff.Type> { Buff.Type.ShadowNinja });
        identifierBuffTypes.Add(Identifier.Type.Chef,
                                new List<Buff.Type> { Buff.Type.Chef });
        // ItemAttack, ItemMove and ItemHealth (further down) are three of the four token types
        // listed under None in the token table. None of the three has an effect entry, so only
        // GetBuffs returns data for them.
        identifierBuffTypes.Add(Identifier.Type.ItemAttack,
			                    new List<Buff.Type> { Buff.Type.ItemAttack });
		identifierBuffTypes.Add(Identifier.Type.ItemMove,
			                    new List<Buff.Type> { Buff.Type.ItemMove });
		identifierBuffTypes.Add(Identifier.Type.InvisibleMan,
			                    new List<Buff.Type> { Buff.Type.InvisibleMan });
		// Sealer and Defender are the only keys with two buffs. Each pairs a buff of its own name
		// with a Conductor buff.
		identifierBuffTypes.Add(Identifier.Type.Sealer,
			                    new List<Buff.Type> { Buff.Type.Sealer,
														Buff.Type.SealerConductor});
		identifierBuffTypes.Add(Identifier.Type.Ent,
			                    new List<Buff.Type> { Buff.Type.Ent});
		identifierBuffTypes.Add(Identifier.Type.RobotCar,
			                    new List<Buff.Type> { Buff.Type.RobotCar});
		identifierBuffTypes.Add(Identifier.Type.Defender,
			                    new List<Buff.Type> { Buff.Type.Defender,
														Buff.Type.DefenderConductor});
		identifierBuffTypes.Add(Identifier.Type.SummonPlace,
			                    new List<Buff.Type> { Buff.Type.SummonPlace});
		identifierBuffTypes.Add(Identifier.Type.ItemHealth,
			                    new List<Buff.Type> { Buff.Type.ItemHealth});
		identifierBuffTypes.Add(Identifier.Type.Viper,
			                    new List<Buff.Type> { Buff.Type.Viper});
		identifierBuffTypes.Add(Identifier.Type.Peltast,
			                    new List<Buff.Type> { Buff.Type.Peltast});
		// ItemHider is the token that Hider places, and it is one of the few item types with both
		// an effect entry and a buff entry.
		identifierBuffTypes.Add(Identifier.Type.ItemHider,
			                    new List<Buff.Type> { Buff.Type.ItemHider});
		identifierBuffTypes.Add(Identifier.Type.Pinocchio,
			                    new List<Buff.Type> { Buff.Type.Pinocchio});
		identifierBuffTypes.Add(Identifier.Type.Silence,
			                    new List<Buff.Type> { Buff.Type.Silence});
		identifierBuffTypes.Add(Identifier.Type.Slowing,
			                    new List<Buff.Type> { Buff.Type.Slowing});
		identifierBuffTypes.Add(Identifier.Type.Repay,
			                    new List<Buff.Type> { Buff.Type.Repay});
		identifierBuffTypes.Add(Identifier.Type.Alice,
			                    new List<Buff.Type> { Buff.Type.Alice});
        identifierBuffTypes.Add(Identifier.Type.YiSunSin,
                                new List<Buff.Type> { Buff.Type.YiSunSin });
        // This entry is keyed by HongGildongDummy, the token that HongGildong places, not by
        // HongGildong itself, which has no buff entry.
        identifierBuffTypes.Add(Identifier.Type.HongGildongDummy,
                                new List<Buff.Type> { Buff.Type.HongGildongDummy });
        // Submarine appears only in this table. GetIdentifierEffects(Submarine) and
        // GetTokenTypes(Submarine) both return null.
        identifierBuffTypes.Add(Identifier.Type.Submarine,
                                new List<Buff.Type> { Buff.Type.Submarine });
        identifierBuffTypes.Add(Identifier.Type.AttackUp,
                                new List<Buff.Type> { Buff.Type.AttackUp });
        identifierBuffTypes.Add(Identifier.Type.SchoolBully,
                                new List<Buff.Type> { Buff.Type.SchoolBully });
        // The buff sits on OffenseTotem, the token, while OffenseShaman, the identifier that
        // places it, has no buff entry.
        identifierBuffTypes.Add(Identifier.Type.OffenseTotem,
                                new List<Buff.Type> { Buff.Type.OffenseTotem });
        identifierBuffTypes.Add(Identifier.Type.Poisoner,
                                new List<Buff.Type> { Buff.Type.Poisoner });
	}

	private void InitToken()
	{
		// 전장에 소환하는 token 타입
		// None은 GroundExpend때문에 어쩔 수 없이 넣어줌
		identifierTokenTypes.Clear ();

		// Of these four item tokens, three also have buff entries. ItemRandom appears in no other
		// table, so its effect and buff lookups return null.
		identifierTokenTypes.Add (Identifier.Type.None,
                                new List<Identifier.Type> { Identifier.Type.ItemAttack,
															Identifier.Type.ItemHealth,
															Identifier.Type.ItemMove,
															Identifier.Type.ItemRandom});
		// Token lists are one level deep. No token type listed as a value is also a key here, so
		// GetTokenTypes called on any token returns null.
		identifierTokenTypes.Add (Identifier.Type.MadScientist,
                                new List<Identifier.Type> { Identifier.Type.Frog});
        identifierTokenTypes.Add(Identifier.Type.LandmineRobot,
                                new List<Identifier.Type> { Identifier.Type.ItemLandmineRobot });
		identifierTokenTypes.Add (Identifier.Type.HumptyDumpty,
                                new List<Identifier.Type> { Identifier.Type.Chicken});
		identifierTokenTypes.Add (Identifier.Type.LittlePig,
                                new List<Identifier.Type> { Identifier.Type.Wall});
		identifierTokenTypes.Add (Identifier.Type.WerewolfMan,
                                new List<Identifier.Type> { Identifier.Type.WerewolfBeast});
		// Zombie has a token entry only. GetIdentifierEffects(Zombie) and GetBuffs(Zombie) both
		// return null, and the same holds for Rats and Necromancer.
		identifierTokenTypes.Add (Identifier.Type.Zombie,
                                new List<Identifier.Type> { Identifier.Type.ZombieInfectee});
		identifierTokenTypes.Add (Identifier.Type.ShadowNinja,
                                new List<Identifier.Type> { Identifier.Type.ItemShadowNinja});
        identifierTokenTypes.Add(Identifier.Type.Ent,
                                new List<Identifier.Type> { Identifier.Type.ItemEnt});
        identifierTokenTypes.Add(Identifier.Type.Trapper,
                                new List<Identifier.Type> { Identifier.Type.ItemTrapper});
        identifierTokenTypes.Add(Identifier.Type.Rats,
                                new List<Identifier.Type> { Identifier.Type.Rat});
        // Apart from None, Changer is the only key with more than one token. Golem has an effect
        // entry (GolemAttack); Chicken, which HumptyDumpty also places, has none.
        identifierTokenTypes.Add(Identifier.Type.Changer,
                                new List<Identifier.Type> { Identifier.Type.Golem,
                                                            Identifier.Type.Chicken});
        identifierTokenTypes.Add(Identifier.Type.Hider,
                                new List<Identifier.Type> { Identifier.Type.ItemHider});
        identifierTokenTypes.Add(Identifier.Type.SnowWhite,
                                new List<Identifier.Type> { Identifier.Type.Dwarf});
        identifierTokenTypes.Add(Identifier.Type.TurretCaptain,
                                new List<Identifier.Type> { Identifier.Type.Turret});
        identifierTokenTypes.Add(Identifier.Type.Pirate,
                                new List<Identifier.Type> { Identifier.Type.PirateCannon});
        // Fatty has no effect entry itself, but its token ItemFatty does.
        identifierTokenTypes.Add(Identifier.Type.Fatty,
                                new List<Identifier.Type> { Identifier.Type.ItemFatty});
        identifierTokenTypes.Add(Identifier.Type.HongGildong,
                                new List<Identifier.Type> { Identifier.Type.HongGildongDummy});
        identifierTokenTypes.Add(Identifier.Type.Samurai,
                                new List<Identifier.Type> { Identifier.Type.Scarecrow});
        identifierTokenTypes.Add(Identifier.Type.Jason,
                                new List<Identifier.Type> { Identifier.Type.JasonTomb});
        identifierTokenTypes.Add(Identifier.Type.Shover,
								new List<Identifier.Type> { Identifier.Type.ItemShover});
        identifierTokenTypes.Add(Identifier.Type.Shepherd,
								new List<Identifier.Type> { Identifier.Type.Lamb});
        identifierTokenTypes.Add(Identifier.Type.TimeBomber,
                                new List<Identifier.Type> { Identifier.Type.ItemTimeBomber});
        identifierTokenTypes.Add(Identifier.Type.DefenseShaman,
                                new List<Identifier.Type> { Identifier.Type.DefenseTotem});
        identifierTokenTypes.Add(Identifier.Type.Barracks,
                                new List<Identifier.Type> { Identifier.Type.BarracksSoldier});
        identifierTokenTypes.Add(Identifier.Type.OffenseShaman,
                                new List<Identifier.Type> { Identifier.Type.OffenseTotem});
        // Necromancer places the same ItemShover token as Shover, so two keys share one token
        // type.
        identifierTokenTypes.Add(Identifier.Type.Necromancer,
                                new List<Identifier.Type> { Identifier.Type.ItemShover});
	}
    /// <summary>
    /// Returns the stored list itself rather than a copy, so a change made through the returned
    /// IList changes the table. A type without an entry gets null, and before Init has run every
    /// type gets null, so callers must check for null.
    /// </summary>
    public IList<Effect.Type> GetIdentifierEffects(Identifier.Type type)
    {
        if (identifierEffectTypes.ContainsKey(type) == false)
        {
            return null;
        }

        return identifierEffectTypes[type];
    }
    /// <summary>
    /// Follows the same null-on-missing rule. GetBuffs(Warrior) returns null because Warrior has
    /// only an effect entry.
    /// </summary>
    public IList<Buff.Type> GetBuffs(Identifier.Type type)
    {
        if (identifierBuffTypes.ContainsKey(type) == false)
        {
            return null;
        }

        return identifierBuffTypes[type];
    }
	/// <summary>
	/// GetTokenTypes(Pirate) returns the list {PirateCannon}, while GetTokenTypes(PirateCannon)
	/// returns null because tokens are never keys.
	/// </summary>
	public IList<Identifier.Type> GetTokenTypes(Identifier.Type type)
	{
		if (identifierTokenTypes.ContainsKey (type) == false) {
			return null;
		} 

		return identifierTokenTypes[type];
	}
}
