/*
 * Passive skill that prepares a hidden token unit for a map cell and brings it out only after the
 * unit standing on that cell dies. CreateToken records the cell and the unit on it. It then
 * creates the token in an inactive map slot, turns off its box collider, hides it and moves
 * subState to ProcessCheckState. OnUpdate then checks the recorded unit each time it runs. Once
 * that unit's state is Die, OnActionActiveToken moves the token onto the recorded cell, shows and
 * logs it, calls its Birth component and resets to None.
 */
using UnityEngine;

// 좀비.
public class SkillZombie : Skill
{
    // 상태.
    private enum SubState
    {
        /// <summary>
        /// Idle state. OnUpdate does nothing until CreateToken switches to ProcessCheckState.
        /// </summary>
        None,               // 처리안함.
        ProcessCheckState,  // 상태 처리 체크.
        ActionActiveToken,  // 토큰 활성화 동작.
    };

    private SubState subState;                              // 내부 상태.
    /// <summary>
    /// Starts at -1, meaning no cell has been recorded. CreateToken accepts 0 to 35.
    /// </summary>
    private int tokenMapIndex = -1;                         // 생성할 토큰의 맵인덱스.
    private Identifier identifierToken;                     // 생성할 토큰.
    /// <summary>
    /// The unit that occupied tokenMapIndex when the token was created. Its death triggers the
    /// token.
    /// </summary>
    private Identifier identifierTarget;                    // 토큰 생성에 전달된 아이덴티파이어.
    private UnitManager unitManager;
    private PlayLogger playLogger;                          // 재생 로거.

    // 타입을 설정한다.
    protected override void SetType()
    {
        type = Type.Zombie;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        // 유닛매니져를 얻는다.
        unitManager = UtilManager.Instance.FindComponent<UnitManager>(GameDefine.ObjectName.UnitManager);
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 로거.
        playLogger = UtilManager.Instance.FindComponent<PlayLogger>(GameDefine.ObjectName.PlayLogger);
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

		// Only reached when both managers were found.
		SetPassive();
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillZombie_GetNameTexType;
    }

    // 인자들을 설정한다.
    protected override void SetArguments()
    {
    }

    // 발사한다.
    protected override void OnFire()
    {
    }

    // 업데이트.
    protected override void OnUpdate()
    {
        // Only one pending token is tracked, so a second CreateToken call before activation
        // replaces the first one's fields.
        if (subState == SubState.ProcessCheckState)
            OnProcessCheckState();
        
        else if (subState == SubState.ActionActiveToken)
            OnActionActiveToken();
    }

    // 토큰을 생성한다.
    public override void CreateToken(
        int theAccount,                 // 어카운트.
        int theId,                      // 아이디.
        Identifier.Type theType,        // 타입.
        int mapIndex,                   // 맵인덱스.
        bool theLastToken                // 라스트 토큰.
        )
    {
        // 확인.
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 맵 인덱스.
        tokenMapIndex = mapIndex;

        // 맵 범위 이상이면 실패한다.
        if (tokenMapIndex < 0 || tokenMapIndex >= 36)
        {
            // Cells outside 0 to 35, such as 36 or -1, are refused, and subState is left as it
            // was, so no activation is scheduled.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 타겟을 얻는다.
        identifierTarget = unitManager.MapIndex.Find(tokenMapIndex);
        if (identifierTarget == null)
        {
            // An empty cell aborts because there is no unit whose death could trigger the token.
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 생성.
        identifierToken = unitManager.CreateUnit(theType, theAccount, unitManager.GetNextInactiveMapIndexer(), theId);
        // The token is parked in the next inactive map slot because tokenMapIndex is still held by
        // the target. It is moved to that cell on activation.
        if (identifierToken == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // 일단 전체 off.
        UnityEngine.BoxCollider bc = identifierToken.GetComponentInChildren<UnityEngine.BoxCollider>();

        if (bc == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        
        // With its collider off and its object hidden, the parked token stays out of play until
        // the target dies.
        bc.enabled = false;
        UtilManager.Instance.SetActiveObject(identifierToken.transform, false);

        // 상태 체크로 전환.
        subState = SubState.ProcessCheckState;
    }

    // 상태 처리 체크.
    private void OnProcessCheckState()
    {
        // 타겟 확인.
        if (identifierTarget == null)
            return;

        // 타겟이 죽어야지 처리.
        if (identifierTarget.TheState != Identifier.State.Die)
            return;

        // 활성화.
        subState = SubState.ActionActiveToken;
    }

    // 토큰 활성화 동작.
    private void OnActionActiveToken()
    {
        // null 체크.
        if (unitManager == null || identifierToken == null || playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            // Every failure in this step resets to None, so the same pending data is not retried
            // on each update.
            subState = SubState.None;
            return;
        }

        // If the map index change to the recorded cell is refused, the token stays parked and
        // hidden.
        if (!unitManager.MapIndex.Change(identifierToken.MapIndex, tokenMapIndex))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            subState = SubState.None;
            return;
        }

        // 출발지 갱신.
        identifierToken.UpdateDepartureMapIndex();

        // 토큰 출발.
        identifierToken.transform.position = MapManager.GetPosition(identifierToken.MapIndex);
        // The position comes from the token's MapIndex after the change, meaning the recorded
        // cell. It is set before the object is shown so the token appears in the right place.
        UtilManager.Instance.SetActiveObject(identifierToken.transform, true);

        // 재생 로그.
        playLogger.LogTokenSummon(identifierToken);

        // 생성 이펙트.
        Birth birth = identifierToken.GetComponent<Birth>();
        if (birth == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            subState = SubState.None;
            return;
        }
        birth.Fire();

        // 리셋.
        identifierToken = null;
        // Clearing these lets a later CreateToken start fresh. tokenMapIndex keeps the last cell
        // until it is overwritten.
        identifierTarget = null;
        subState = SubState.None;
    }
}
