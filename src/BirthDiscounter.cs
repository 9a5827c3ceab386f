/*
 * Applies the discounter's mana discount to the hand cards and plays its effects. OnFire plays the
 * opening effect, hides the field unit window and starts the loop. For the local player's
 * discounter, it also records each hand card's mana, applies the discount, and marks every card
 * whose mana changed. After 0.7 seconds, OnUpdate calls CreateEffect, which plays the final effect
 * on this team's leader, shows the field unit window again and closes the action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------
    public class BirthDiscounter : Birth
{
    //---------------------------------------------------------------------
    private enum ValueIndex : int
    {
        /// <summary>
        /// Index into the ability's values that holds the discount amount; it resolves to 0.
        /// </summary>
        Discount,
    }

    //---------------------------------------------------------------------
    private const string LabelNameMana = "LabelMana";
    /// <summary>
    /// Seconds that pass between OnFire and the final leader effect.
    /// </summary>
    private const float Length = 0.7f;

    //---------------------------------------------------------------------
    private Identifier identifier;
    private GameWnd gameWnd;
    private UnitManager unitManager;
    private EffectManager effectManager;
    private Ability ability;
    private float lapse;
    /// <summary>
    /// Maps each hand card id to its mana before the discount; it is rebuilt on each fire of the
    /// local player's discounter.
    /// </summary>
    private Dictionary<int, int> manas = new Dictionary<int, int>();
 
    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Birth.Type.Discounter;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별자 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == this.unitManager)
        {
            // 유닛 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            // 상위 창 클래스를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (null == this.gameWnd)
        {
            // 게임창 클래를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        this.effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == this.effectManager)
        {
            // 이펙트 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        this.ability = this.GetComponent<Ability>();
        if (null == this.ability)
        {
            // 지배자 에이블리티 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }
    
    //---------------------------------------------------------------------
    protected override void SetArguments()
    {

    }

    //---------------------------------------------------------------------
    protected override void OnFire()
    {
        // If any dependency is missing, this logs and returns before Loop is set, so the action
        // never starts and IsFiring stays false.
        if (null == this.identifier || null == this.ability || null == this.gameWnd || 
            null == this.effectManager || null == this.unitManager
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        this.effectManager.Create(Effect.Type.Discounter03, this.effectManager.transform, null, true, true);
        this.gameWnd.TheFieldUnitWnd.Hide();
        // lapse marks the start of the 0.7 second wait that OnUpdate checks.
        this.lapse = Time.time;
        this.state = Birth.State.Loop;

        // 지배자의 팀이 내가 아닐 경우 나머지는 진행하지 않는다.
        if (Identifier.Team.My != this.identifier.TheTeam) return;
       
        // Hand cards are read only for the local player's discounter; an opponent's discounter
        // shows just the opening effect and the delayed leader effect.
        IList<HandCardInfo> infos = this.gameWnd.TheHandCardWnd.GetHandCardInfos();
        if (0 == infos.Count) return;

        // 변경 전 마나 기록
        this.manas.Clear();
        foreach (HandCardInfo info in infos)
        {
            Ability buf = this.unitManager.FindAbility(info.Id);
            if (null == buf) continue;

            // Cards with no ability in the unit manager are not recorded, so they get no effect
            // below.
            this.manas.Add(info.Id, buf.CurrentMana);
        }

        // 마나 적용
        this.gameWnd.TheHandCardWnd.ChangeMana(this.identifier, this.ability.GetValue((int)ValueIndex.Discount));

        // 마나를 바뀌었을 경우 이펙트 출력
        foreach (HandCardInfo info in infos)
        {
            // Compares each recorded mana with its value after ChangeMana. For example, a card at
            // 5 that drops to 4 gets the Discounter01 effect on its LabelMana label, while a card
            // still at 5 is skipped.
            if (false == this.manas.ContainsKey(info.Id)) continue;
            Ability ability = unitManager.FindAbility(info.Id);
            if (null == ability) continue;
            if (this.manas[info.Id] == ability.CurrentMana) continue;
            
            UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(BirthDiscounter.LabelNameMana, info.transform);
            if (null == label) continue;

            this.effectManager.Create(Effect.Type.Discounter01, label.transform, null, true, true);
        }
    }

    //---------------------------------------------------------------------
    protected override void OnUpdate()
    {
        // Waits until 0.7 seconds have passed since OnFire; for example, if it fired at 10.0,
        // every tick before 10.7 returns here.
        if (Time.time - this.lapse < BirthDiscounter.Length) return;

        this.CreateEffect();
    }

    //---------------------------------------------------------------------
    private void CreateEffect()
    {
        if (null == this.unitManager || null == this.identifier || null == this.gameWnd ||
            null == this.effectManager
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The leader's map index comes from the team, and the unit found at that index receives
        // the Discounter02 effect.
        int index = MapManager.GetLeaderMapIndex(this.identifier.TheTeam);
        Identifier target = this.unitManager.MapIndex.Find(index);
        this.effectManager.Create(Effect.Type.Discounter02, target.transform, null, true, true);

        this.gameWnd.TheFieldUnitWnd.Show();
        // Close sets the state to End, so FixedUpdate stops calling OnUpdate and this runs only
        // once per fire.
        this.Close();
    }
}
