using System;
using UnityEngine;

/// <summary>
/// @file GameTrainingTutorialWnd.cs
/// @brief 연습게임 튜토리얼 윈도우 클래스 파일.
/// @remarks 연습게임 튜토리얼 윈도우 클래스.<br>
/// @n 연습게임 튜토리얼 윈도우 클래스에서 제공하는 함수는 다음과 같다.<br>
/// @n @ref OnInit "초기화", @ref OnShow "보이기", @ref InitUILabelSetter "UI문자열세터", @ref OnClick "클릭" 재정
/// 
/// @date 2014-05-27
/// @version 0.1judo
/// @ingroup Wnd
/// </summary>
/// <summary>
/// @class GameTrainingTutorialWnd
/// @brief 연습게임 튜토리얼 윈도우 클래스에 필요한 데이터를 가진 클래스.
/// </summary>
public class GameTrainingTutorialWnd : Wnd 
{
    /// <summary>
    /// @brief 준비 완료 버튼 이름.
    /// </summary>
    private const string ButtonNameOK = "ButtonOK";  

    /// <summary>
    /// @brief 임무창으로 이동 버튼 이름.
    /// </summary>
    private const string ButtonNameMission = "ButtonMission";  

    /// <summary>
    /// @brief 화면을 덮는 패널 이름.
    /// </summary>
    private const string GameObjectNamePanel = "Panel";

    /// <summary>
    /// @brief 임무창 오브젝트 이름.
    /// </summary>
    private const string GameObjectNameNotice = "Notice";

    /// <summary>
    /// @brief 챕터 이름 오브젝트 이름.
    /// </summary>
    private const string GameObjectNameChapter = "LabelChapter";

    /// <summary>
    /// @brief 임무 이름 오브젝트 이름.
    /// </summary>
    private const string GameObjectNameGoal = "LabelGoal";

    /// <summary>
    /// @brief 대화창 오브젝트 이름.
    /// </summary>
    private const string GameObjectNameSpeech = "SpriteSpeech";

    /// <summary>
    /// @brief 화면의 특정 부분만 가려줄 마스크를 담은 오브젝트 이름.
    /// </summary>
    private const string GameObjectNameMask = "PanelMask";

    /// <summary>
    /// @brief 임무를 출력하는 텍스트 이름.
    /// </summary>
    private const string GameObjectNameMission = "PanelButton/TransformMission";

    /// <summary>
    /// @brief 프리팹 타입.<br>
    /// 하나의 데이터로 타입의 사용 용도.
    /// </summary>
    public enum PrefabType
    {
        /// <summary>
        /// GetPrefab is indexed by the enum value, so the member order must match the prefab order.
        /// Inserting or moving a member changes which prefab each type creates.
        /// </summary>
        GoalMessageBox,
        Notice,
        SpeechBox,
        Indicator,
        AttackRangeIcon,
        Arrow02,
        LabelItem,
        CardItem,
        Mask,
        Icon,
        Range,
        SkillItem,
        Block,
    }

    /// <summary>
    /// @brief 화면을 덮는 패널.
    /// </summary>
    private UIPanel panel;

    /// <summary>
    /// @brief 화면의 특정 부분을 가려주는 패널.
    /// </summary>
    private UIPanel panelMask;

    /// <summary>
    /// @brief 수치 조절기.
    /// </summary>
    private TweenScale tweenScale;

    /// <summary>
    /// @brief 임무 출력 라벨.
    /// </summary>
    private UILabel labelMission;

    /// <summary>
    /// @brief 대화창 라벨.
    /// </summary>
    private UILabel labelSpeech; 

    /// <summary>
    /// @brief 임무창 오브젝트.
    /// </summary>
    private GameObject gameObjectNotice;

    /// <summary>
    /// @brief 카드정보 매니저.
    /// </summary>
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// @brief 임무창으로 이동 버튼.
    /// </summary>
    private UIButton buttonMission;

    /// <summary>
    /// @brief 변환 임무.
    /// </summary>
    private Transform transformMission;  

