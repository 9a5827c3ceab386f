/*
 * Changes the mana of the local hand's cards when a caster outside team My casts Inflation, with
 * timed effects around it. OnFire plays a screen effect, hides the field unit window and starts a
 * timer, and for such a caster snapshots hand mana into manas, applies the change and marks the
 * cards that moved. Once Length seconds pass, OnUpdate runs CreateEffect, which marks the leader
 * opposite the caster and calls End; OnEnd shows the window again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicInflation : Magic
{
    private const string LabelNameMana = "LabelMana";
    /// <summary>
    /// Seconds between OnFire and the leader effect: a cast at time 12.0 reaches CreateEffect on
    /// the first OnUpdate at or after 12.7.
    /// </summary>
    private const float Length         = 0.7f;

    private float lapse;
    private GameWnd gameWnd;
    private EffectManager effectManager;
    private Ability ability;
    /// <summary>
    /// Mana of each hand card keyed by card id, taken just before ChangeMana so the second loop can
    /// tell which cards changed; cleared and refilled on each fire.
    /// </summary>
    private Dictionary<int, int> manas = new Dictionary<int, int>();

    // -------------------------------------------------- constructor and destructor

    public MagicInflation()
    { }

    // -------------------------------------------------- Magic

    protected override void SetType()
    {
        type = Magic.Type.Inflation;
    }

    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>(nameof(TopWnd));
        if(topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if(gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>(nameof(EffectManager));
        if(effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        ability = GetComponent<Ability>();
        if(ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    protected override void SetArguments()
    {
    }

    protected override void OnFire()
    {
        if(identifier          == null ||
           gameWnd             == null ||
           effectManager       == null ||
           ability             == null ||
           unitManager         == null)
        {
            return;
        }

        effectManager.Create(Effect.Type.Inflation03, effectManager.transform, null, true, true);

        gameWnd.TheFieldUnitWnd.Hide();

        lapse = Time.time;

        // Only a cast by a unit not on team My changes the mana in this hand card window; a cast
        // by My still gets the effects and the timed finish.
        if(identifier.TheTeam == Identifier.Team.My)
        {
            return;
        }

        var handCardWnd                 = gameWnd.TheHandCardWnd;
        IList<HandCardInfo> HandCardInfos = handCardWnd.GetHandCardInfos();
        if(HandCardInfos.Count          == 0)
        {
            return;
        }

        manas.Clear();
        foreach(var handCardInfo in HandCardInfos)
        {
            Ability a = unitManager.FindAbility(handCardInfo.Id);
            if(a == null)
            {
                continue;
            }
            // Dictionary.Add needs each hand card id to appear once; cards with no Ability are
            // left out here and so get no mark later.
            manas.Add(handCardInfo.Id, a.CurrentMana);
        }

        handCardWnd.ChangeMana(identifier, ability.GetValue((int)ValueIndex.Inflation));

        foreach(var handCardInfo in HandCardInfos)
        {
            if(manas.ContainsKey(handCardInfo.Id) == false)
            {
                continue;
            }

            Ability a = unitManager.FindAbility(handCardInfo.Id);
            if(a == null)
            {
                continue;
            }

            if(manas[handCardInfo.Id] == a.CurrentMana)
            {
                continue;
            }

            UILabel child = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameMana, handCardInfo.transform);
            if(child == null)
            {
                continue;
            }

            effectManager.Create(Effect.Type.Inflation01, child.transform, null, true, true);
        }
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
        if(unitManager == null ||
           identifier  == null ||
           effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The leader effect goes to the caster's opposite team: a caster on My marks the Opponent
        // leader, any other caster marks the My leader.
        Identifier.Team theTeam = Identifier.Team.Opponent;
        if(identifier.TheTeam != Identifier.Team.My)
        {
            theTeam = Identifier.Team.My;
        }

        int mapIndex        = MapManager.GetLeaderMapIndex(theTeam);
        Identifier leader   = unitManager.MapIndex.Find(mapIndex);
        if(leader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effectManager.Create(Effect.Type.Inflation02, leader.transform, null, true, true);

        // End is reached only after a leader is found; on a failed lookup this returns, and the
        // next OnUpdate retries because the Length wait has already passed.
        End();
    }

    protected override void OnEnd()
    {
        gameWnd.TheFieldUnitWnd.Show();
    }

    // -------------------------------------------------- other

    private enum ValueIndex
    {
        Inflation,
    }
}
