using UnityEngine;

/// <summary>
/// 유닛정보 윈도우
/// </summary>
public class UnitInfoWnd : Wnd
{
    /// <summary>
    /// 버튼 명: 체험하기
    /// </summary>
    private const string ButtonNameTry = "ButtonTry";

    /// <summary>
    /// 버튼: 체험하기
    /// </summary>
    private UIButton button;

    /// <summary>
    /// 유닛타입
    /// </summary>
    private Identifier.Type type;

    /// <summary>
    /// 액션 보내는 매니저
    /// </summary>
    private SendActionManager sendActionManager;

    /// <summary>
    /// AI유닛 매니저
    /// </summary>
    private AIEntityManager aiEntityManager;

    /// <summary>
    /// 유저 매니저
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// 카드 정보 매니저
    /// </summary>
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// 타입 설정
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.BookUnitInfo;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void OnInit()
    {
        // 액션 보내는 매니저 컴포넌트 찾기
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // AI유닛 매니저 컴포넌트 찾기
        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 유저 매니저 컴포넌트 찾기
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 카드 정보 매니저 컴포넌트 찾기
        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // 버튼 컴포넌트 찾기
        button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameTry, transform);
    }
    
    /// <summary>
    /// 유닛정보 설정
    /// </summary>
    /// <param name="theType">유닛 타입</param>
    public void SetUnitInfo(Identifier.Type theType)
    {
        // None is ignored, and type keeps the unit from the previous call.
        if (theType == Identifier.Type.None)
        {
            return;
        }

        // 초기화
        type = theType;

        // 버튼 활성/비활성
        SetActiveButton();
    }

    /// <summary>
    /// 버튼 활성/비활성
    /// </summary>
    void SetActiveButton()
    {
        // With no ButtonTry child, the button's visibility is never updated.
        if (cardInfoManager == null || button == null)
        {
            return;
        }
        // Token units hide the Try button. Every other unit shows it.
        Identifier identifier = cardInfoManager.GetIdentifier(type);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // 토큰 유닛이면 비활성화
        if (identifier.IsToken())
        {
            button.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 클릭
    /// </summary>
    /// <param name="buttonName">버튼 명</param>
    /// <param name="theGameObject">게임오브젝트</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for any button once both managers exist.
        if (aiEntityManager == null || userManager == null)
        {
            return;
        }

        // 소리 플레이
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if (buttonName.Equals(ButtonNameTry))
        {
            // AI레벨 = 1
            aiEntityManager.Level = 1;

            // The AI level is set to 1 before the join request is sent.
            Send();
        }
    }

    /// <summary>
    /// 보내기
    /// </summary>
    void Send()
    {
        // Without a unit set through SetUnitInfo, nothing is sent.
        if (sendActionManager == null || type == Identifier.Type.None)
        {
            return;
        }

        // The four arguments are queued in this fixed order: game type, unit type, 0, 0. Do then
        // sends them with ClientJoin.
        sendActionManager.AddArgument(StageManager.GameType.TypeTry);
        sendActionManager.AddArgument(type);
        sendActionManager.AddArgument(0);
        sendActionManager.AddArgument(0);
        sendActionManager.Do(ClientPacketID.ClientJoin);
    }
}
