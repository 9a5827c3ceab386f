/*
 * Holds a defender in place and, while it stays there, spreads BuffDefender to nearby allied
 * units. OnInit caches components and managers and records the starting position. OnFire plays one
 * effect on the unit and a second effect on each occupied cell of the ability's skill explosion
 * pattern around it. On each OnUpdate, the buff ends if the unit leaves the field, drifts from its
 * recorded position or is frozen by IceQueen; otherwise AddBuff covers the eligible allies. Every
 * buff and effect it creates is kept in a list so that Clear can end them all together.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffDefenderConductor : Buff {
    private Identifier identifier;
    private Ability ability;
    private EffectManager effectManager;
    private BuffManager buffManager;
    private MapManager mapManager;
    private ItemManager itemManager;
    /// <summary>
    /// Captured at the end of OnInit; IsMove measures drift from this point.
    /// </summary>
    private Vector3 position = Vector3.zero;
    /// <summary>
    /// The BuffDefender instances handed out to allies. Null entries are pruned before each AddBuff
    /// pass, and Clear ends whatever remains.
    /// </summary>
    private List<Buff> buffs = new List<Buff>();
    private List<Effect> effects = new List<Effect>();

    public BuffDefenderConductor() {
    }

    protected override void SetType() {
        type = Buff.Type.DefenderConductor;
        identifierType = Identifier.Type.Defender;
    }

    protected override void OnInit() {
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        ability = GetComponent<Ability>();
        if (ability == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        position = transform.position;
    }

    protected override void SetArguments() {
    }

    public override string GetExplanation() {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffDefenderConductor_GetExplanation);
    }

    protected override void OnFire() {
        if (ability == null ||
            identifier == null ||
            mapManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        AddEffect(Effect.Type.DefenderSkill01, transform);
        IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Skill coordinates are offsets from the unit's own cell. Any offset that lands off the
        // map, or on the unit's own cell, is skipped.
        Coordinate coordinateCenter = new Coordinate();
        coordinateCenter.SetCoordinate(identifier.MapIndex);
        foreach (Coordinate c in coordinates) {
            if (MapManager.IsOutMap(c.PlusX(coordinateCenter.X), c.PlusY(coordinateCenter.Y))) {
                continue;
            }
            int theMapIndex = c.PlusMapIndex(coordinateCenter);
            if (theMapIndex == identifier.MapIndex) {
                continue;
            }
            // Every remaining cell is expected to hold an identifier. If one does not, the method
            // logs an error and returns, so later cells get no effect.
            Identifier iden = mapManager.FindIdentifier(theMapIndex);
            if (iden == null) {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }
            AddEffect(Effect.Type.DefenderSkill02, iden.transform);
        }
    }

    private void AddEffect(Effect.Type effectType, Transform theTransform) {
        if (effectManager == null) {
            return;
        }
        Effect effect = effectManager.Create(effectType, theTransform);
        if (effect == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        effects.Add(effect);
    }

    /// <summary>
    /// The checks run in order. Leaving the field only ends this buff, while moving or being frozen
    /// also cancels the unit's skill. Only when all three checks pass are allies buffed again, and
    /// this happens on every update.
    /// </summary>
    protected override void OnUpdate() {
        if (identifier.TheState != Identifier.State.Field) {
            ClearLive();
            return;
        }
        if (IsMove()) {
            ClearLive();
            SkillCancel();
            return;
        }
        if (buffManager.IsHaveType(identifier, Buff.Type.IceQueen)) {
            ClearLive();
            SkillCancel();
            return;
        }
        AddBuff();
    }

    private bool IsMove() {
        // Movement means a shift of 0.7 or more on x or on z; height is ignored. For example, a
        // drift of 0.5 on x still counts as staying, while 0.7 counts as moving.
        if (Mathf.Abs(position.x - transform.position.x) >= 0.7f) {
            return true;
        }
        if (Mathf.Abs(position.z - transform.position.z) >= 0.7f) {
            return true;
        }
        return false;
    }

    private void SkillCancel() {
        Skill skill = GetComponent<Skill>();
        if (skill == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        skill.OnActionCancel();
    }

    protected override void OnActionTurn() {
        // The skill is cancelled on the action turn only when live is exactly zero.
        if (live != 0) {
            return;
        }
        SkillCancel();
    }

    private void AddBuff() {
        if (ability == null ||
            identifier == null ||
            unitManager == null ||
            buffManager == null) {
            return;
        }
        IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Drops entries that compare equal to null, such as destroyed buffs, so that Clear only
        // reaches live ones.
        buffs.RemoveAll(x => x == null);
        Coordinate coordinateCenter = new Coordinate();
        coordinateCenter.SetCoordinate(identifier.MapIndex);
        foreach (Coordinate c in coordinates) {
            if (MapManager.IsOutMap(c.PlusX(coordinateCenter.X), c.PlusY(coordinateCenter.Y))) {
                continue;
            }
            int theMapIndex = c.PlusMapIndex(coordinateCenter);
            // An ally qualifies only if it is a different unit on the same team, on the field and
            // of kind Unit, is neither frozen nor already defended, and stands on a cell whose
            // item allows buffing.
            Identifier iden = unitManager.MapIndex.Find(theMapIndex);
            if (iden == null) {
                continue;
            }
            if (iden.Id == identifier.Id) {
                continue;
            }
            if (iden.TheTeam != identifier.TheTeam) {
                continue;
            }
            if (iden.TheState != Identifier.State.Field) {
                continue;
            }
            if (iden.TheKind != Identifier.Kind.Unit) {
                continue;
            }
            if (buffManager.IsHaveType(iden, Buff.Type.IceQueen)) {
                continue;
            }
            // Because AddBuff runs on every update, this check is what stops an ally from
            // receiving a second BuffDefender.
            if (buffManager.IsHaveType(iden, Buff.Type.Defender)) {
                continue;
            }
            if (!IsItemCanBuff(theMapIndex)) {
                continue;
            }
            // Attaches the buff to the ally's game object, passing this unit's identifier, and
            // records it for Clear.
            buffs.Add((Buff)buffManager.Add<BuffDefender>(identifier, iden.gameObject, true));
        }
    }

    /// <summary>
    /// A cell can be buffed when the item manager has no identifier there or the one there is an
    /// ItemEnt. Any other item blocks the cell, and a missing item manager blocks every cell.
    /// </summary>
    private bool IsItemCanBuff(int theMapIndex) {
        if (itemManager == null) {
            return false;
        }
        Identifier iden = itemManager.FindIdentifier(theMapIndex);
        if (iden == null) {
            return true;
        }
        if (iden.TheType == Identifier.Type.ItemEnt) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends every buff handed out and switches off every effect created in OnFire, so allies lose
    /// their protection together with this unit.
    /// </summary>
    public override void Clear() {
        foreach (Buff b in buffs) {
            b.ClearLive();
        }
        foreach (Effect effect in effects) {
            effect.Alive = false;
        }
    }

    public override bool IsCanMove() {
        return false;
    }
}
