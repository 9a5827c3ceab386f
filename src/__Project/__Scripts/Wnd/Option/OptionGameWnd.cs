using UnityEngine;

/// <summary>
/// 게임 관련 옵션 윈도우.
/// @date 2014/03/17 OptionGameWnd
/// @did 옵션 값들은 Xml 로 저장된다. 사운드 볼륨(0.0f~1.0f), 푸쉬 알림(true,false)
/// </summary>
public class OptionGameWnd : Wnd
{
    /// <summary>
    /// 상태 타입.
    /// @date 2014/06/09
    /// </summary>
    private enum State
    {
        /// <summary>
        /// A press on a gauge moves to ProcessCheckMoveAndUp, and release returns here. OnShow
        /// always restarts here.
        /// </summary>
        ProcessCheckPress,
        ProcessCheckMoveAndUp
    };

    /// <summary> 게임 오프젝트의 이름. </summary>
    private const string GameObjectNameBackGroundGauge = "BackGroundSound";

    /// <summary> 게임 오프젝트의 이름. </summary>
    private const string GameObjectNameEffectGauge = "EffectSound";

    /// <summary> 스프라이트의 이름. </summary>
    private const string SpriteNameGauge = "SpriteGauge";

    /// <summary> 버튼 이름. </summary>
    private const string ButtonNamePushLeft = "ButtonPushLeft";

    /// <summary> 버튼 이름. </summary>
    private const string ButtonNamePushRight = "ButtonPushRight";

    /// <summary> 레이블 이름. </summary>
    private const string LabelNamePushOnOff = "LabelPushOnOff";

    /// <summary> 보정 값. </summary>
    private const int CorrectionValue = 0;

    /// <summary> 가장 왼쪽 최대 비율. </summary>
    private int maxWidth;

    /// <summary> UI 카메라. </summary>
    private Camera uiCamera;  

    /// <summary> 레이 캐스트용 클래스. </summary>
    private Selector selector;

    /// <summary> 게임 옵션 매니저. </summary>
    private GameOptionManager gameOptionManager;

    /// <summary> 배경 사운드 게이지. </summary>
    private UIScrollBar scrollbarBackGroundSound;

    /// <summary> 효과 사운드 게이지. </summary>
    private UIScrollBar scrollbarEffectSound;

    /// <summary> 마지막 선택된 스크롤바. </summary>
    private UIScrollBar scrollbarLastSelect;
    
    /// <summary> 마지막 위치. </summary>
    private Vector3 oldPosition = Vector3.zero;
    
    /// <summary> 푸쉬 온 오프. </summary>
    private bool pushOnoff = true;
    
    /// <summary> 상태. </summary>
    private State state;
    
    /// <summary>
    /// 타입 설정.
    /// @date 2014/03/17 SetType
    /// </summary>
    public override void SetType()
    {
        // 윈도우 설정.
        wndType = WndType.OptionGame;
    }

