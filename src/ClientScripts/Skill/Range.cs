/*
 * Shows which map cells a skill can reach for one unit and whether each cell is usable. Init
 * caches the unit's Identifier and Ability plus the scene managers, then runs OnInit. Active calls
 * OnActive, which gets an origin cell and a list of coordinates from subclass hooks. It skips
 * cells that are off the map or rejected by IsSkip, asks CheckInactive about each remaining cell
 * and sets an active or inactive marker. Each verdict is stored per map index so GetInactiveType
 * can report it later, and clickMethods lets subclasses route marker clicks.
 */
using System.Collections;
using System.Collections.Generic;

abstract public class Range : Basic
{
    /// <summary>
    /// IsActiveMark compares these values by number. Not (alias Success, value 1) and anything at
    /// or above ActiveMarkOutSkillRange count as active; every other value, None included, counts
    /// as inactive.
    /// </summary>
    public enum InactiveType
    {
        None = 0,
        Not = 1,
        Success = Not, // 성공 (= Not, RangeNotice)
        Unit,
        NotUnit, // 유니트가 없다.
        MyTeam, // 같은 팀 유니트가 있다.
        NotMyTeam, // 같은 팀 유니트가 없다.
        Leader, // 팀장 유니트가 있다..
        NotLeader, // 팀장 유니트가 없다.
        Werewolf, // 늑대인간 유니트가 있다.
        Token,
        BuffIceQueen, // 여왕 얼음에 걸렸다.
        BuffItemHider, // 아이템 버프
        BuffInvisibleMan, // 투명 버프
        BuffNotPush, // 연쇄 폭죽 버프
        BuffSubmarine, // 잠수함 버프
        RideUFO,
        HandFull, // 손이 가득 찼다. 인벤 꽉차서 아이템 획득못함.
        CannotAttacked, // 공격 받을 수 없는 상태.
        CannotAttack, // 공격 할 수 없는 상태.
        CannotDulication, // 분신 사용 불가.
        Entrance,
        NotEntrance,
        HaveTeamItem,
        NotEntranceFront,
        CannotMove, // 이동 불가 상태.
        CannotCross, // 지나 갈 수 없다.
        NotMe,
        MaxSkillSummon, // 소환 스킬 제한.
        GraveEmptyOrHandFull,
        NotEmptyMagnet,
        NotItem,
        Moved,
        NotEmptySamurai,
        NotEmptyTriceratops,
        NotAttackAndPush,
        OutSkillRange,
        NotActiveSkill,
        EnergyFull,
        AttackIsZero,
        ExistUnit,
        CannotSelect,
        /// <summary>
        /// Set far above the others so it is recorded as a reason but still draws the active mark.
        /// </summary>
        ActiveMarkOutSkillRange = 10001,
    }
    public delegate Conduct.Type MethodDelegate(int mapIndex);

    protected Identifier identifier;
    protected Ability ability;

    protected MapManager mapManager;
    protected UnitManager unitManager;
    protected BuffManager buffManager;
    protected GameWnd gameWnd;
    protected ItemManager itemManager;

    protected bool globalInactive = false;
    /// <summary>
    /// Reset to false at the start of each activation, and set to true once at least one cell gets
    /// an active mark.
    /// </summary>
    protected bool activeMark = false;

    protected Coordinate coordinate = new Coordinate();
    /// <summary>
    /// -1 means no target. Subclasses that aim at a chosen cell set it and may use it as the
    /// origin.
    /// </summary>
    protected int targetMapIndex = -1;

    protected Dictionary<Identifier.Type, MethodDelegate> clickMethods = new Dictionary<Identifier.Type, MethodDelegate>();
    /// <summary>
    /// Holds the last CheckInactive result per map index. Entries are overwritten but never removed
    /// here, so a cell outside the latest range keeps its older verdict.
    /// </summary>
    protected Dictionary<int, InactiveType> inactiveTypes = new Dictionary<int, InactiveType>();

    protected virtual void OnInit() { }

    protected virtual bool IsActive() { return true; }

    protected virtual int GetTargetMapIndex() { return -1; }

    protected virtual IList<Coordinate> GetCoordinates() { return null; }

    protected virtual Identifier.Type GetActiveMark(int mapIndex) { return Identifier.Type.None; }

    protected virtual Identifier.Type GetInactiveMark(int mapIndex) { return Identifier.Type.None; }

    protected virtual bool IsGlobalInactive() { return false; }

    protected virtual InactiveType CheckInactive(int mapIndex) { return InactiveType.Not; }

    protected virtual bool IsSkipInactiveMark(int mapIndex) { return false; }

