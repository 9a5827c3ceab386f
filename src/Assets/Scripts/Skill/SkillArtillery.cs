/*
 * Artillery skill with a held shot and a self-explosion countdown. OnFire fires Skill01 in Suspend
 * mode and keeps the returned fire id; OnUpdate holds the shot until SetSkillAttackDamage supplies
 * a nonzero damage, then calls ReFire, resets both values and ends. Separately, each ActionTurn
 * counts turn upward: when it equals the Ability value at index 2 the unit fires SkillExplosion01
 * at itself, and on other turns it plays an effect on the Object/Weapon child when the shell is
 * inactive and the charge is one short of full. DieRemainTurn reports the turns left before that
 * explosion.
 */
using UnityEngine;

public class SkillArtillery : Skill
{
    private const string GameObjectNameWeaponArtillery = "Object/WeaponArtillery";
    private const string GameObjectNameWeapon = "Object/Weapon";
    
    private enum ValueIndex
    {
        Destroy = 2, // 보제를 계산해서 파괴 되는 시간
    }

    /// <summary>
    /// Supplied from outside through SetSkillAttackDamage; 0 means not yet supplied.
    /// </summary>
    private int randomDamage;
    /// <summary>
    /// -1 means no held shot is waiting for ReFire.
    /// </summary>
    private int fireId = -1;
    private Transform transformShell;
    private Identifier identifierTarget;
    private WeaponManager weaponManager;
    private EffectManager effectManager;
    private PlayLogger playLogger;
    private Ability ability;

    public SkillArtillery()
        : base()
    {
    }

    public int RandomDamage
    {
        get { return this.randomDamage; }
    }

    protected override void SetType()
    {
        this.type = Skill.Type.Artillery;
    }

    protected override void OnInit()
    {
        this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (this.weaponManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (this.playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (this.effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.transformShell = this.transform.FindChild(SkillArtillery.GameObjectNameWeaponArtillery);
        if (this.transformShell == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        ability = this.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
    }

    public override TextType GetNameTexType()
    {
        return TextType.SkillArtillery_GetNameTexType;
    }

    protected override void SetArguments()
    {
        this.identifierTarget = (Identifier)this.GetArgument(1);
        if (identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire()
    {
        if (this.weaponManager == null || identifier == null || identifierTarget == null)
        {
            return;
        }

        WeaponManager.ReturnValue ret = this.weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
        // Kept so OnUpdate can release this held shot with ReFire.
        this.fireId = ret.fireId;
        this.playLogger.LogAttack(identifier, ret.damage);
    }

    protected override void OnUpdate()
    {
        if (this.weaponManager == null)
        {
            return;
        }

        // Both values must be set; a damage of 0 cannot be told apart from unset, so it leaves the
        // shot waiting.
        if (this.fireId == -1 || this.randomDamage == 0)
        {
            return;
        }

        this.weaponManager.ReFire(this.fireId, identifier, identifierTarget);
        this.fireId = -1;
        this.randomDamage = 0;
        // Both values are reset first, so a later Fire waits for a fresh damage value.
        this.state = Skill.State.End;
    }

    public void SetSkillAttackDamage(int damage)
    {
        this.randomDamage = damage;
    }

    protected override void OnActionTurn()
    {
        if (this.transformShell == null || this.effectManager == null || ability == null || identifier == null || playLogger == null)
        {
            return;
        }

        ++this.turn;
        // Only equality triggers, so the explosion fires once: with a Destroy value of 4 and turn
        // starting at 0, it fires on the fourth ActionTurn.
        if (this.turn == ability.GetValue((int)ValueIndex.Destroy))
        {
            // The unit is both shooter and target here.
            WeaponManager.ReturnValue ret = weaponManager.Fire(identifier, identifier, Weapon.Kind.SkillExplosion01, int.MaxValue, null, WeaponManager.FireState.Immediate);
            this.playLogger.LogAttack(identifier, ret.damage);
        }
        else
        {
            // No effect while the shell object is active in the hierarchy.
            if (this.transformShell.gameObject.activeInHierarchy)
            {
                return;
            }

            // OnActionTurn runs before ActionTurn adds energy, so with MaxEnergy 3 and energy 2
            // the effect plays on the turn that brings the charge to full.
            if (this.MaxEnergy - this.energy != 1)
            {
                return;
            }

            Transform weapon = this.transform.FindChild(SkillArtillery.GameObjectNameWeapon);
            if (weapon == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            this.effectManager.Create(Effect.Type.ArtillerySkill, weapon, null, true, true);
        }
    }

    public override int DieRemainTurn()
    {
        // Example: a Destroy value of 5 with turn 3 gives 2; the result goes negative once turn
        // passes the value.
        return this.ability.GetValue((int)ValueIndex.Destroy) - this.turn;
    }
}
