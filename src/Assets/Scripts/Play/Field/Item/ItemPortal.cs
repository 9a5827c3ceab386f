/*
 * Moves a unit of the portal's team from this tile to a paired destination tile given by MapIndex,
 * one step per OnUpdate call through a state machine. OnAcquire checks the unit and its mana and
 * starts the chain. The states then reserve the destination in the unit map index and sink the
 * unit by distance. They then relocate it below the destination tile and arc it up onto that tile,
 * and finally restore its field UI and remove this portal. The id field is shared between the
 * pair: SendId writes the traveller's id into the destination portal so that it refuses to send
 * the same unit straight back.
 */
using UnityEngine;

public class ItemPortal : Item
{
    /// <summary>
    /// Index of the destination tile; Clear and SendId also use it to find the paired portal item.
    /// </summary>
    public  int      MapIndex { set { mapIndex = value; } }
    public  Identifier.Team TheTeam { set { team = value; } }
    /// <summary>
    /// Id of a unit that just arrived here through the paired portal; -1 means none.
    /// </summary>
    public  int      Id { set { id = value; } }

    private enum State
    {
        None,
        ActionFindWarpIndex,
        ActionSetValue,
        ProcessDown,
        ActionMove,
        ActionArcMove,
        ProcessArcMove,
        ActionUpdate,
    }

    private enum ValueIndex
    {
        ManaLimit,
    }

    private const float Speed = 5.0f;

    /// <summary>
    /// Depth the unit sinks before leaving and rises from on arrival; with Speed 5 the sink takes
    /// 1.5 / 5 = 0.3 seconds.
    /// </summary>
    private float      distance = 1.5f;
    private int        mapIndex = -1;
    private float      start;
    private float      length;
    private Vector3    destPosition = Vector3.zero;
    private int        warpIndex;
    private Identifier.Team team;
    private int        id = -1;

    private GameWnd    gameWnd;
    private UnitManager unitManager;
    private MapManager mapManager;
    private ItemManager itemManager;
    private BuffManager buffManager;

    /// <summary>
    /// Defaults to None, in which OnUpdate does nothing until OnAcquire sets ActionFindWarpIndex.
    /// </summary>
    private State      state;
    private ArcMover   arcMover = new ArcMover();

    private PlayLogger playLogger;

    protected override void SetType()
    {
        identifier.TheType = Identifier.Type.ItemPortal;
    }

    /// <summary>
    /// Resolves the scene managers in order and stops at the first one missing, so later fields
    /// stay null and the logged number tells which lookup failed.
    /// </summary>
    protected override void OnInit(int theOwnerId)
    {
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

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>();
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>();
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
    }

    protected override void OnUpdate()
    {
        if (state == State.ActionFindWarpIndex)
            OnActionFindWarpIndex();
        else if (state == State.ActionUpdate)
            OnActionUpdate();
        else if (state == State.ActionSetValue)
            OnActionSetValue();
        else if (state == State.ProcessDown)
            OnProcessDown();
        else if (state == State.ActionMove)
            OnActionMove();
        else if (state == State.ActionArcMove)
            OnActionArcMove();
        else if (state == State.ProcessArcMove)
            OnProcessArcMove();
    }

    private void OnActionFindWarpIndex()
    {
        // Stops if the receiver is gone or is no longer on the portal's team.
        if (identifierReceiver == null || team != identifierReceiver.TheTeam)
        {
            state = State.None;
            return;
        }

        // A unit that the buff manager says cannot move is not teleported.
        if (!buffManager.IsCanMove(identifierReceiver.Id))
        {
            state = State.None;
            return;
        }

        warpIndex = FindWarpIndex();
        if (warpIndex == -1)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            state = State.None;
            return;
        }