    virtual public Conduct.Type Click(Identifier.Type markType, int mapIndex) { return Conduct.Type.None; }

    virtual public bool IsSkip(int selectMapIndex, int mapIndex) { return false; }


    public void ResetTargetMapIndex()
    {
        targetMapIndex = -1;
    }

    /// <summary>
    /// Each missing dependency logs its own code (1 to 8) and returns at once, leaving the later
    /// fields null and skipping OnInit.
    /// </summary>
    override public void Init()
    {
        identifier = GetComponent<Identifier>();
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        ability = this.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if(null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        OnInit();
    }

    /// <summary>
    /// Needs Init to have filled these references; if any of them is null it logs and draws
    /// nothing.
    /// </summary>
    public void Active()
    {
        if (ability == null || identifier == null || mapManager == null || unitManager == null || buffManager == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        OnActive();
    }

    protected virtual void OnActive()
    {
        if (IsActive() == false)
            return;

        IList<Coordinate> coordinates = GetCoordinates();

        if (coordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        coordinate.SetCoordinate(GetTargetMapIndex());
        // Computed once before the loop, so CheckInactive overrides can read globalInactive for
        // every cell of this activation.
        globalInactive = IsGlobalInactive();
        activeMark = false;

        foreach (Coordinate range in coordinates)
        {
            // Each coordinate is combined with the origin. Cells whose combined X or Y falls
            // outside the map get no marker at all.
            if (MapManager.IsOutMap(range.PlusX(coordinate.X), range.PlusY(coordinate.Y)))
                continue;

            int mapIndex = range.PlusMapIndex(coordinate);

            // targetMapIndex is passed as the selected cell, so IsSkip overrides can compare each
            // cell against the current target.
            if (IsSkip( targetMapIndex, mapIndex))
                continue;

            if (IsActiveMark(mapIndex) == false)
            {
                // Only inactive cells can be hidden through IsSkipInactiveMark; active cells are
                // always drawn.
                if (IsSkipInactiveMark(mapIndex) == true)
                    continue;

                mapManager.TheMapMarker.SetActive(GetInactiveMark(mapIndex), mapIndex, true);    
            }
            else
            {
                mapManager.TheMapMarker.SetActive(GetActiveMark(mapIndex), mapIndex, true);
                activeMark = true;
            }
        }
    }

    /// <summary>
    /// Also records the verdict in inactiveTypes as a side effect. Example: NotUnit has value 3,
    /// which is not Not and is below 10001, so the result is false; ActiveMarkOutSkillRange (10001)
    /// gives true.
    /// </summary>
    public bool IsActiveMark(int mapIndex)
    {
        InactiveType type = CheckInactive(mapIndex);
        AddInactiveType(mapIndex, type);

        if (type != InactiveType.Not && (int)type < (int)InactiveType.ActiveMarkOutSkillRange)
            return false;

        return true;
    }

    public InactiveType GetInactiveType(int mapIndex)
    {
        if (inactiveTypes.ContainsKey(mapIndex) == false)
            return InactiveType.None;

        return inactiveTypes[mapIndex];
    }

    /// <summary>
    /// Only a unit in Field state uses its own cell as the origin; any other state falls back to
    /// index 21.
    /// </summary>
    protected int GetPlayerMapIndex()
    {
        int playerMapIndex = 21;

        if (identifier.TheState == Identifier.State.Field)
            playerMapIndex = identifier.MapIndex;

        return playerMapIndex;
    }

    /// <summary>
    /// Two units with equal TheTeam values count as one team, even when both are Team.None. Null on
    /// either side gives false.
    /// </summary>
    protected bool IsMyTeam(Identifier theIdentifier)
    {   if(null == theIdentifier || null == identifier)
            return false;

        if (theIdentifier.TheTeam == identifier.TheTeam)
            return true;

        return false;
    }

    protected bool IsLeader(Identifier theIdentifier)
    {
        if (theIdentifier != null && theIdentifier.IsLeader())
            return true;

        return false;
    }

    protected bool IsHaveTeam(Identifier theIdentifier)
    {
        if (theIdentifier != null && theIdentifier.TheTeam != Identifier.Team.None)
            return true;

        return false;
    }

    /// <summary>
    /// Overwrites any earlier verdict for the same cell instead of throwing on a duplicate key.
    /// </summary>
    protected void AddInactiveType(int mapIndex, InactiveType type)
    {
        if (inactiveTypes.ContainsKey(mapIndex))
        {
            inactiveTypes[mapIndex] = type;
        }
        else
        {
            inactiveTypes.Add(mapIndex, type);
        }
    }
}
