/*
 * When Jason dies with a tomb token assigned and revival still possible, hides Jason and spawns
 * his tomb. OnInit caches the Identifier, the SkillJason on the same object, the unit manager and
 * the play logger. OnFire moves Jason to the next inactive map index, deactivates him as Suspend
 * and marks revival Unable. It then creates the tomb from the token type, account, tile and id
 * held in SkillJason, stores Jason's id on the tomb, logs the summon and fires the tomb's Birth.
 */
using UnityEngine;

//---------------------------------------------------------------------
// 제이슨의 죽음
// 서버가 알려준 토큰(SkillJason.CreateToken)으로 제이슨의 무덤을 만들고, 제이슨은 무덤이 살릴 때까지 숨긴다.
//---------------------------------------------------------------------
public class DeathJason : Death
{
    //---------------------------------------------------------------------
    private Identifier identifier;
    /// <summary>
    /// Source of the tomb token data and of the revival flag, which OnFire reads and then sets to
    /// Unable.
    /// </summary>
    private SkillJason skill;
    private UnitManager unitManager;
    private PlayLogger playLogger;

    //---------------------------------------------------------------------
    protected override void SetType()
    {
        this.type = Death.Type.Jason;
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

        this.skill = this.GetComponent<SkillJason>();
        if (null == this.skill)
        {
            // 제이슨 스킬 - 컴포넌트를 찾을 수 없습니다.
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

        this.playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (null == this.playLogger)
        {
            // 플레이 로거 - 오브젝트를 찾을 수 없습니다.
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
        // End is set first, so IsFiring is false whichever return OnFire takes.
        this.state = Death.State.End;

        if (null == this.identifier || null == this.skill || null == this.unitManager || null == this.playLogger)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 무덤 토큰이 없거나 살아날 수 없다.
        if (-1 == this.skill.TokenId) return;
        // A TokenId of -1 or an Unable revival leaves everything untouched. Because revival is set
        // to Unable below, a second Fire on the same Jason also returns here.
        if (SkillJason.Revival.Unable == this.skill.TheRevival) return;

        // 제이슨을 임시 명단으로 옮기고 숨긴다.
        if (false == this.unitManager.MapIndex.Change(this.identifier.MapIndex, this.unitManager.GetNextInactiveMapIndexer()))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Jason is moved to an inactive index and deactivated before CreateUnit runs, so the tile
        // he held is already vacated when the tomb is created.
        this.identifier.UpdateDepartureMapIndex();
        MonoSingleton<UtilManager>.Instance.SetActiveObject(this.identifier.transform, false);
        this.identifier.TheState = Identifier.State.Suspend;
        // 무덤은 한 번뿐 : 다음 죽음은 보통의 죽음이다.
        this.skill.TheRevival = SkillJason.Revival.Unable;

        // 제이슨의 무덤을 만든다.
        Identifier identifierTomb = this.unitManager.CreateUnit(this.skill.TokenType, this.skill.TokenAccount, this.skill.TokenMapIndex, this.skill.TokenId);
        if (null == identifierTomb)
        {
            // On failure, Jason stays hidden and suspended, and revival is already Unable.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SkillJasonTomb skillTomb = identifierTomb.GetComponent<SkillJasonTomb>();
        if (null == skillTomb)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Links the tomb to the hidden Jason by id, since Jason no longer holds a map tile.
        skillTomb.IdJason = this.identifier.Id;

        this.playLogger.LogTokenSummon(identifierTomb);

        // 무덤 생성 연출 - 라벨은 Birth 에서 붙인다.
        Birth birth = identifierTomb.GetComponent<Birth>();
        // A tomb with no Birth component is still created and logged, but its birth sequence does
        // not run.
        if (null == birth) return;

        birth.Fire();
    }
}
