/*
 * Abstract base for unit skills: it holds the energy charge, the skill state and a list of call
 * arguments, and defines the hooks each concrete skill overrides. Init looks up the shared
 * managers and the unit's Ability, reads the charge size, then calls SetType and OnInit and fills
 * energy to full. A caller queues arguments with AddArgument and calls Fire, which hands them to
 * SetArguments, clears them, zeroes energy, enters Firing and runs OnFire. While the state is
 * Firing or Passive, FixedUpdate drives OnUpdate until the subclass sets another state. Each
 * ActionTurn runs the subclass turn hook, adds one energy, then runs the passive hook.
 */
using System.Collections;
using UnityEngine;

public abstract class Skill : Basic
{
    /// <summary>
    /// Only Firing and Passive let FixedUpdate run OnUpdate, and Stay and Passive stop the
    /// turn-by-turn AddEnergy from charging.
    /// </summary>
    public enum State
    {
        None = 0,
        Firing,  // 실행중.
        Stay,    // 대기중.
        Passive,
        End,
    }

    /// <summary>
    /// Why a passive skill is in effect; stored through SetPassiveState and read through
    /// ThePassiveState.
    /// </summary>
    public enum PassiveState
    {
        None = 0,
        Change, // 유닛이 바뀌는 경우.
        EnermyChange, // 메인 유닛과 싱크된 유닛에 체인지 스킬을 사용 한 경우.
        Disposable, // 일회용
        End,
    }

    // 분류.
    public enum Type
    {
        /// <summary>
        /// Each concrete skill stores one of these in its SetType; the classes shown here use
        /// Alice, AngryMan, Archer and Artillery.
        /// </summary>
        None = 0,
        Magnet,
        MadScientist,
        LandmineRobot,
        Healer,
        IceQueen,
        LittlePig,
        HumptyDumpty,
        SchoolBully,
        SuperRobot,
        ShadowNinja,
        Chef,
        GermanyMan,
        Mole,
        Grenade,
        WerewolfMan,
        WerewolfBeast,
        EnergySword,
        UFO,
        InvisibleMan,
        MissileBase,
        Dracula,
        RobotCar,
        RobotCarVehicle,
        Smaug,
        Ent,
        Trapper,
        Sealer,
        Pump,
        Defender,
        SummonPlace,
        Triceratops,
        Merchant,
        Changer,
        Frog,
        Electric,
        Archer,
        Fighter,
        Warrior,
        Cannon,
        Crossbowman,
        AngryMan,
        Hider,
        Zombie,
        Wall,
        Artillery,
        SnowWhite,
        Pinocchio,
        Wukong,
        Tombstone,
        TurretCaptain,
        Turret,
        Alice,
        Pirate,
        PirateCannon,
        GuanYu,
        YiSunSin,
        Mermaid,
        HongGildong,
        Samurai,
        Poler,
        Puller,
        Spearman,
        Jason,
        JasonTomb,
        Jackolantern,
        Wizard,
        Submarine,
        Biker,
        Jumper,
        Maid,
        Hopper,
        Discounter,
        Fatty,
        Viper,
        Peltast,
        TimeBomber,
        Shover,
        Shepherd,
        Mourner,
        OffenseShaman,
        OffenseTotem,
        DefenseShaman,
        DefenseTotem,
        Catapult,
        Barracks,
        Poisoner,
        Zatoichi,
        Rockstar,
        Paladin,
    }

    // 인수 순서 (SkillAction): 0 = 대상 맵 인덱스, 1 = 대상.
    protected enum ArgumentIndex
    {
        MapIndex = 0,
        Target = 1,
    }

