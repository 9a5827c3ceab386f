/*
BuffItemAttack Class
*/

using UnityEngine;

public class BuffItemAttack : Buff
{
    /// <summary>
    /// Index into the buff's values read through GetValue; AttackUp is the attack bonus added on
    /// fire and removed on Clear.
    /// </summary>
    enum ValueIndex
    {
        AttackUp,
    }

    Ability ability;

    GameWnd gameWnd;
    EffectManager effectManager;

    public BuffItemAttack() : base() { }

#region Init

    protected override void SetType()
    {
        type = Buff.Type.ItemAttack;
    }

    /// <summary>
    /// Caches the unit's Ability, the game window and the effect manager; each failed lookup logs
    /// its own code and stops, leaving the later fields null.
    /// </summary>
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

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffItemAttack_GetExplanation), GetValue((int)ValueIndex.AttackUp));
    }

    protected override void OnFire()
    {
        // Returns without logging when init failed to find the effect manager or the Ability.
        if (effectManager == null || ability == null) { return; }

        effectManager.Create(Effect.Type.AttackUp, base.transform);

        ability.CurrentAttack += GetValue((int)ValueIndex.AttackUp);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
    
        // Label color compares current attack with base Attack: equal is white, above is green,
        // below is red; e.g. Attack 3 plus a bonus of 2 gives CurrentAttack 5 and a green label.
        if(ability.CurrentAttack == ability.Attack) 
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
        else if(ability.CurrentAttack > ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        }
        else if(ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }

        // Shows the raw bonus as a floating attack label at the unit's position, not the resulting
        // attack value.
        gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelAttack, base.transform.position, GetValue((int)ValueIndex.AttackUp), "@+");
    
        // Called last, after the attack value and the label have both been changed.
        SendSyncUnit();
    }

    public override void Clear()
    {
        if(gameObject.activeInHierarchy == false) { return; }
        if (gameWnd == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return; 
        }

        // Subtracts the same bonus OnFire added, so a fire and Clear pair nets zero on
        // CurrentAttack; e.g. 5 goes back to 3.
        ability.CurrentAttack -= GetValue((int)ValueIndex.AttackUp);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        // Only white and red are set here; if attack is still above base after the removal, the
        // label keeps its previous color.
        if (ability.CurrentAttack == ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }

        SendSyncUnit();
    }

#endregion // Func

}