    /// <summary>
    /// @brief 타입 설정.<br>
    /// 반드시 설정해줘야하는 함수.
    /// </summary>
    public override void SetType()
    {
        // GameWnd finds this window with FindChild(WndType.GameTraining), so this value is what
        // links the two.
        wndType = WndType.GameTraining;
    }

    /// <summary>
    /// @brief 초기화.<br>
    /// @remarks 연습게임 튜토리얼에 필요한 요소들을 초기화 해준다.
    /// </summary>
    protected override void OnInit()
    {
        // Each step returns early on failure, which leaves the later fields null and skips
        // InitUILabelSetter. OnShow and the public methods check these fields and do nothing while
        // they are null.
        Transform transformNotice = transform.FindChild(GameObjectNameNotice);
        if (null == transformNotice)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        gameObjectNotice = transformNotice.gameObject;

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (null == cardInfoManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // GameObjectNameMission is a path, so FindChild resolves the nested child under
        // PanelButton.
        transformMission = transform.FindChild(GameObjectNameMission);
        if (null == transformMission)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        labelMission = transformMission.GetComponentInChildren<UILabel>();
        if (null == labelMission)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The mission button is looked up beside the mission text, under the same parent, not
        // under the window root.
        buttonMission = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameMission, transformMission.parent);

        tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(GameObjectNameSpeech, transform);

        // The speech label sits beneath the scaling speech object, so it grows and shrinks with
        // the tween.
        labelSpeech = tweenScale.GetComponentInChildren<UILabel>();
        if (null == labelSpeech)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
        panelMask = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNameMask, transform);

