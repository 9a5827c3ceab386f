/// <summary>
/// Heals one target identifier by the caster's Heal value and ends in the same call. OnInit finds
/// the caster's Ability, the game window and the effect manager; SetArguments reads the target from
/// argument 0; OnFire adds health, plays the Recovery effect, updates the target's field label and
/// shows a floating gain when health changed, then calls End.
/// </summary>
public class MagicRecovery : Magic
{
    private Ability ability;
    private Identifier identifierTarget;
    private GameWnd gameWnd;
    private EffectManager effectManager;

    // -------------------------------------------------- constructor and destructor

    public MagicRecovery()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.Recovery;
    }

    protected override void OnInit()
    {
        ability = GetComponent<Ability>();
        if(ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(nameof(TopWnd));
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>(nameof(EffectManager));
        if(effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments()
    {
        identifierTarget = (Identifier)GetArgument(0);
        if(identifierTarget == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnFire()
    {
        if(identifierTarget == null ||
           ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Ability a = identifierTarget.GetComponent<Ability>();
        if(a == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            // A target without an Ability ends the spell without healing.
            End();
            return;
        }
        // Health before healing; the floating label shows the difference, so 5 to 9 shows +4 and
        // an unchanged value shows no label.
        int value = a.CurrentHealth;
        a.AddHealth(ability.GetValue((int)ValueIndex.Heal));
        effectManager.Create(Effect.Type.Recovery, identifierTarget.transform, null, true, true);

        gameWnd.TheFieldUnitWnd.SetLabel(identifierTarget.Id, a.CurrentAttack, a.CurrentHealth);

        if(a.CurrentHealth - value != 0)
        {
            gameWnd.TheAttackJudgementWnd.CreateLabel(
                AttackJudgementWnd.Label.LabelHealth,
                identifierTarget.transform.position,
                a.CurrentHealth - value,
                "@+",
                0.0f
            );
        }

        // No timer is used, so the whole spell finishes inside OnFire.
        End();
    }

    // -------------------------------------------------- other

    private enum ValueIndex
    {
        Heal,
    }
}
