/*
 * Runs the infectee's spawn in two waiting steps after OnFire starts Extra01: first until the
 * animator reports Idle, then until the current clip's normalized time reaches 1. Only then does
 * it build the field label with attack range, stats and a colour, place it, turn the unit's
 * BoxCollider back on and set End. OnInit gathers the game window, animator, identifier and
 * ability, logging errors 1 to 5 and returning at the first one missing.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 좀비 감염자 등장: 땅에서 올라오는 동작(Extra01)이 끝나면 라벨을 붙인다.
//---------------------------------------------------------------------
public class BirthZombieInfectee : Birth
{
    //---------------------------------------------------------------------
    private enum SubState : int
    {
        None,
        /// <summary>
        /// Waiting for the animator to report Idle after Extra01 starts.
        /// </summary>
        ProcessStartAnimation,
        /// <summary>
        /// Waiting for the current clip's normalized time to reach 1 before finishing.
        /// </summary>
        ProcessEndAnimation,
    }

    //---------------------------------------------------------------------
    private SubState subState = SubState.None;
    private AnimatorUnit animatorUnit;
    private Identifier identifier;
    private Ability ability;
    private GameWnd gameWnd;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Birth.Type.ZombieInfectee;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            // 상위 창 클래스를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // The game window is found as TopWnd's child of type WndType.Game; a child of another
        // class there makes the cast yield null.
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (null == this.gameWnd)
        {
            // 게임창 클래를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.animatorUnit = this.GetComponent<AnimatorUnit>();
        if (null == this.animatorUnit)
        {
            // 유닛 애니메코터 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        this.ability = this.GetComponent<Ability>();
        if (null == this.ability)
        {
            // 능력치 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(5);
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
        this.animatorUnit.PlayAnimation(AnimatorUnit.State.Extra01);
        this.subState = SubState.ProcessStartAnimation;

        // Loop keeps the birth open; End comes only from OnProcessEndAnimation.
        this.state = Birth.State.Loop;
    }

    //---------------------------------------------------------------------
    protected override void OnUpdate()
    {
        if (this.subState == SubState.ProcessStartAnimation)
        {
            this.OnProcessStartAnimation();
        }
        else if (this.subState == SubState.ProcessEndAnimation)
        {
            this.OnProcessEndAnimation();
        }
    }

    //---------------------------------------------------------------------
    private void OnProcessStartAnimation()
    {
        if (null == this.animatorUnit) return;
        // Leaves as soon as Idle is reported; the full-clip wait happens in the next step.
        if (false == this.animatorUnit.IsAnimation(AnimatorUnit.State.Idle)) return;

        this.subState = SubState.ProcessEndAnimation;
    }

    //---------------------------------------------------------------------
    private void OnProcessEndAnimation()
    {
        if (null == this.animatorUnit || null == this.gameWnd || 
            null == this.identifier || null == this.ability
            )
        {
            return;
        }

        // For example, 0.6 returns and waits, while 1.0 or more goes on to build the label.
        if (this.animatorUnit.GetCurrentNormalizedTime() < 1f) return;

        // 라벨 갱신 - 갱신된 정보로 라벨 표시
        this.gameWnd.TheFieldUnitWnd.CreateLabel(this.identifier.Id, this.ability);
        // The range sprite comes from AttackRange; the tombstone birth sets no such sprite.
        this.gameWnd.TheFieldUnitWnd.SetAttackSprite(this.identifier.Id, this.ability.AttackRange);
        this.gameWnd.TheFieldUnitWnd.SetLabel(this.identifier.Id, this.ability.CurrentAttack, this.ability.CurrentHealth);
        // Compares current attack with base attack: 5 against 5 gives white, 7 against 5 green, 3
        // against 5 red; the three branches cover every pair.
        if (this.ability.CurrentAttack == this.ability.Attack)
        {
            this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifier.Id, Color.white);
        }
        else if (this.ability.CurrentAttack > this.ability.Attack)
        {
            this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifier.Id, Color.green);
        }
        else if (this.ability.CurrentAttack < this.ability.Attack)
        {
            this.gameWnd.TheFieldUnitWnd.SetLabelColor(this.identifier.Id, Color.red);
        }

        // 오브젝트 위치 갱신
        this.gameWnd.TheFieldUnitWnd.SetPosition(this.identifier.Id, this.identifier.transform.position);

        // 충돌체 켜기 - 감염자가 만들어질 때(SkillZombie) 꺼 두었다.
        BoxCollider boxCollider = this.identifier.GetComponentInChildren<BoxCollider>();
        // GetComponentInChildren returns the first BoxCollider on the unit or its children; if
        // none is found the step still ends.
        if (null != boxCollider)
        {
            boxCollider.enabled = true;
        }

        // Back to None so OnUpdate runs neither step again.
        this.subState = SubState.None;
        this.state = Birth.State.End;
    }
}