        InitUILabelSetter();
    }

    /// <summary>
    /// @brief UI 문자열 세터 초기화.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        // The path is relative to this window's transform and has to match the child hierarchy.
        uiLabelSetter.AddLabelPathAndTextType("PanelButton/ButtonMission/Label", TextType.GameTrainingWnd_InitUILabelSetter02);
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// @brief 클릭.
    /// </summary>
    /// <param name="buttonName">버튼 이름</param>
    /// <param name="theGameObject">버튼 오브젝트</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for every button, including names that are not handled below.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        // 준비 완료 버튼.
        if (buttonName.Equals(ButtonNameOK))
        {
            // The OK button's parent is the whole box it belongs to, so destroying it removes the
            // box and the button together.
            Transform transformCenter = theGameObject.transform.parent;
            if (null == transformCenter)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            Destroy(transformCenter.gameObject);
        }
        // 임무 버튼.
        else if (buttonName.Equals(ButtonNameMission))
        {
            if (null == transformMission)
            {
                return;
            }

            // activeInHierarchy is read here, so a mission text hidden through an inactive parent
            // is switched on rather than off.
            transformMission.gameObject.SetActive(!transformMission.gameObject.activeInHierarchy);
        }
    }

    /// <summary>
    /// @brief 윈도우 화면을 보여준다.
    /// </summary>
    protected override void OnShow()
    {
        if (null == gameObjectNotice || null == tweenScale || null == transformMission || null == buttonMission)
        {
            return;
        }

        // Each show starts from an empty tutorial: UI left in the panel, the mask panel and the
        // notice from an earlier run is destroyed. Children added under the speech object by
        // CreateAttachSpeech are not cleared here.
        DestroyPanelChildren();
        DestroyPanelMaskChildren();
        NGUITools.DestroyChildren(gameObjectNotice.transform);

        tweenScale.gameObject.SetActive(false);
        transformMission.gameObject.SetActive(true);
        buttonMission.gameObject.SetActive(true);

        HideChild(WndType.GameTrainingTutorialSpeech);
    }

    /// <summary>
    /// @brief 임무를 출력하는 텍스트 설정.
    /// </summary>
    public void SetLabelMission(string theText)
    {
        if (null == labelMission)
        {
            return;
        }

        labelMission.text = theText;
    }

    /// <summary>
    /// @brief 패널 안 오브젝트들을 제거한다.
    /// </summary>
    public void DestroyPanelChildren()
    {
        if (null == panel)
        {
            return;
        }

        NGUITools.DestroyChildren(panel.transform);
    }

    /// <summary>
    /// @brief 패널 마스크 안 오브젝트들을 제거한다.
    /// </summary>
    public void DestroyPanelMaskChildren()
    {
        if (null == panelMask)
        {
            return;
        }

        NGUITools.DestroyChildren(panelMask.transform);
    }

    /// <summary>
    /// @brief 패널에 업적에 필요한 UI를 생성.
    /// @remarks UI 종류는 프리팹 타입을 참조하세요.
    /// </summary>
    /// <param name="prefabType">프리팹 타입</param>
    /// <returns>오브젝트</returns>
    public GameObject CreateByType(PrefabType prefabType)
    {
        if (null == panel)
        {
            return null;
        }

        // Objects created here are the ones IsExistUI counts and DestroyPanelChildren removes.
        GameObject obj = Clone(panel.gameObject, prefabType);
        if (null == obj)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return obj;
    }

    /// <summary>
    /// @brief 프리팹으로부터 복사.
    /// </summary>
    /// <param name="parent">부모 객체</param>
    /// <param name="type">것</param>
    /// <returns>오브젝트</returns>
    private GameObject Clone(GameObject parent, PrefabType type)
    {
        if (null == parent)
        {
            return null;
        }

        GameObject prefab = GetPrefab((int)type);
        if (null == prefab)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        GameObject obj = NGUITools.AddChild(parent, prefab);
        if (null == obj)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        // Fonts and atlas are applied to the new object only after it has been added under parent.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(obj.transform);

        return obj;
    }

    /// <summary>
    /// @brief 문이 존재하는지 확인한다.
    /// </summary>
    /// <returns>존재=true | 없다=false</returns>
    public bool IsExistUI()
    {
        if (null == panel)
        {
            return false;
        }

        // Only the main panel counts. Masks and attached speech objects never make this true.
        if (panel.transform.childCount == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// @brief 대화창을 보여준다.
    /// </summary>
    /// <param name="textType">텍스트 타입</param>
    public void ShowSpeech(TextType textType)
    {
        if (null == tweenScale || null == labelSpeech)
        {
            return;
        }

        tweenScale.gameObject.SetActive(true);
        // Rewinding before PlayForward makes every call replay the scale-in from the start, even
        // while a previous one is still running.
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

        labelSpeech.text = MonoSingleton<TextManager>.Instance.GetValue(textType);      
    }

    /// <summary>
    /// @brief 마스크를 생성한다.
    /// </summary>
    /// <param name="thePosition">위치</param>
    /// <param name="theSize">사이즈</param>
    /// <returns>마스크</returns>
    public GameObject CreateMask(Vector2 thePosition, Vector4 theSize)
    {
        if (null == panelMask)
        {
            return null;
        }

        GameObject parent = Clone(panelMask.gameObject, PrefabType.Mask);
        if (null == parent)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        // thePosition is local to the mask panel. theSize becomes NGUI's clip region, with x and y
        // as the centre offset and z and w as the width and height.
        parent.transform.localPosition = thePosition;

        UIPanel panel = parent.GetComponent<UIPanel>();
        if (null == panel)
        {
            // Without a UIPanel on the clone, null is returned, but the clone stays under the mask
            // panel until DestroyPanelMaskChildren runs.
            return null;
        }

        panel.baseClipRegion = theSize;

        return parent;
    }

    /// <summary>
    /// @brief 대화창을 생성.
    /// </summary>
    /// <param name="prefabType">프리팹 타입</param>
    /// <returns>대화창</returns>
    public GameObject CreateAttachSpeech(PrefabType prefabType)
    {
        if (null == tweenScale)
        {
            return null;
        }

        // Attached objects are parented to the speech object, so they scale and hide together with
        // it.
        GameObject obj = Clone(tweenScale.gameObject, prefabType);
        if (null == obj)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return obj;
    }
}
