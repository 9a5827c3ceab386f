/*
 * Drives the range display for an opponent's unit from incoming SendActionTellUnitRange actions.
 * Do(type, value) dispatches through a table filled by Init to one of three handlers: SelectUnit
 * turns an id into a unit and starts its AimerUnit, Skill sets that unit's skill-versus-attack
 * priority, and SelectTile forwards a clicked map index. The shown AimerUnit is kept in a field so
 * each new selection first stops the previous one. Init must run before any Do call, because until
 * then the table is empty and every dispatch only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpponentUnitRangeShower : MonoBehaviour
{
    private AimerUnit aimerUnit;

    private UnitManager unitManager;

    private Dictionary<SendActionTellUnitRange.Type, MethodDelegate> methods = new Dictionary<SendActionTellUnitRange.Type, MethodDelegate>();

    public void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        AddMethods();
    }

    private void AddMethods()
    {
        // Clearing first lets a second Init run without Dictionary.Add throwing on keys already
        // present.
        methods.Clear();
        methods.Add(SendActionTellUnitRange.Type.SelectUnit, MethodSelectUnit);
        methods.Add(SendActionTellUnitRange.Type.Skill, MethodSkill);
        methods.Add(SendActionTellUnitRange.Type.SelectTile, MethodSelectTile);
    }

    public void Do(SendActionTellUnitRange.Type type, int value)
    {
        if (!methods.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        MethodDelegate method = methods[type];
        method(value);
    }

    public void Do(Identifier identifier)
    {
        if (identifier == null)
        {
            return;
        }

        if (identifier.TheTeam != Identifier.Team.Opponent)
        {
            return;
        }

        if (this.aimerUnit != null)
        {
            this.aimerUnit.Stop();
        }

        AimerUnit aimerUnit = identifier.GetComponent<AimerUnit>();
        if (aimerUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.aimerUnit = aimerUnit;
        this.aimerUnit.Do();

        // A fresh selection always starts with the priority off (MethodSkill treats only 1 as
        // true), so the previous unit's skill toggle is not carried over.
        MethodSkill(0);
    }

    public void Stop()
    {
        if (aimerUnit != null)
        {
            aimerUnit.Stop();
        }

        aimerUnit = null;
    }

    private void MethodSelectUnit(int id)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Do(unitManager.Id.Find(id));
    }

    private void MethodSkill(int toggle)
    {
        if (aimerUnit == null)
        {
            return;
        }

        // 트리아니키 대응
        Ability ability = aimerUnit.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        ability.Acting.ToggleSkillAndAttackPriority(toggle == 1);
    }

    private void MethodSelectTile(int mapIndex)
    {
        if (aimerUnit == null)
        {
            return;
        }

        aimerUnit.OpponentUnitRangeClick(mapIndex);
    }

    public delegate void MethodDelegate(int value);

}
