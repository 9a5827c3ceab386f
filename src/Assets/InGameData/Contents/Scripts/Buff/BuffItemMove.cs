/*
BuffItemMove Class
*/

using UnityEngine;

public class BuffItemMove : Buff
{
    enum ValueIndex
    {
        /// <summary>
        /// Index of the movement bonus read through GetValue.
        /// </summary>
        MoveUp,
    }

    Ability ability;

    GameWnd gameWnd;
    EffectManager effectManager;

    public BuffItemMove() : base() { }

#region Init

    protected override void SetType()
    {
        type = Buff.Type.ItemMove;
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

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffItemMove_GetExplanation), GetValue((int)ValueIndex.MoveUp));
    }

    /// <summary>
    /// Plays the move-up effect, raises movement, shows the gain, and calls SendSyncUnit once all
    /// the changes are made.
    /// </summary>
    protected override void OnFire()
    {
        // Returns without logging when init failed to find the effect manager or the Ability.
        if (effectManager == null || ability == null) { return; }

        effectManager.Create(Effect.Type.MoveUp, base.transform);
        // Stored so the label shows the change AddMove actually made rather than the requested
        // bonus; e.g. move 3, bonus 2, result 5 shows a gain of 2.
        int prevMove = ability.CurrentMove;
        ability.AddMove(GetValue((int)ValueIndex.MoveUp));
        gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelMove, base.transform.position, ability.CurrentMove - prevMove, "@+");
        
        SendSyncUnit();
    }

    public override void Clear()
    {
        // Skipped when the unit's object is inactive in the hierarchy.
        if (gameObject.activeInHierarchy == false) { return; }
        if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // Passes the negated bonus to AddMove to take back what OnFire added.
        ability.AddMove(-GetValue((int)ValueIndex.MoveUp));

        SendSyncUnit();
    }

#endregion // Func
}
