/*
 * Abstract base for shots and hit objects. Init finds the SendActionManager and then calls the
 * subclass hooks SetType and OnInit. Callers queue positional values with AddArgument, and Fire
 * unpacks them into fields, clears the list, and runs OnFireInit and then OnFire. FixedUpdate runs
 * OnFixedUpdate only while live is positive, and subclasses end a shot with ClearLive. Subclasses
 * set type, speed and start position in their hooks and usually end on Collide or when the target
 * dies.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class Weapon : Basic {

    /// <summary>
    /// WeaponBikerSkill passes this as the fire-back count when it fires its explosion.
    /// </summary>
    public const int MaxFireBackCount = int.MaxValue; 

    public enum Type {
        None,
        Archer, Cannon, Bomber, Grenade, 
        LandmineRobot, SuperRobot, SuperRobotSkill, AcidRain,
        PainSharing, GermanyMan, GermanyManSkill, GermanyManSkillExplosion,
        Warrior, Zombie, MissileBase, 
        Electric, ElectricSkill, ElectricSkillExplosion,
        DraculaSkill, Fatty, Sealer, Item, Merchant,
        PolerSkill, PullerSkill, Viper, ViperSkill,
        AngryMan, AngryManSkill, 
        Peltast, ArcherSkill, WarriorSkill, 
        Artillery, 
        SnowWhite, Repay, RandomArrow, Arrow, 
        TurretCaptain, Turret,
        GuanYuSkill, GuanYuSkillExplosion,
        MermaidSkill, 
        PirateCannon, Pirate,
        YiSunSin,
        TriceratopsSkill,
        TrapperSkill,
        HongGildong,
        Submarine,
        BikerSkill, BikerSkillExplosion,
        PainSharingExplosion,
        TimeBomber,
        DefenseShaman,
        Catapult,
        TimeBomberSkill,
        Shover, PoisonerSkill,
        IgnoreBuffNotDamageText, IgnoreBuffDamageText, 
    }

    public enum Kind {
        None,        
        Normal01, Normal02, Normal03, Normal04, Normal05, 
        Normal06, Normal07, Normal08, Normal09, Normal10,
        Skill01, Skill02, Skill03, Skill04, Skill05,
        Skill06, Skill07, Skill08, Skill09, Skill10,
        SkillExplosion01, SkillExplosion02, SkillExplosion03, SkillExplosion04, SkillExplosion05,
        SkillExplosion06, SkillExplosion07, SkillExplosion08, SkillExplosion09, SkillExplosion10,
    }

    protected Type type = Type.None;
    protected Kind kind = Kind.None;
    protected Sound.Type soundType = Sound.Type.None;

    /// <summary>
    /// Positional inputs read by SetArguments: 0 attacker Identifier, 1 attacked Identifier, 2
    /// damage int, 3 fire id int, 4 fire-back count int, 5 Kind, 6 caller Transform; AddArgument
    /// calls must follow this order.
    /// </summary>
    protected ArrayList arguments = new ArrayList();

    protected Effect.Type effectType = Effect.Type.Hit;
    protected Identifier identifier = null;
    protected Identifier identifierAttacked = null;
    protected int fireId = -1;
    /// <summary>
    /// Positive means active; ClearLive sets it to 0, which stops OnFixedUpdate.
    /// </summary>
    protected int live = 1;

    protected int damage = 0;
    protected int fireBackCount = 0;

    protected Transform callerTransform = null;

    private SendActionManager sendActionManager = null;

    public Type TheType {
        get { return type; }
    }

    public Kind TheKind {
        get { return kind; }
        set { kind = value; }
    }

    public Sound.Type SoundType {
        get { return soundType; }
        set { soundType = value; }
    }

    public int AttackerId {
        get {
            // Returns 0 when no attacker was supplied.
            if (null == identifier) { return 0; }
            return identifier.Id;
        }
    }

    public int AttackedId {
        get {
            if (null == identifierAttacked) { return 0; }
            return identifierAttacked.Id;
        }
    }

    public int Damage {
        get { return damage; }
    }

    public Effect.Type EffectType {
        get { return effectType; }
    }

    public int FireId {
        get { return fireId; }
    }

    public int FireBackCount {
        get { return fireBackCount; }
    }

	abstract protected void SetType();
    abstract protected void OnInit();
    abstract protected void OnFire();

    virtual protected void OnFireInit() {}
	virtual protected void OnFixedUpdate() {}

    virtual public void InitLive() {}
    /// <summary>
    /// By default a trigger counts only when its id matches the attacked identifier; with no target
    /// AttackedId is 0.
    /// </summary>
    virtual public bool IsAttacked(int triggerEnterId) {
        if (this.AttackedId == triggerEnterId) { return true; }
        return false;
    }
    virtual public void Collide() {}
    virtual public bool IsDamagedText() { return true; }

    public void Fire() {
        // Arguments are consumed once: they are unpacked and the list is emptied, so each Fire
        // needs fresh AddArgument calls.
        SetArguments();
        arguments.Clear();
        // OnFireInit runs before OnFire so a subclass can override unpacked values such as damage
        // before launch.
        OnFireInit();
        OnFire();
    }

	private void FixedUpdate() {
		if (true == IsLive()) { OnFixedUpdate(); }
	}

    public override void Init() {

        // If the manager is missing, Init returns before SetType and OnInit, so type stays None
        // and subclass setup never runs.
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (null == sendActionManager) { 
            MonoSingleton<CLog>.Instance.ErrorLog(); 
            return; 
        }
        
        SetType(); 
        OnInit();
    }

    public void AddArgument(object argument) {
        arguments.Add(argument);
    }

    protected object GetArgument(int index) {
        // An out-of-range index yields null, which SetArguments treats as a missing value.
        if ((index < 0) || (index >= arguments.Count)) { return null; }
        return arguments[index];
    }

    protected void SetArgument(int index, object argument) {
        if ((index < 0) || (index >= arguments.Count)) { return; }
        arguments[index] = argument;
    }

    public bool IsEqualFireID(int theFireID) {
        if (theFireID == fireId) { return true; }
        return false;
    }

    public void ClearLive() {
        live = 0;
    }

    public bool IsLive() {
        if (live <= 0) { return false; }
        return true;
    }

    protected void SetArguments() {

        // The as casts give null without logging when the slot is missing or holds another type.
        identifier = GetArgument(0) as Identifier;
        identifierAttacked = GetArgument(1) as Identifier;

        // The (int) cast needs a boxed int. A missing value is logged with its own code, and the
        // field keeps its previous value.
        if (null != GetArgument(2)) { damage = (int)GetArgument(2); }
        else { MonoSingleton<CLog>.Instance.ErrorLog(1); }

        if (null != GetArgument(3)) { fireId = (int)GetArgument(3); }
        else { MonoSingleton<CLog>.Instance.ErrorLog(2); }

        if (null != GetArgument(4)) { fireBackCount = (int)GetArgument(4); }
        else { MonoSingleton<CLog>.Instance.ErrorLog(3); }

        if (null != GetArgument(5)) { kind = (Kind)GetArgument(5); }
        else { MonoSingleton<CLog>.Instance.ErrorLog(4); }

        // Optional slot, so no error is logged when it is absent.
        callerTransform = GetArgument(6) as Transform;
    }

    public void Suspend() {
        fireId = (int)GetArgument(3);
        gameObject.SetActive(false);
    }

    public void ReFire(Identifier theIdentifier, Identifier theIdentifierAttacked) {

        SetArgument(0, theIdentifier);
        SetArgument(1, theIdentifierAttacked);

        gameObject.SetActive(true);
        Fire();
    }

    protected void SendSyncUnit(int id, int mpaIndex) {
        
        if (null == sendActionManager) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Id and map index are queued in this order before the ClientSyncUnit packet is sent.
        sendActionManager.AddArgument(id);
        sendActionManager.AddArgument(mpaIndex);
        sendActionManager.Do(ClientPacketID.ClientSyncUnit);
    }
}