    /// <summary>
    /// 초기화.
    /// @date 2014/03/17 OnInit
    /// </summary>
    protected override void OnInit()
    {
        // 게임 오프젝트 얻기.
        scrollbarBackGroundSound = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollBar>(GameObjectNameBackGroundGauge, transform);
        // Both bars are fetched before one shared check. If any lookup below fails, OnInit stops,
        // so maxWidth stays 0, saved options are not loaded and labels are not set.
        scrollbarEffectSound = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollBar>(GameObjectNameEffectGauge, transform);
        if(scrollbarBackGroundSound == null || scrollbarEffectSound == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // 셀렉터 얻기.
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // UI 카메라 얻기.
        uiCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("UICamera");
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 스크롤바의 스프라이트 가져오기.
        UISprite scrollBarSprite = scrollbarBackGroundSound.GetComponent<UISprite>();
        // The background bar's sprite width becomes maxWidth for both gauges, so the two bars are
        // assumed to be equally wide.
        if(scrollBarSprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // 게임 옵션 메니저.
        gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
        if(gameOptionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // 스크롤바의 스프라이트 길이.
        maxWidth = scrollBarSprite.width;        

        // 푸쉬 알림 초기값은 항상 true 임.
        pushOnoff = true;

        // Xml 로드.
        LoadGameOptionXml();

        // UILabel 셋팅.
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
        uiLabelSetter.AddLabelPathAndTextType("LabelBackGroundSound", TextType.OptionGameWnd_InitUILabelSetter01);
        // These labels are queued, but the push label is written directly from pushOnoff before
        // SetUILabelText runs.
        uiLabelSetter.AddLabelPathAndTextType("LabelEffectSound", TextType.OptionGameWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("LabelAlarm", TextType.OptionGameWnd_InitUILabelSetter03);

        // O, X 표시.
        SetLabel(LabelNamePushOnOff, pushOnoff);

        // 텍스트 설정.
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Xml 로드.
    /// @date 2014/04/07 LoadGameOptionXml
    /// </summary>
    private void LoadGameOptionXml()
    {
        // 예외 처리.
        if (gameOptionManager == null || scrollbarBackGroundSound == null || scrollbarEffectSound == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
           
        // O, X 표시.
        pushOnoff = gameOptionManager.PushNoticeValue;
        // The stored push flag replaces the default true. The topic is subscribed only when the
        // flag is on; nothing is unsubscribed when it is off.
        SetLabel(LabelNamePushOnOff, pushOnoff);

        // 푸쉬 알림 값이 활성화 상태라면... 토픽 구독.
        if(pushOnoff == true)
        {
            // 토픽 event 를 구독합니다.
            MonoSingleton<FireBaseManager>.Instance.PushMessageSubscribe();
        }

        // Values go onto the bars first because SetGauge reads them to size each gauge.
        scrollbarBackGroundSound.value = gameOptionManager.BackGroundSoundValue;
        scrollbarEffectSound.value = gameOptionManager.EffectSoundValue;

        // 게이지 재설정.
        SetGauge(scrollbarBackGroundSound);
        // SetGauge leaves scrollbarLastSelect on the effect bar, so it is cleared next. Until a
        // gauge is touched, UpdateGauge and SetVolume then do nothing. The loaded values are not
        // sent to SoundManager here.
        SetGauge(scrollbarEffectSound);

        // 선택 객체 null.
        scrollbarLastSelect = null;
    }

    /// <summary>
    /// 게이지 재설정.
    /// @date 2014/03/17 SetGauge
    /// </summary>
    private void SetGauge(UIScrollBar scrollbar)
    {
        // 예외 처리.
        if(scrollbar == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        // 마지막 선택된 스크롤바.
        scrollbarLastSelect = scrollbar;
        
        // 갱신.
        UpdateGauge();
    }

    /// <summary>
    /// 게이지 갱신.
    /// @date 2014/03/17 UpdateGauge
    /// </summary>
    private void UpdateGauge()
    {
        // 마지막 선택된 스크롤바.
        if (scrollbarLastSelect == null)
        {
            return;
        }

        // The filled sprite must be a child named SpriteGauge. If it or its UISprite is missing,
        // the update is skipped without a log.
        Transform transformGauge = scrollbarLastSelect.transform.FindChild(SpriteNameGauge);
        if(transformGauge == null)
        {
            return;
        }
        
        // 게이지.
        UISprite gauge = transformGauge.GetComponent<UISprite>();
        // Width is truncated toward zero: maxWidth 200 and value 0.456 give (int)91.2 = 91.
        if (gauge == null)
        {
            return;
        }

        // 게이지 크기 갱신.
        gauge.width = (int)(maxWidth * scrollbarLastSelect.value);
    }

    /// <summary>
    /// 클릭 이벤트.
    /// @date 2014/03/17 OnClick
    /// </summary>
    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // 사운드 추가.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // 버튼 이벤트.
        if( buttonName.Equals(ButtonNamePushLeft) || buttonName.Equals(ButtonNamePushRight))
        {
            // O, X를 갱신함.
            gameOptionManager.PushNoticeValue = pushOnoff = !pushOnoff;
            // Both push buttons toggle the same flag. The option manager and the field change
            // together, and the subscription follows the new value.
            SetLabel(LabelNamePushOnOff, pushOnoff);

            // 토픽을 구독함.
            if (pushOnoff == true)
                MonoSingleton<FireBaseManager>.Instance.PushMessageSubscribe();
            else
                MonoSingleton<FireBaseManager>.Instance.PushMessageUnsubscribe();
        }
    }

    /// <summary>
    /// 특정 레이블 출력.
    /// @date 2013/10/17 리팩토링
    /// </summary>
    private void SetLabel(string name, bool onOff)
    {
        // 레이블.
        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(name, transform);
        // The text key is OptionGameWnd_InitUILabelSetter04 plus Convert.ToInt32(onOff). False
        // uses 04 itself and true uses the next enum entry, so those two entries must stay
        // adjacent and in that order.
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        // 레이블 텍스트 설정.
        label.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)((int)TextType.OptionGameWnd_InitUILabelSetter04 + System.Convert.ToInt32(onOff)));
    }

    /// <summary>
    /// 윈도우 프로세스 호출 시.
    /// @date 2014/06/09
    /// </summary>
    protected override void OnShow()
    {
        // 상태.
        state = State.ProcessCheckPress;
    }

    /// <summary>
    /// 윈도우 갱신 프로세스.
    /// @date 2014/01/09
    /// @date 2014/06/09 state 기반으로 리팩토링
    /// </summary>
    protected override void OnUpdate()
    {
        // Runs every frame, and only one of the two steps runs per frame.
        if(state == State.ProcessCheckPress)
        {
            // Effect Sound 처리.
            OnProcessCheckPressSound();
        }
        else if(state == State.ProcessCheckMoveAndUp)
        {
            // 체크 이동 및 업.
            OnProcessCheckMoveAndUpSound();
        }
    }

    /// <summary>
    /// 프로세스 스크롤바.
    /// @date 2017/10/22
    /// </summary>
    private void OnProcessCheckPressSound()
    {
        // 터치를 하지 않았다면...
        if (!MonoSingleton<InputManager>.Instance.DownByArray(0))
        {
            // Only touch index 0 is watched.
            return;
        }

        // 레이어 마스크.
        GameObject hitGameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, 1057);
        if (hitGameObject == null)
        {
            return;
        }
        
        // gauge 중 무엇을 선택했는가?
        if (hitGameObject.name.Equals(GameObjectNameBackGroundGauge))
        {
            // Hit objects are matched by name, so the scrollbar objects must keep the names in
            // GameObjectNameBackGroundGauge and GameObjectNameEffectGauge.
            scrollbarLastSelect = scrollbarBackGroundSound;
        }
        else if (hitGameObject.name.Equals(GameObjectNameEffectGauge))
        {
            scrollbarLastSelect = scrollbarEffectSound;
        }
        else
        {
            // 게이지 크기 갱신.
            SetGauge(scrollbarBackGroundSound);
            // A press on anything other than a gauge resizes both gauges and applies both volumes
            // from the current bar values, then stays in ProcessCheckPress. scrollbarLastSelect is
            // left on the effect bar.
            SetVolume();

            // 게이지 크기 갱신.
            SetGauge(scrollbarEffectSound);          
            SetVolume();

            return;
        }

        // 게이지 크기 갱신.
        UpdateGauge();
        
        // 볼륨 설정.
        SetVolume();

        // 최초 누른 위치 기록.
        oldPosition = MonoSingleton<InputManager>.Instance.Position(0);

        // Only a press on a gauge starts tracking, from the position recorded above.
        state = State.ProcessCheckMoveAndUp;
    }
    
    /// <summary>
    /// 이동 및 업 처리.
    /// @date 2014/06/09
    /// </summary>
    private void OnProcessCheckMoveAndUpSound()
    {
        // 이동.
        ProcessMove();

        // 업.
        ProcessUp();
    }
    
    /// <summary>
    /// 프로세스 무브.
    /// @date 2014/03/17 ProcessMove
    /// </summary>
    private void ProcessMove()
    {
        // 예외 처리.
        if (scrollbarBackGroundSound == null || scrollbarEffectSound == null)
        {
            return;
        }
        
        // 터치의 이동이 없었다면...
        if (oldPosition == MonoSingleton<InputManager>.Instance.Position(0))
        {
            // Gauge and volume update only on frames where the touch moved. This method reads the
            // bar value and never changes it.
            return;
        }

        // 입력 값 갱신.
        oldPosition = MonoSingleton<InputManager>.Instance.Position(0);

        // 게이지 크기 갱신.
        UpdateGauge();
        
        // 볼륨 설정.
        SetVolume();
    }

    /// <summary>
    /// 볼륨 설정.
    /// @date 2014/03/19 SetVolume
    /// </summary>
    private void SetVolume()
    {
        // 마지막 선택된 스크롤바.
        if (scrollbarLastSelect == null)
        {
            return;
        }
        
        // 배경음악인가 효과음인가?
        if (scrollbarLastSelect.name == GameObjectNameBackGroundGauge)
        {
            // Any bar not named like the background bar is treated as the effect bar.
            MonoSingleton<SoundManager>.Instance.SetVolume(true, scrollbarLastSelect.value);
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.SetVolume(false, scrollbarLastSelect.value);
        }
    }

    /// <summary>
    /// 프로세스 업.
    /// @date 2014/03/17 ProcessUp
    /// </summary>
    private void ProcessUp()
    {
        // 손을 뗏다면...
		if (MonoSingleton<InputManager>.Instance.IsExist(0) == false || MonoSingleton<InputManager>.Instance.Up(0))
		{			
			// ProcessMove has already run this frame, so the last position is applied before
			// tracking stops. Losing touch 0 counts as a release.
			state = State.ProcessCheckPress;
		}
    }

    /// <summary>
    /// 게임 종료 할 때 호출 된다.
    /// @date 2014/03/17 OnApplicationQuit
    /// </summary>
    private void OnApplicationQuit()
    {
        // 옵션 저장.
        SaveXml();
    }

    /// <summary>
    /// Xml 저장.
    /// @date 2014/03/17 OnApplicationQuit
    /// </summary>
    public void SaveXml()
    {
        // 예외 처리.
        if (gameOptionManager == null || scrollbarBackGroundSound == null || scrollbarEffectSound == null)
        {
            // If init failed, nothing is saved.
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 옵션 저장.
        gameOptionManager.SaveXml(scrollbarBackGroundSound.value, scrollbarEffectSound.value, pushOnoff);
    }
}
