/*
 * Heals each eligible friendly field unit after a short delay and shows the gains. OnFire hides
 * the field unit window, plays the Potion effect and starts a timer; once Length seconds have
 * passed, OnUpdate runs CreateEffect, which heals each matching unit by the ability's Heal value,
 * refreshes its label, shows a floating gain and calls End, whose OnEnd shows the window again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicPotion : Magic
{
    /// <summary>
    /// Delay in seconds between OnFire and the heal: a cast at 8.0 heals on the first update at or
    /// after 8.9.
    /// </summary>
    private const float Length = 0.9f;

    private float lapse;
    private Ability ability;
    private GameWnd gameWnd;
    private EffectManager effectManager;
    private BuffManager buffManager;

    // -------------------------------------------------- constructor and destructor

    public MagicPotion()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.Potion;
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

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>(nameof(BuffManager));
        if(buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        selectType = SelectType.Area;
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if(gameWnd == null ||
           effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        gameWnd.TheFieldUnitWnd.Hide();

        effectManager.Create(Effect.Type.Potion, effectManager.transform, null, true, true);

        lapse = Time.time;
    }

    protected override void OnUpdate()
    {
        if(Time.time - lapse < Length)
        {
            return;
        }

        CreateEffect();
    }

    // mine
    private void CreateEffect()
    {
        if(gameWnd     == null ||
           unitManager == null ||
           identifier  == null ||
           buffManager == null ||
           effectManager == null)
        {
            // If a needed reference is missing this returns without End, and the next OnUpdate
            // retries because the delay has already passed.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Walks every identifier the unit manager holds by id; the struct enumerator is kept in a
        // local so MoveNext advances it.
        Dictionary<int, Identifier>.Enumerator identifiers = unitManager.Id.GetIdentifiers();

        while(identifiers.MoveNext())
        {
            Identifier target = identifiers.Current.Value;
            if(target == null)
            {
                continue;
            }

            // A unit is healed only if it is on the field, on the caster's team, of kind Unit, not
            // a leader and without an IceQueen buff; failing any one skips it.
            if(target.TheState != Identifier.State.Field)
            {
                continue;
            }

            if(target.TheTeam != identifier.TheTeam)
            {
                continue;
            }

            if(target.TheKind != Identifier.Kind.Unit)
            {
                continue;
            }

            if(target.IsLeader())
            {
                continue;
            }

            if(buffManager.IsHaveType(target, Buff.Type.IceQueen))
            {
                continue;
            }

            Ability targetAbility = target.GetComponent<Ability>();
            if(targetAbility == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                continue;
            }

            // Health before the heal, so the label below shows the change AddHealth actually made.
            int value = targetAbility.CurrentHealth;
            targetAbility.AddHealth(ability.GetValue((int)ValueIndex.Heal));
            effectManager.Create(Effect.Type.HealerSkill, target.transform, null, true, true);

            gameWnd.TheFieldUnitWnd.SetLabel(target.Id, targetAbility.CurrentAttack, targetAbility.CurrentHealth);

            // The floating label shows after minus before, not the Heal value: health going from 4
            // to 7 shows +3, and no change shows nothing.
            if(targetAbility.CurrentHealth - value == 0)
            {
                continue;
            }
            gameWnd.TheAttackJudgementWnd.CreateLabel(
                AttackJudgementWnd.Label.LabelHealth,
                target.transform.position,
                targetAbility.CurrentHealth - value,
                "@+",
                0.0f
            );
        }

        // End runs once after all units are processed, even when none matched.
        End();

    }

    protected override void OnEnd()
    {
        gameWnd.TheFieldUnitWnd.Show();
    }

    // -------------------------------------------------- other

    private enum ValueIndex
    {
        Heal,
    }
}
