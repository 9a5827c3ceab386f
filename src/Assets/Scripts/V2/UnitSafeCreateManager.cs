/*
 * Acts as a fallback for unit creation requests keyed by unit id, and Add records each request
 * with its time. Each FixedUpdate first marks requests whose unit is already on the field. Then,
 * for requests older than Length (10) seconds whose unit is still not there, it creates the unit
 * or re-summons an existing one. It applies any health and attack overrides, initialises Ability
 * and Skill, builds the field UI label and plays the Summon effect. Entries leave only through
 * FixedUpdate or Clear. Removal waits until both loops finish because the Dictionary cannot change
 * while enumerated, and FixedUpdate does nothing while a manager is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSafeCreateManager : MonoBehaviour
{
    private const float Length = 10.0f;

    private UnitManager unitManager = null;
    private ItemManager itemManager = null;
    private EffectManager effectManager = null;
    private GameWnd gameWnd = null;

    private Dictionary<int, UnitCreateInfo> infos = new Dictionary<int, UnitCreateInfo>();
    private List<int> removes = new List<int>();

    public void Init()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
    }

    /// <summary>
    /// theHealth and theAttack default to -1, which leaves the unit's current values as they are. A
    /// duplicate id is logged and ignored.
    /// </summary>
    public void Add(int theId, int theAccount, int theType, int theMapIndex, int theHealth = -1, int theAttack = -1)
    {
        if (infos.ContainsKey(theId))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        infos.Add(theId, new UnitCreateInfo(theAccount, theType, theMapIndex, theHealth, theAttack));
    }

    public void Clear()
    {
        infos.Clear();
    }

    private void Remove(int theId)
    {
        if (!infos.ContainsKey(theId))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        infos.Remove(theId);
    }

    private void FixedUpdate()
    {
        if (infos.Count == 0)
        {
            return;
        }

        if (unitManager == null || itemManager == null || effectManager == null)
        {
            return;
        }

        removes.Clear();
        foreach (KeyValuePair<int, UnitCreateInfo> pair in infos)
        {
            ProcessRemove(pair.Key, pair.Value);
        }
        // The create pass still visits requests that the remove pass marked; its field check
        // returns early for them.
        foreach (KeyValuePair<int, UnitCreateInfo> pair in infos)
        {
            ProcessCreate(pair.Key, pair.Value);
        }
        if (removes.Count == 0)
        {
            return;
        }

        foreach (int remove in removes)
        {
            Remove(remove);
        }
    }

    private void ProcessRemove(int theId, UnitCreateInfo theInfo)
    {
        Identifier identifier = unitManager.Id.Find(theId);
        if (identifier == null)
        {
            return;
        }

        if (identifier.TheState != Identifier.State.Field)
        {
            return;
        }

        removes.Add(theId);
    }

    private void ProcessCreate(int theId, UnitCreateInfo theInfo)
    {
        if (Time.time - theInfo.Lapse < Length)
        {
            return;
        }

        // Guarded because ProcessRemove may already have listed the id, and a second Remove would
        // log an error for the missing key.
        if (!removes.Contains(theId))
        {
            removes.Add(theId);
        }

        // A unit that reached the field in the meantime needs nothing more, though its entry is
        // still dropped.
        Identifier identifier = unitManager.Id.Find(theId);
        if (identifier != null && identifier.TheState == Identifier.State.Field)
        {
            return;
        }

        MonoSingleton<CLog>.Instance.ErrorLog(theId.ToString());

        // No Identifier means the unit was never made, so it is created with this id. An existing
        // unit that is off the field is summoned to the recorded index instead.
        if (identifier == null)
        {
            identifier = unitManager.CreateUnit(theInfo.Type, theInfo.Account, theInfo.MapIndex, theId);
        }
        else
        {
            unitManager.SummonUnit(theId, theInfo.MapIndex);
        }
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Ability ability = identifier.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // -1 is the keep value, so a stat of exactly -1 cannot be set this way.
        if (theInfo.Health != -1)
        {
            ability.CurrentHealth = theInfo.Health;
        }
        if (theInfo.Attack != -1)
        {
            ability.CurrentAttack = theInfo.Attack;
        }

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifier.transform, true);
        InitAbilityAndSkill(identifier, ability);
        // Runs after InitAbilityAndSkill, so the labels read the ability's values as they stand
        // after initialisation.
        SetUI(identifier, ability);
        effectManager.Create(Effect.Type.Summon, identifier.transform);
    }

    private void InitAbilityAndSkill(Identifier identifier, Ability ability)
    {
        ability.Init();
        ability.InitActing();
        Skill skill = identifier.GetComponent<Skill>();
        if (skill != null)
        {
            skill.Init();
        }
    }

    private void SetUI(Identifier identifier, Ability ability)
    {
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
    }
}
