using System.Collections;
using UnityEngine;

/// <summary>
/// 계정 관련 옵션 윈도우.
/// @date 2014/03/19 OptionAccountWnd
/// </summary>
public class OptionAccountWnd : Wnd
{
    /// <summary> 버튼 이름. </summary>
    private const string ButtonNameLogOut = "ButtonLogOut";

    /// <summary> 버튼 이름. </summary>
    private const string ButtonNameRestore = "ButtonRestore";

    /// <summary> 버튼 이름. </summary>
    private const string ButtonNameUnregister = "ButtonUnregister";

	/// <summary> 버튼 이름. </summary>
    private const string ButtonNameCoupon = "ButtonCoupon";    

    /// <summary>
    /// 메시지에 대한 액션 타입.
    /// @date 2014/03/19 MessageActionType
    /// </summary>
    public enum MessageActionType { Success = 0 }
    
    /// <summary> 안드로이드 매니저. </summary>
    private AndroidManager androidManager;

    /// <summary> 바쁨. </summary>
    private BusyWnd busyWnd;

    /// <summary> 구글 로그인 매니저. </summary>
    private GoogleLoginManager googleLoginManager;

    /// <summary> 게임 옵션 윈도우. </summary>
    private OptionGameWnd optionGameWnd;
    
    /// <summary> 쿠폰 윈도우. </summary>
    private CouponWnd couponWnd;    

    /// <summary>
    /// 타입 설정.
    /// @date 2014/03/19 SetType
    /// </summary>
    public override void SetType()
    {
        // 윈도우 설정.
        wndType = WndType.OptionAccount;
    }

    /// <summary>
    /// 초기화.
    /// @date 2014/03/19 OnInit
    /// </summary>
    protected override void OnInit()
    {
        // 구글 플레이 서비스 매니저.
        androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
        // Lookups run in order and each failure returns at once, leaving every later field null.
        // OnClick then refuses all buttons, because it requires googleLoginManager,
        // androidManager, busyWnd and couponWnd.
        if (androidManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // 구글 로그인 매니저.
        googleLoginManager = MonoSingleton<UtilManager>.Instance.FindComponent<GoogleLoginManager>("GoogleLoginManager");
        if(googleLoginManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
        if (busyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The game option window is found as a sibling under parentWnd. It is held only so its
        // options can be saved on quit.
        optionGameWnd = parentWnd.FindChild(WndType.OptionGame) as OptionGameWnd;
        if (optionGameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        
        // 로비 윈도우.
        LobbyWnd lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
        if(lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        // 쿠폰 윈도우.
        couponWnd = lobbyWnd.FindChild(WndType.Coupon) as CouponWnd;
        // The coupon window is a child of the lobby window, not of this one.
        if(couponWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        
        // Labels are set only when every lookup above succeeded.
        InitUILabelSetter();
    }

    /// <summary>
    /// UILabel 셋팅.
    /// @date 2014/02/28 InitUILabelSetter
    /// </summary>
    protected override void InitUILabelSetter()
    {
        // 초기화.
        uiLabelSetter.Init(transform);

        // 객체들 추가.
        uiLabelSetter.AddLabelPathAndTextType("ButtonLogOut/Label", TextType.OptionAccountWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("ButtonRestore/Label", TextType.OptionAccountWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("ButtonUnregister/Label", TextType.OptionAccountWnd_InitUILabelSetter03);
        // The coupon button reuses the coupon window's own text entry.
        uiLabelSetter.AddLabelPathAndTextType("ButtonCoupon/Label", TextType.CouponWnd_InitUILabelSetter01);

        // 텍스트 설정.
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// 클릭 이벤트 처리.
    /// @date 2014/03/19 OnClick
    /// </summary>
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // 예외 처리.
        if (googleLoginManager == null || androidManager == null || busyWnd == null || couponWnd == null)
        {
            // When this check fails nothing runs, not even the click sound.
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 사운드 추가.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
        
        // 로그 아웃.
        if (buttonName.Equals(ButtonNameLogOut))
        {
            // 로그아웃 성공한 경우.
            if (googleLoginManager.Logout())
            {
                // 구글 로그아웃 성공 메세지.
                Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.OptionAccountWnd_OnClick01), MessageWnd.Type.Ok, this, MessageActionType.Success);
            }
        }
        // 복원.
        else if(buttonName.Equals(ButtonNameRestore))
        {
            Restore();
        }
        // 계정 탈퇴.
        else if(buttonName.Equals(ButtonNameUnregister))
        {
            
            Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopSender_CheckProduct02), MessageWnd.Type.Ok);
        }
        // 쿠폰.
        else if(buttonName.Equals(ButtonNameCoupon))
        {
            // 쿠폰 윈도우 표시.
            couponWnd.Show();
        }
    }

    /// <summary>
    /// 복원.
    /// @date 2014/04/03
    /// </summary>
    private void Restore()
    {
        // 바쁨 윈도우 표시.
        busyWnd.Show();

        // 구글 초기화.
        androidManager.Init();
        
        // 복원.
        androidManager.PluginInit();
        // The coroutine runs on androidManager, so it depends on that component staying active,
        // not this window. It waits before querying so the plugin is not answered too soon after
        // PluginInit.
        androidManager.StartCoroutine(DelayedPluginQuery());
    }

    /// <summary>
    /// 메시지에 대한 액션 처리.
    /// @date 2014/03/19 MessageAction
    /// </summary>
    public override void MessageAction(object actionType)
    {
        // Unboxing accepts a boxed MessageActionType or int. Any other boxed type throws
        // InvalidCastException, and null throws NullReferenceException. Success is sent only after
        // a successful logout, and it quits the application.
        MessageActionType messageActionType = (MessageActionType)actionType;
        
        // 성공 인 경우...
        if(messageActionType == MessageActionType.Success)
        {
            // 게임 종료.
            // *** 필수 요소임 ***
            Application.Quit();
        }
    }

    // Android Native plugin 에서 요청을 하면 CNAction 에서 Response를 하는데
    // 요청후 너무 빨리 Response를 하면 plugin java 단에서 처리에 실패하는 경우가 발생하여.
    // 2초간 대기 후 Query 한다.
    
    /// <summary>
    /// 지연된 쿼리를 하기 위한...
    /// @date 2014/03/19 DelayedPluginQuery
    /// </summary>
    public IEnumerator DelayedPluginQuery()
    {
        // 안드로이드 매니저.
        if (androidManager == null)
        {
            // androidManager is checked only before the wait, not again after it.
            MonoSingleton<CLog>.Instance.ErrorLog();
            yield break;
        }

        // 대기.
        yield return new WaitForSeconds(2.0f);

        // 쿼리!
        androidManager.Query();
    }
    
    /// <summary>
    /// 게임 종료했을 때 호출 된다.
    /// @date 2014/03/19 OnApplicationQuit
    /// </summary>
    private void OnApplicationQuit()
    {
        // 게임 옵션 윈도우.
        if(optionGameWnd != null)
        {
            // Saves through the sibling window. This is skipped if that window was never found.
            optionGameWnd.SaveXml();
        }
    }    
}
