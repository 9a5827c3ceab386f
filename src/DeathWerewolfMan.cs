/*
 * Cleans up after the werewolf man dies: drops any pending change kept for its id and kills its
 * hidden beast form. OnInit caches the Identifier, the SkillWerewolfMan on the same object and the
 * unit and unit-change managers. OnFire checks all four, removes the change entry only when Have
 * reports one, and clears the skill's beast reference. It calls DieUnit on the beast only when the
 * beast is Suspend.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 늑대인간의 죽음
// 변신을 기다리던 늑대괴물 폼(숨겨진 유닛)과 변신 예약(UnitChangeManager)을 정리한다.
//---------------------------------------------------------------------
public class DeathWerewolfMan : Death
{
    //---------------------------------------------------------------------
    private Identifier identifier;
    private SkillWerewolfMan skill;
    private UnitManager unitManager;
    private UnitChangeManager unitChangeManager;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.WerewolfMan;
    }

    //---------------------------------------------------------------------
    protected override void OnInit()
    {
        this.identifier = this.GetComponent<Identifier>();
        if (null == this.identifier)
        {
            // 식별 정보 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        this.skill = this.GetComponent<SkillWerewolfMan>();
        if (null == this.skill)
        {
            // 늑대인간 스킬 - 컴포넌트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == this.unitManager)
        {
            // 유닛 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        this.unitChangeManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitChangeManager>("UnitChangeManager");
        if (null == this.unitChangeManager)
        {
            // 유닛 변경 관리자 - 오브젝트를 찾을 수 없습니다.
            MonoSingleton<CLog>.Instance.ErrorLog(4);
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
        // End is set first, so IsFiring is false even when a reference is missing and the method
        // returns early.
        this.state = Death.State.End;

        if (null == this.identifier || null == this.skill || null == this.unitManager || null == this.unitChangeManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 변신 예약 제거
        if (this.unitChangeManager.Have(this.identifier.Id))
        {
            // Have is checked first, so Remove is only called for an id that has an entry.
            this.unitChangeManager.Remove(this.identifier.Id);
        }

        // 숨겨져 있던 늑대괴물 폼 제거
        Identifier identifierBeast = this.skill.TheIdentifierBeast;
        // With no beast recorded, the change entry above is still removed and nothing else
        // happens.
        if (null == identifierBeast) return;

        // The reference is cleared before the state check. A beast that is not Suspend is
        // therefore neither killed nor kept by the skill afterwards.
        this.skill.TheIdentifierBeast = null;

        if (Identifier.State.Suspend != identifierBeast.TheState) return;

        // Only a Suspend beast is passed to DieUnit. A beast in any other state, such as Field, is
        // left alone.
        this.unitManager.DieUnit(identifierBeast.Id);
    }
}