    protected Type type;
    protected Skill.PassiveState passiveState;
    /// <summary>
    /// Filled by AddArgument before Fire and read by SetArguments through GetArgument, then cleared
    /// inside Fire so the next firing starts from an empty list.
    /// </summary>
    protected ArrayList arguments = new ArrayList();
    /// <summary>
    /// Starts as End, so OnUpdate does not run until Fire or a subclass changes the state.
    /// </summary>
    protected Skill.State state = Skill.State.End;
    /// <summary>
    /// Charge size read from Ability.SkillEnergy in Init; the base methods that raise energy cap it
    /// at this value.
    /// </summary>
    protected int maxEnergy;
    protected int energy;
    protected SelectType selectType;
    /// <summary>
    /// Turn counter for subclasses; SetPassive zeroes it and SkillArtillery counts it up once per
    /// turn.
    /// </summary>
    protected int turn;
    /// <summary>
    /// Manager and identity references filled by Init; each stays null if its own lookup or an
    /// earlier one fails.
    /// </summary>
    protected Identifier identifier;
    protected BuffManager buffManager;
    protected SendActionManager sendActionManager;
    protected UnitChangeManager unitChangeManager;
    protected ItemManager itemManager;

    protected Skill()
    {
    }

    /// <summary>
    /// Because Init and InitBookUI call SetType, a value written here before them is overwritten.
    /// </summary>
    public Skill.Type TheType
    {
        get { return type; }
        set { type = value; }
    }

    public Skill.State TheState
    {
        get { return state; }
    }

    public Skill.PassiveState ThePassiveState
    {
        get { return passiveState; }
    }

    public int TheTurn
    {
        get { return turn; }
    }

    public int MaxEnergy
    {
        get { return maxEnergy; }
    }

    public SelectType SelectType
    {
        get { return selectType; }
    }

    /// <summary>
    /// Called by Init and InitBookUI before the other hooks, so the subclass stores its Type here.
    /// </summary>
    protected abstract void SetType();

    /// <summary>
    /// Runs once from Init, after every shared manager is found and maxEnergy is read, and before
    /// energy is filled.
    /// </summary>
    protected abstract void OnInit();

    /// <summary>
    /// Called at the start of Fire while the queued arguments are still present; they must be read
    /// here with GetArgument because Fire clears the list right after.
    /// </summary>
    protected abstract void SetArguments();

    /// <summary>
    /// Called last in Fire, after energy is zeroed and the state is Firing; a one-shot skill sets
    /// the state to End here, otherwise OnUpdate keeps running each physics step.
    /// </summary>
    protected abstract void OnFire();

    /// <summary>
    /// Looks up the display name in TextManager with the key from GetNameTexType, which is
    /// TextType.None unless a subclass overrides it.
    /// </summary>
    public string GetName()
    {
        return MonoSingleton<TextManager>.Instance.GetValue(this.GetNameTexType());
    }

    public virtual TextType GetNameTexType()
    {
        return TextType.None;
    }

    /// <summary>
    /// Hook for InitBookUI, which runs without Init's manager lookups.
    /// </summary>
    protected virtual void OnInitBookUI(Ability theAbility)
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnActionTurn()
    {
    }

    public virtual void OnActionCancel()
    {
    }

    protected virtual void OnActionPassive()
    {
    }

    /// <summary>
    /// Returns -1 unless a subclass overrides it.
    /// </summary>
    public virtual int RemainTurn()
    {
        return -1;
    }

    /// <summary>
    /// Returns -1 unless overridden; SkillArtillery returns the turns left before its
    /// self-explosion.
    /// </summary>
    public virtual int DieRemainTurn()
    {
        return -1;
    }

    public virtual void CreateToken(int theAccount, int theId, Identifier.Type theType, int mapIndex, bool theLastToken)
    {
    }

    protected virtual void OnEventDieAction()
    {
    }

    protected virtual void OnEventProcessAttackAction()
    {
    }

    protected virtual void OnEventActionBuffClear()
    {
    }

    public virtual void OnActionDie(Identifier theIdentifier)
    {
    }

    public bool IsStateStay()
    {
        if (this.state == Skill.State.Stay)
            return true;
        return false;
    }

