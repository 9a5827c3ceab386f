/*
BuffItemHealth Class
*/

using UnityEngine;

public class BuffItemHealth : Buff
{
    /// <summary>
    /// Single value index: HealthUp is the amount of health granted when the buff fires.
    /// </summary>
    enum ValueIndex
    {
        HealthUp,
    }

    Ability ability;

    GameWnd gameWnd;
    EffectManager effectManager;
    
    public BuffItemHealth() : base() { }

#region Init

    protected override void SetType()
    {
        type = Buff.Type.ItemHealth;
    }

    protected override void OnInit()
    {
        ability = base.GetComponent<Ability>();
        if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
    }

    protected override void SetArguments()
    {
        
    }

#endregion // Init

#region Func

    protected override void OnFire()
    {
        // Returns without logging when init left the effect manager or the Ability null.
        if ( effectManager == null || ability == null ) { return; }

        effectManager.Create(Effect.Type.HealerSkill, base.transform);

        int healthUp = GetValue((int)ValueIndex.HealthUp);
        // When the heal would pass MaxHealth, the cap is first raised by the whole amount; e.g.
        // health 8, max 10, heal 5: 13 > 10, so max becomes 15 before AddHealth runs.
        if (ability.CurrentHealth + healthUp > ability.MaxHealth)
        {
            ability.MaxHealth += healthUp;
        }
        ability.AddHealth(healthUp);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelHealth, base.transform.position, GetValue((int)ValueIndex.HealthUp), "@+");

        // Ends right after applying; with no Clear override in this class, the raised health and
        // cap are not taken back here.
        ClearLive();
        SendSyncUnit();
    }

#endregion // Func
}
