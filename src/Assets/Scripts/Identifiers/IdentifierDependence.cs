/*
 * Maps identifier types to lists of path strings that each type depends on. Init rebuilds the
 * whole table and Find reads one entry, so Init has to run before Find can return anything; on an
 * empty table every lookup gives null.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdentifierDependence
{
    /// <summary>
    /// Each value list holds one or more strings, and several types share the same string, e.g.
    /// both LeaderWomanTallBeginner variants list one identical entry.
    /// </summary>
    private Dictionary<Identifier.Type, List<string>> dependences = new Dictionary<Identifier.Type, List<string>>();

    public IdentifierDependence()
    {
    }

    public void Init()
    {
		// Clearing first lets Init run more than once: Dictionary.Add throws on a key already
		// present, so without this a second call would fail on the first Add.
		dependences.Clear();
		dependences.Add(Identifier.Type.Bomber, new List<string>() { "f/effectgrenadedie" });
		dependences.Add(Identifier.Type.Biker, new List<string>() { "f/effectbikermove" });
		dependences.Add(Identifier.Type.Electric, new List<string>() { "f/effectelectricidle" });
		dependences.Add(Identifier.Type.Mole, new List<string>() { "f/effectmoleidle" });
		dependences.Add(Identifier.Type.Smaug, new List<string>() { "f/effectsmaugskill01" });
		dependences.Add(Identifier.Type.SummonPlace, new List<string>() { "f/effectsummonplaceidle" });
		dependences.Add(Identifier.Type.WerewolfMan, new List<string>() { "f/effectinvisiblemanskill" });
		dependences.Add(Identifier.Type.Wukong, new List<string>() { "f/effectchangerskill" });
		// ZombieInfectee lists two strings, one of which also appears under Zombie, so a caller
		// collecting paths for both types can get that string twice.
		dependences.Add(Identifier.Type.ZombieInfectee, new List<string>() { "e/zombie", "f/effectzombieidle" });
		dependences.Add(Identifier.Type.Triceratops, new List<string>() { "f/effecttriceratopsidle" });
		dependences.Add(Identifier.Type.Chef, new List<string>() { "f/effectchefidle" });
		dependences.Add(Identifier.Type.Zombie, new List<string>() { "f/effectzombieidle" });
		dependences.Add(Identifier.Type.InvisibleMan, new List<string>() { "f/effectinvisiblemanidle" });
		dependences.Add(Identifier.Type.TurretCaptain, new List<string>() { "e/snowwhite" });
		dependences.Add(Identifier.Type.Turret, new List<string>() { "e/crossbowman" });
		dependences.Add(Identifier.Type.Pirate, new List<string>() { "e/electric" });
		dependences.Add(Identifier.Type.PirateCannon, new List<string>() { "e/grenade" });
		dependences.Add(Identifier.Type.YiSunSin, new List<string>() { "e/sealer" });
		dependences.Add(Identifier.Type.Mermaid, new List<string>() { "e/humptydumpty" });
		// Jumper is the only type with three entries; Find(Identifier.Type.Jumper) returns all
		// three in this order.
		dependences.Add(Identifier.Type.Jumper, new List<string>() { "f/effectjumperidle", "f/effectjumperskill01", "f/effectjumperskill02" });
		dependences.Add(Identifier.Type.Wizard, new List<string>() { "f/effectwizardidle" });
		dependences.Add(Identifier.Type.SchoolBully, new List<string>() { "f/effectschoolbullyidle" });
		dependences.Add(Identifier.Type.LeaderWomanTallBeginnerTraining, new List<string>() { "e/leaderWomanTallBeginner" });
		dependences.Add(Identifier.Type.HongGildongDummy, new List<string>() { "e/honggildong" });
        dependences.Add(Identifier.Type.LeaderWomanTallBeginnerTry, new List<string>() { "e/leaderWomanTallBeginner" });
        dependences.Add(Identifier.Type.LeaderAllianceSoldier, new List<string>() { "e/marineshortlow01" });
        dependences.Add(Identifier.Type.LeaderAlliance, new List<string>() { "e/marineshortmedium02" });
        dependences.Add(Identifier.Type.LeaderWalterAdjutant, new List<string>() { "e/turretcaptain" });
        dependences.Add(Identifier.Type.LeaderJason, new List<string>() { "e/jason" });
        dependences.Add(Identifier.Type.LeaderMourner, new List<string>() { "e/mourner" });
        dependences.Add(Identifier.Type.Necromancer, new List<string>() { "e/shover" });
        dependences.Add(Identifier.Type.RockStar, new List<string>() { "e/alice" });
    }

    /// <summary>
    /// Returns null for any type without an entry, e.g. Find(Identifier.Type.Defender), since no
    /// Add covers it, so callers must check for null. A hit returns the stored list itself, so
    /// edits a caller makes to it change the table until the next Init.
    /// </summary>
    public List<string> Find(Identifier.Type theType)
    {
        if (dependences.ContainsKey(theType) == false)
        {
            return null;
        }
        return dependences[theType];
    }
}
