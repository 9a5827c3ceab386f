/*
 * Marks the tiles a unit may move to, and a press on a MarkMove tile returns Move straight away.
 * Move coordinates are centred on DepartureMapIndex while the unit is in the Field state, and on
 * the player tile in any other state. A tile is turned off when buffs forbid moving, when it holds
 * a unit, or when the A* path from the unit's current MapIndex does not end on it.
 */
using System.Collections;
using System.Collections.Generic;

//***********************************************************
// RangeMove
// 이동 범위 (MarkMove). 이번 턴 출발 위치(DepartureMapIndex) 기준으로 이동 좌표를 표시한다.
// 출발 위치 안에서는 여러 번 다시 옮길 수 있다 (공격/스킬 후에 이동 행동이 빠진다).
// 이동 타일을 누르면 바로 이동한다 (Conduct.Type.Move).
//***********************************************************
public class RangeMove : Range
{
    /// <summary>
    /// Looked up once in OnInit. While it is null, IsCanCross rejects every tile, so every tile
    /// with no unit reports CannotCross.
    /// </summary>
    protected AStar astar;

    protected override void OnInit()
    {
        // If the lookup fails, the method logs and returns before the MarkMove handler is
        // registered.
        astar = MonoSingleton<UtilManager>.Instance.FindComponent<AStar>("AStar");
        if (astar == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        clickMethods.Clear();
        clickMethods.Add(Identifier.Type.MarkMove, OnClickMarkMove);
    }

    protected override int GetTargetMapIndex()
    {
        if (identifier.TheState != Identifier.State.Field)
            return GetPlayerMapIndex();

        return identifier.DepartureMapIndex;
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetMoveCoordinates();
    }

    protected override Identifier.Type GetActiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMove;
    }

    protected override Identifier.Type GetInactiveMark(int mapIndex)
    {
        return Identifier.Type.MarkMoveOff;
    }

    /// <summary>
    /// The CannotMove check comes before the tile checks, so a unit that cannot move shows every
    /// tile as CannotMove.
    /// </summary>
    protected override InactiveType CheckInactive(int mapIndex)
    {
        if (buffManager.IsCanMove(identifier.Id) == false)
            return InactiveType.CannotMove;

        Identifier theIdentifier = unitManager.MapIndex.Find(mapIndex);
        if (theIdentifier != null)
        {
            if (IsMyTeam(theIdentifier))
                return InactiveType.MyTeam;

            return InactiveType.Unit;
        }

        if (IsCanCross(mapIndex) == false)
            return InactiveType.CannotCross;

        return InactiveType.Not;
    }

    // 지금 위치에서 그 타일까지 길이 있는지.
    private bool IsCanCross(int mapIndex)
    {
        if (astar == null)
            return false;

        // The path runs from the current MapIndex, not from the departure tile the range is
        // centred on. Example: from tile 5 to tile 9, a path whose last entry is 9 passes. A null
        // path, an empty path, or a path that ends on any other tile fails.
        List<int> pathes = astar.FindPath(identifier.MapIndex, mapIndex);
        if (pathes == null || pathes.Count == 0)
            return false;

        if (pathes[pathes.Count - 1] != mapIndex)
            return false;

        return true;
    }

    public override Conduct.Type Click(Identifier.Type markType, int mapIndex)
    {
        if (clickMethods.ContainsKey(markType))
        {
            return clickMethods[markType](mapIndex);
        }

        return Conduct.Type.None;
    }

    protected Conduct.Type OnClickMarkMove(int mapIndex)
    {
        return Conduct.Type.Move;
    }
}
