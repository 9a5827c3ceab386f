/*
 * Applies a server snapshot of one unit, bringing its map position and its attack, health and move
 * values into line with the server. Do pops id, attack, health, move and map index, finds the unit
 * by id, then runs CorrectMapIndex before CorrectAbility. Unknown ids are logged and the snapshot
 * is dropped.
 */
using UnityEngine;

public class ReceiveActionSyncUnit : ReceiveAction
{
    UnitManager unitManager;
    GameWnd gameWnd;

    public ReceiveActionSyncUnit()
    {
    }

    public override void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override void InitWnd()
    {
        var notRecyclingWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (notRecyclingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = notRecyclingWnd.FindChild(WndType.Game) as GameWnd;

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (unitManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var id = respond.PopInt();
        var attack = respond.PopInt();
        var health = respond.PopInt();
        var move = respond.PopInt();
        // The map index goes through MapIndexChanger.FakeMapIndex, the same as in the summon
        // handler, before it is compared with the unit's index.
        var mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());

        var identifier = unitManager.Id.Find(id);

        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        CorrectMapIndex(identifier, health, mapIndex);
        CorrectAbility(identifier, attack, health, move);
    }

    /// <summary>
    /// Moves the unit only when it is alive (health above 0), on the field and at a different
    /// index. The unit manager's map table is updated first, and PositionCorrector runs only if
    /// that change succeeds.
    /// </summary>
    void CorrectMapIndex(Identifier identifier, int health, int mapIndex)
    {
        if (health <= 0)
        {
            return;
        }

        if (identifier.TheState != Identifier.State.Field)
        {
            return;
        }

        if (identifier.MapIndex == mapIndex)
        {
            return;
        }

        if (unitManager.MapIndex.Change(identifier.MapIndex, mapIndex) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var correct = identifier.GetComponent<PositionCorrector>();

        if (correct == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        correct.Do();
    }

    /// <summary>
    /// Skipped only when health is exactly 0. Health and move are applied as differences through
    /// AddHealth and AddMove: for example, current health 4 and synced health 6 give AddHealth(2).
    /// </summary>
    void CorrectAbility(Identifier identifier, int attack, int health, int move)
    {
        if (health == 0)
        {
            return;
        }

        var ability = identifier.GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        ability.CurrentAttack = attack;
        ability.AddHealth(health - ability.CurrentHealth);
        ability.AddMove(move - ability.CurrentMove);
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);

        // The label turns white when current attack equals the base Attack, green when above it
        // and red when below it.
        if (ability.CurrentAttack == ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.white);
        }
        else if (ability.CurrentAttack > ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.green);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(identifier.Id, Color.red);
        }
    }
}
