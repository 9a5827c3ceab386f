/*
 * Shows the player a notice, with a negative sound, when they click a range mark on a tile where
 * the action cannot be done. Init finds the game window and unit manager, stores the team and the
 * per-mark Range objects, then builds three tables: reason to text, mark type to its base range
 * type, and base range type to a reason that stays silent. Do runs only for the My team; it
 * settles MarkMove clicks on its own, otherwise asks the base Range why the tile is inactive and
 * shows the matching text unless the reason is none, success or excepted. Init must succeed before
 * Do, since Do logs and returns while the window or ranges are null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RangeNotice
{
    private GameWnd gameWnd = null;
    private UnitManager unitManager;

    private Identifier.Team team;
    /// <summary>
    /// Looked up only with base types produced by rangeTypes, so Off and Half variants need no
    /// entries of their own.
    /// </summary>
    private Dictionary<Identifier.Type, Range> ranges = null;

    /// <summary>
    /// Each reason a Range can report for an inactive tile, mapped to its notice text; a reason
    /// missing here makes Do log error 4 with no sound or notice.
    /// </summary>
    private Dictionary<Range.InactiveType, TextType> textTypes = new Dictionary<Range.InactiveType, TextType>();
    /// <summary>
    /// Clicked mark type to the base type whose Range is consulted; a type missing here makes Do
    /// log error 2.
    /// </summary>
    private Dictionary<Identifier.Type, Identifier.Type> rangeTypes = new Dictionary<Identifier.Type, Identifier.Type>();
    /// <summary>
    /// Base range types paired with the one reason that produces no notice: a move or attack range
    /// failing only because the tile holds a friendly unit stays silent.
    /// </summary>
    private Dictionary<Identifier.Type, Range.InactiveType> excpets = new Dictionary<Identifier.Type, Range.InactiveType>();

    public void Init(Identifier.Team theTeam, Dictionary<Identifier.Type, Range> theRanges)
    {
        // Each lookup failure logs its own code and returns early, leaving ranges null, so every
        // later Do call stops at its first check.
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        team = theTeam;
        ranges = theRanges;
        AddTextTypes();
        AddRangeTypes();
        AddExcepts();
    }

    private void AddTextTypes()
    {
        // Clearing before Add lets Init run again without Dictionary.Add throwing on existing
        // keys.
        textTypes.Clear();
        textTypes.Add(Range.InactiveType.Unit, TextType.RangeNotice_AddTextTypes01);
        textTypes.Add(Range.InactiveType.NotUnit, TextType.RangeNotice_AddTextTypes02);
        textTypes.Add(Range.InactiveType.MyTeam, TextType.RangeNotice_AddTextTypes03);
        textTypes.Add(Range.InactiveType.NotMyTeam, TextType.RangeNotice_AddTextTypes04);
        textTypes.Add(Range.InactiveType.Leader, TextType.RangeNotice_AddTextTypes05);
        textTypes.Add(Range.InactiveType.NotLeader, TextType.RangeNotice_AddTextTypes06);
        textTypes.Add(Range.InactiveType.Werewolf, TextType.RangeNotice_AddTextTypes07);
        textTypes.Add(Range.InactiveType.Token, TextType.RangeNotice_AddTextTypes08);
        textTypes.Add(Range.InactiveType.BuffIceQueen, TextType.RangeNotice_AddTextTypes09);
        textTypes.Add(Range.InactiveType.BuffItemHider, TextType.RangeNotice_AddTextTypes10);
        textTypes.Add(Range.InactiveType.BuffInvisibleMan, TextType.RangeNotice_AddTextTypes11);
        textTypes.Add(Range.InactiveType.BuffSubmarine, TextType.RangeNotice_AddTextTypes12);
        textTypes.Add(Range.InactiveType.BuffNotPush, TextType.RangeNotice_AddTextTypes13);
        textTypes.Add(Range.InactiveType.RideUFO, TextType.RangeNotice_AddTextTypes14);
        textTypes.Add(Range.InactiveType.HandFull, TextType.RangeNotice_AddTextTypes15);
        textTypes.Add(Range.InactiveType.CannotAttacked, TextType.RangeNotice_AddTextTypes16);
        textTypes.Add(Range.InactiveType.CannotAttack, TextType.RangeNotice_AddTextTypes17);
        textTypes.Add(Range.InactiveType.CannotDulication, TextType.RangeNotice_AddTextTypes18);
        textTypes.Add(Range.InactiveType.Entrance, TextType.RangeNotice_AddTextTypes19);
        textTypes.Add(Range.InactiveType.NotEntrance, TextType.RangeNotice_AddTextTypes20);
        textTypes.Add(Range.InactiveType.HaveTeamItem, TextType.RangeNotice_AddTextTypes21);
        textTypes.Add(Range.InactiveType.NotEntranceFront, TextType.RangeNotice_AddTextTypes22);
        textTypes.Add(Range.InactiveType.CannotMove, TextType.RangeNotice_AddTextTypes23);
        textTypes.Add(Range.InactiveType.CannotCross, TextType.RangeNotice_AddTextTypes24);
        textTypes.Add(Range.InactiveType.NotMe, TextType.RangeNotice_AddTextTypes25);
        textTypes.Add(Range.InactiveType.MaxSkillSummon, TextType.RangeNotice_AddTextTypes26);
        textTypes.Add(Range.InactiveType.GraveEmptyOrHandFull, TextType.RangeNotice_AddTextTypes27);
        textTypes.Add(Range.InactiveType.NotEmptyMagnet, TextType.RangeNotice_AddTextTypes28);
        textTypes.Add(Range.InactiveType.NotItem, TextType.RangeNotice_AddTextTypes29);
        textTypes.Add(Range.InactiveType.Moved, TextType.RangeNotice_AddTextTypes30);
        textTypes.Add(Range.InactiveType.NotEmptySamurai, TextType.RangeNotice_AddTextTypes31);
        textTypes.Add(Range.InactiveType.NotEmptyTriceratops, TextType.RangeNotice_AddTextTypes32);
        textTypes.Add(Range.InactiveType.NotAttackAndPush, TextType.RangeNotice_AddTextTypes33);
        textTypes.Add(Range.InactiveType.OutSkillRange, TextType.RangeNotice_AddTextTypes34);
        // Two reasons share one text here, so both show the same notice.
        textTypes.Add(Range.InactiveType.ActiveMarkOutSkillRange, TextType.RangeNotice_AddTextTypes34);
        textTypes.Add(Range.InactiveType.NotActiveSkill, TextType.RangeNotice_AddTextTypes35);
        textTypes.Add(Range.InactiveType.EnergyFull, TextType.RangeNotice_AddTextTypes36);
        textTypes.Add(Range.InactiveType.AttackIsZero, TextType.RangeNotice_AddTextTypes37);
        textTypes.Add(Range.InactiveType.ExistUnit, TextType.RangeNotice_AddTextTypes38);
        textTypes.Add(Range.InactiveType.CannotSelect, TextType.RangeNotice_AddTextTypes39);
    }

    private void AddRangeTypes()
    {
        rangeTypes.Clear();
        // Each base type maps to itself and its Off variant to the base; MarkAttackHalf and
        // MarkAttackHalfOff also fold into MarkAttack, so they read the same Range.
        rangeTypes.Add(Identifier.Type.MarkEntrance, Identifier.Type.MarkEntrance);
        rangeTypes.Add(Identifier.Type.MarkEntranceOff, Identifier.Type.MarkEntrance);
        rangeTypes.Add(Identifier.Type.MarkMove, Identifier.Type.MarkMove);
        rangeTypes.Add(Identifier.Type.MarkMoveOff, Identifier.Type.MarkMove);
        rangeTypes.Add(Identifier.Type.MarkAttack, Identifier.Type.MarkAttack);
        rangeTypes.Add(Identifier.Type.MarkAttackOff, Identifier.Type.MarkAttack);
        rangeTypes.Add(Identifier.Type.MarkSkill, Identifier.Type.MarkSkill);
        rangeTypes.Add(Identifier.Type.MarkSkillOff, Identifier.Type.MarkSkill);
        rangeTypes.Add(Identifier.Type.MarkAttackExplosion, Identifier.Type.MarkAttackExplosion);
        rangeTypes.Add(Identifier.Type.MarkAttackExplosionOff, Identifier.Type.MarkAttackExplosion);
        rangeTypes.Add(Identifier.Type.MarkSkillExplosion, Identifier.Type.MarkSkillExplosion);
        rangeTypes.Add(Identifier.Type.MarkSkillExplosionOff, Identifier.Type.MarkSkillExplosion);
        rangeTypes.Add(Identifier.Type.MarkEntranceExplosion, Identifier.Type.MarkEntranceExplosion);
        rangeTypes.Add(Identifier.Type.MarkMagic, Identifier.Type.MarkMagic);
        rangeTypes.Add(Identifier.Type.MarkMagicOff, Identifier.Type.MarkMagic);
        rangeTypes.Add(Identifier.Type.MarkMagicExplosion, Identifier.Type.MarkMagicExplosion);
        rangeTypes.Add(Identifier.Type.MarkMagicExplosionOff, Identifier.Type.MarkMagicExplosion);
        rangeTypes.Add(Identifier.Type.MarkAttackHalf, Identifier.Type.MarkAttack);
        rangeTypes.Add(Identifier.Type.MarkAttackHalfOff, Identifier.Type.MarkAttack);
    }

    private void AddExcepts()
    {
        excpets.Clear();
        // A MarkMove click is always settled by OutRangeNotice before this table is used, but
        // MarkMoveOff folds into MarkMove and is filtered by this entry.
        excpets.Add(Identifier.Type.MarkMove, Range.InactiveType.MyTeam);
        excpets.Add(Identifier.Type.MarkAttack, Range.InactiveType.MyTeam);
    }

    /// <summary>
    /// A click passes the team gate, the MarkMove special case, the mark-to-range lookup, the
    /// reason query and the filters before sound and text play. Example: a MarkAttackOff tile maps
    /// to MarkAttack; if that Range reports MyTeam, Except matches and nothing is shown, while
    /// CannotAttack would show text 17.
    /// </summary>
    public void Do(Identifier.Type type, int mapIndex)
    {
        if (gameWnd == null || ranges == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Notices are only for the local player's own ranges; other teams return silently.
        if (team != Identifier.Team.My)
        {
            return;
        }

        // A true result means the click is fully handled, whether or not a notice was shown.
        if (OutRangeNotice(type, mapIndex))
        {
            return;
        }

        if (!rangeTypes.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Identifier.Type rangeType = rangeTypes[type];

        if (!ranges.ContainsKey(rangeType))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Range.InactiveType inactiveType = ranges[rangeType].GetInactiveType(mapIndex);
        // Not and Success leave nothing to complain about.
        if (inactiveType == Range.InactiveType.Not || inactiveType == Range.InactiveType.Success)
        {
            return;
        }

        if (Except(rangeType, inactiveType))
        {
            return;
        }

        if (!textTypes.ContainsKey(inactiveType))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The text lookup is checked before the sound, so an unmapped reason only logs and plays
        // nothing.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameNegative); 

        TextType textType = textTypes[inactiveType];
        gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(textType));
    }

    // 끝단 이동 마크를 클릭할 경우, 아군 부활 마크를 클릭할 경우에는 안내문이 나와야 함.
    private bool OutRangeNotice(Identifier.Type type, int mapIndex)
    {
        if (unitManager == null)
        {
            // With no unit manager this returns false, so Do falls through to the normal range
            // check.
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // Only MarkMove is handled here; every other type, MarkMoveOff included, continues in Do.
        if (type != Identifier.Type.MarkMove)
        {
            return false;
        }

        // A move mark on a tile held by a unit of the same team is consumed silently; an empty
        // tile or one held by another team gets the generic notice below.
        Identifier identifier = unitManager.MapIndex.Find(mapIndex);
        if (identifier != null && identifier.TheTeam == team)
        {
            return true;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameNegative); 

        gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.RangeNotice_Do));
        return true;
    }

    private bool Except(Identifier.Type rangeType, Range.InactiveType inactiveType)
    {
        // True only when the base type has an entry and its reason equals the given one; e.g.
        // MarkAttack with MyTeam gives true, MarkAttack with CannotAttack gives false.
        if (!excpets.ContainsKey(rangeType))
        {
            return false;
        }

        if (excpets[rangeType] != inactiveType)
        {
            return false;
        }

        return true;
    }

}