        // Marks the traveller on the destination portal before the move starts.
        SendId();
        state = State.ActionUpdate;
    }

    private void SendId()
    {
        // Looks up the item on the destination tile, which is expected to be the paired portal.
        Identifier identifier = itemManager.FindIdentifier(mapIndex);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            state = State.None;
            return;
        }

        ItemPortal itemPortal = identifier.GetComponent<ItemPortal>();
        if (itemPortal == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            state = State.None;
            return;
        }
        // The paired portal now rejects this unit in OnAcquire and FindWarpIndex, while this
        // portal's own record is reset to -1.
        itemPortal.Id = identifierReceiver.Id;
        id = -1;
    }

    /// <summary>
    /// Returns -1 when the unit just came through the pair or when a unit already occupies the
    /// destination tile; otherwise it returns the destination index.
    /// </summary>
    private int FindWarpIndex()
    {
        if (id == identifierReceiver.Id)
            return -1;
        if (!unitManager.MapIndex.IsEmpty(mapIndex))
            return -1;
        return mapIndex;
    }

    private void OnActionUpdate()
    {
        if (unitManager == null || identifierReceiver == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Moves the unit's entry in the unit map index from its current tile to the destination;
        // on failure the state stays ActionUpdate, so the change is tried again next call.
        if (!unitManager.MapIndex.Change(identifierReceiver.MapIndex, warpIndex))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        identifierReceiver.UpdateDepartureMapIndex();
        state = State.ActionSetValue;
    }

    private void OnActionSetValue()
    {
        // The target is straight below the unit, lowered by distance.
        destPosition = new Vector3(identifierReceiver.transform.position.x, identifierReceiver.transform.position.y - distance, identifierReceiver.transform.position.z);

        start = Time.time;
        // Duration in seconds of the sink, used to turn elapsed time into a lerp fraction.
        length = distance / Speed;
        // Hides the unit's field UI while it travels; OnProcessArcMove shows it again.
        gameWnd.TheFieldUnitWnd.SetActive(identifierReceiver.Id, false);
        state = State.ProcessDown;
    }

    private void OnProcessDown()
    {
        if (identifierReceiver == null || team != identifierReceiver.TheTeam)
        {
            state = State.None;
            return;
        }

        // Fraction of the sink elapsed: 0.15 seconds into 0.3 gives 0.5. Lerp starts from the
        // current position each time, so the unit eases in faster than linear. Once the fraction
        // reaches 1, Lerp clamps and returns destPosition exactly, which the exact float
        // comparison below relies on.
        float distCovered = (Time.time - start) / length;
        identifierReceiver.transform.position = Vector3.Lerp(identifierReceiver.transform.position, destPosition, distCovered);

        if (!identifierReceiver.transform.position.y.Equals(destPosition.y))
            return;
        state = State.ActionMove;
    }

    private void OnActionMove()
    {
        // Places the unit the same depth below the destination tile, so the arc starts below the
        // board.
        Vector3 position = MapManager.GetPosition(mapIndex);
        identifierReceiver.transform.position = new Vector3(position.x, position.y - distance, position.z);
        state = State.ActionArcMove;
    }

    private void OnActionArcMove()
    {
        Identifier identifier = mapManager.FindIdentifier(warpIndex);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // Without the destination tile the state falls back to ActionMove, so the placement
            // and the lookup repeat on each call.
            state = State.ActionMove;
            return;
        }
        // Arcs from the unit's current position to the destination tile's position at Speed.
        arcMover.SetInfo(identifierReceiver.transform, identifier.transform.position, Speed, false);
        state = State.ProcessArcMove;
    }

    private void OnProcessArcMove()
    {
        if (identifierReceiver == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (team != identifierReceiver.TheTeam)
        {
            state = State.None;
            return;
        }

        // Goes on only once Update returns false, which ends the arc here.
        if (arcMover.Update())
            return;

        // Puts the field UI at the arrival position before showing it, so it does not appear at
        // the origin.
        gameWnd.TheFieldUnitWnd.SetPosition(identifierReceiver.Id, identifierReceiver.transform.position);
        gameWnd.TheFieldUnitWnd.SetActive(identifierReceiver.Id, true);
        playLogger.LogItem(identifier);

        // Removes this portal once the unit has arrived.
        ClearLive();
    }

    protected override bool OnAcquire()
    {
        if (itemAcquireManager == null || identifier == null || identifierReceiver == null || gameWnd == null)
            return false;

        // The acquire record for this tile is used up before the other checks, so a refused
        // attempt also consumes it.
        if (!itemAcquireManager.Have(identifier.MapIndex))
            return false;
        itemAcquireManager.Remove(identifier.MapIndex);

        if (gameWnd == null)
            return false;
        if (team != identifierReceiver.TheTeam)
            return false;

        // A portal already moving a unit accepts no second one.
        if (state != State.None)
            return false;

        // Refuses the unit that just arrived here through the paired portal.
        if (id == identifierReceiver.Id)
            return false;

        Ability ability = identifierReceiver.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // Units holding more mana than the item's ManaLimit value cannot teleport: with a limit of
        // 3, a unit with 4 mana is refused and one with exactly 3 is allowed. Only the player's
        // own team sees the notice.
        if (ability.CurrentMana > GetValue((int)ValueIndex.ManaLimit))
        {
            if (identifierReceiver.TheTeam == Identifier.Team.My)
                gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemPortal_OnAcquire), 25);
            return false;
        }

        state = State.ActionFindWarpIndex;
        return true;
    }

    /// <summary>
    /// Removes the item on the destination tile, so the paired portal goes away with this one.
    /// </summary>
    public override void Clear()
    {
        if (itemManager == null)
            return;

        Identifier identifier = itemManager.FindIdentifier(mapIndex);
        if (identifier == null)
            return;

        Item item = identifier.GetComponent<Item>();
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        item.ClearLive();
    }

    public override void ActionTurn()
    {
        // Only counts down; nothing here acts when live reaches zero.
        live--;
    }

    public override string GetExplanation()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(TextType.ItemPortal_GetExplanation);
    }
}