    /// <summary>
    /// With maxEnergy and energy at 0 and the state Passive, AddEnergy no longer charges, OnUpdate
    /// keeps running and ActionTurn calls OnActionPassive.
    /// </summary>
    protected void SetPassive()
    {
        this.turn = 0;
        this.energy = 0;
        this.maxEnergy = 0;
        this.state = Skill.State.Passive;
    }

    protected void SetPassiveState(Skill.PassiveState state)
    {
        this.passiveState = state;
    }

    public void Fire()
    {
        // SetArguments has to run before the Clear below, since that is the only point where the
        // queued arguments can still be read.
        SetArguments();
        // 파라메터 초기화.
        this.arguments.Clear();
        // 에너지 초기화.
        this.energy = 0;
        // 스킬상태 변경.
        this.state = Skill.State.Firing;
        // OnFire runs last, so it sees state Firing and energy 0 and may change the state itself.
        this.OnFire();
    }

    public bool IsFiring()
    {
        if (this.state == Skill.State.Firing)
            return true;
        return false;
    }

    /// <summary>
    /// Unity calls this on each physics step; every other state skips the subclass update.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.state == Skill.State.Firing || this.state == Skill.State.Passive)
            this.OnUpdate();
    }

    /// <summary>
    /// The lookups run in order and each failure logs its own code from 1 to 6 and stops, so
    /// SetType, OnInit and StartEnergy run only when all are found.
    /// </summary>
    public override void Init()
    {
        Ability component = this.GetComponent<Ability>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
        }
        else
        {
            this.buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
            if (this.buffManager == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
            }
            else
            {
                this.identifier = this.GetComponent<Identifier>();
                if (this.identifier == null)
                {
                    MonoSingleton<CLog>.Instance.ErrorLog(3);
                }
                else
                {
                    this.sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
                    if (this.sendActionManager == null)
                    {
                        MonoSingleton<CLog>.Instance.ErrorLog(4);
                        return;
                    }

                    this.unitChangeManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitChangeManager>("UnitChangeManager");
                    if (this.unitChangeManager == null)
                    {
                        MonoSingleton<CLog>.Instance.ErrorLog(5);
                    }
                    else
                    {
                        this.itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
                        if (this.itemManager == null)
                        {
                            MonoSingleton<CLog>.Instance.ErrorLog(6);
                        }
                        else
                        {
                            this.maxEnergy = component.SkillEnergy;
                            this.SetType();
                            this.OnInit();
                            // Energy starts full, so the skill can be used before any turn passes.
                            this.StartEnergy();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Setup for a display-only context: it skips the manager lookups and does not read
    /// SkillEnergy, so StartEnergy fills energy to whatever maxEnergy holds at that point.
    /// </summary>
    public void InitBookUI(Ability theAbility)
    {
        this.SetType();
        this.OnInitBookUI(theAbility);
        this.StartEnergy();
    }

    // 파라메터 추가.
    public void AddArgument(object argument)
    {
        this.arguments.Add(argument);
    }

    /// <summary>
    /// Returns null instead of throwing for an index below 0 or at or past Count; subclasses cast
    /// the result to Identifier, and that cast throws InvalidCastException if another type was
    /// queued at that index.
    /// </summary>
    protected object GetArgument(int array)
    {
        if (array < 0)
        {
            return null;
        }

        if (array >= this.arguments.Count)
        {
            return null;
        }

        return this.arguments[array];
    }

    /// <summary>
    /// Usable only at full charge: with maxEnergy 3, energy 2 gives false and energy 3 gives true.
    /// </summary>
    public bool CanUse()
    {
        if (this.energy == this.maxEnergy)
            return true;
        return false;
    }

    /// <summary>
    /// OnActionTurn runs before the energy increment, so subclasses see the charge as it was before
    /// this turn's gain.
    /// </summary>
    public void ActionTurn()
    {
        this.OnActionTurn();
        this.AddEnergy();
        this.ActionPassive();
    }

    /// <summary>
    /// Adds one per turn and caps at the maximum: with maxEnergy 3 and energy 3, energy becomes 4
    /// and is set back to 3.
    /// </summary>
    protected virtual void AddEnergy()
    {
        if (this.state == Skill.State.Stay || this.state == Skill.State.Passive)
            return;
        ++this.energy;
        if (this.energy <= this.maxEnergy)
            return;
        this.energy = this.maxEnergy;
    }

    private void ActionPassive()
    {
        if (this.state != Skill.State.Passive)
            return;
        this.OnActionPassive();
    }

    /// <summary>
    /// Energy still missing before CanUse turns true: maxEnergy 3 and energy 1 give 2.
    /// </summary>
    public int ShortageEnergy()
    {
        return this.maxEnergy - this.energy;
    }

    public void StartEnergy()
    {
        this.energy = this.maxEnergy;
    }

    public void ClearEnergy()
    {
        this.energy = 0;
    }

    /// <summary>
    /// Clamps into 0 to maxEnergy: with maxEnergy 4 and energy 3, adding 5 gives 8 and is cut to 4,
    /// adding -5 gives -2 and is raised to 0.
    /// </summary>
    public void AddEnergy(int value)
    {
        this.energy += value;
        if (this.energy > this.maxEnergy)
            this.energy = this.maxEnergy;
        else if (this.energy < 0)
            this.energy = 0;
    }

    /// <summary>
    /// Hides the item mark of the other side: for team My the child OpponentItemMark is turned off,
    /// for team Opponent the child MyItemMark.
    /// </summary>
    public static void SetInactiveOppositeItemTeamMark(GameObject theGameObject, Identifier.Team team)
    {
        if (theGameObject == null)
            return;
        string empty = string.Empty;
        if (team == Identifier.Team.My)
            empty = "OpponentItemMark";
        else if (team == Identifier.Team.Opponent)
            empty = "MyItemMark";
        Transform transform = theGameObject.transform.FindChild(empty);
        if (transform == null)
            return;
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// The id and then the map index are queued before Do sends ClientSyncUnit, so their order
    /// fixes the argument order of that packet.
    /// </summary>
    protected void SendSyncUnit(int id, int mpaIndex)
    {
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.sendActionManager.AddArgument(id);
        this.sendActionManager.AddArgument(mpaIndex);
        this.sendActionManager.Do(ClientPacketID.ClientSyncUnit);
    }

    /// <summary>
    /// True only when an item sits at mapIndex, belongs to a team other than theTeam and reports
    /// itself a move item; an item of the same team gives false.
    /// </summary>
    protected bool IsExistMoveItem(int mapIndex, Identifier.Team theTeam)
    {
        if (this.itemManager == null)
            return false;
        Identifier identifier = this.itemManager.FindIdentifier(mapIndex);
        if (identifier == null)
            return false;
        if (theTeam == identifier.TheTeam)
            return false;
        Item component = identifier.GetComponent<Item>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }
        return component.IsMoveItem();
    }

    /// <summary>
    /// Subscribes OnEventProcessAttackAction to the attack action's event;
    /// UnregisterEventAttackAction must be called on the same instance to remove it.
    /// </summary>
    protected void RegisterEventAttackAction(AttackAction attackAction)
    {
        if (attackAction == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
        }
        else
        {
            attackAction.OnEventAttackAction += OnEventProcessAttackAction;
        }
    }

    protected void UnregisterEventAttackAction(AttackAction attackAction)
    {
        if (attackAction == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
        }
        else
        {
            attackAction.OnEventAttackAction -= OnEventProcessAttackAction;
        }
    }

    protected void RegisterEventBuffClear(Buff buff)
    {
        if (buff == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
        }
        else
        {
            buff.OnEventBuffClear += this.OnEventActionBuffClear;
        }
    }

    /// <summary>
    /// Unlike RegisterEventBuffClear, a null buff returns here without logging.
    /// </summary>
    protected void UnregisterEventBuffClear(Buff buff)
    {
        if (buff == null)
            return;
        buff.OnEventBuffClear -= this.OnEventActionBuffClear;
    }
}
