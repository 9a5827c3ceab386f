/*
 * Builds overlay pieces under a given parent from prefabs: a clipped panel mask, a text notice,
 * and a button that copies the position, collider size and press scaling of an existing
 * ButtonClicker and forwards its clicks to a window. Every object is created through CreateByType.
 * That method clones through Clone (NGUI AddChild plus font and atlas setup) and then sets local
 * position and rotation. Each public method returns without an error when a component it needs is
 * missing; only a failed clone is logged.
 */
using UnityEngine;

public class QuestMaskAndButtonSetter
{
    public QuestMaskAndButtonSetter()
    {
        // 생성
    }

    /// <summary>
    /// 마스크를 생성한다.
    /// </summary>
    /// <param name="thePosition">위치</param>
    public void CreateMask(GameObject parent, GameObject prefab, Vector2 thePosition, Vector4 theSize)
    {
        // Masks are always created with zero rotation, replacing the prefab's own rotation.
        GameObject cloneObject = CreateByType(parent, prefab, thePosition, Vector3.zero);
        if (cloneObject == null)
        {
            return;
        }

        UIPanel uiPanel = cloneObject.GetComponent<UIPanel>();
        if (uiPanel == null)
        {
            return;
        }

        // In NGUI's clip region, x and y are the centre offset and z and w are the width and
        // height.
        uiPanel.baseClipRegion = theSize;

        UISprite uiSprite = uiPanel.GetComponentInChildren<UISprite>();
        if (uiSprite == null)
        {
            return;
        }

        // Keeps the first child sprite's colour and sets alpha to 0.7, so content behind the mask
        // stays visible.
        uiSprite.color = new Color(uiSprite.color.r, uiSprite.color.g, uiSprite.color.b, 0.7f);
    }

    /// <summary>
    /// 타입별로 생성한다.
    /// </summary>
    /// <param name="thePosition">위치</param>
    public GameObject CreateByType(GameObject parent, GameObject prefab, Vector2 thePosition, Vector3 theEulerAngles)
    {
        GameObject cloneObject = Clone(parent, prefab);
        if (cloneObject == null)
        {
            return null;
        }

        // The Vector2 position sets local z to 0.
        cloneObject.transform.localPosition = thePosition;
        cloneObject.transform.localEulerAngles = theEulerAngles;

        return cloneObject;
    }

    /// <summary>
    /// 복제한다.
    /// </summary>
    /// <returns>복제한 오브젝트</returns>
    private GameObject Clone(GameObject parent, GameObject prefab)
    {
        // AddChild parents the clone under parent, and UtilManager then applies fonts and atlases
        // to the new hierarchy.
        GameObject cloneObject = NGUITools.AddChild(parent, prefab);
        if (cloneObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(cloneObject.transform);

        return cloneObject;
    }

    /// <summary>
    /// Notice 생성
    /// </summary>
    /// <param name="thePosition">생성 위치</param>
    /// <param name="textType">텍스트 타입</param>
    public void CreateNotice(GameObject parent, GameObject prefab, Vector3 thePosition, TextType textType)
    {
        // The Vector3 position converts implicitly to CreateByType's Vector2 parameter, so its z
        // value is dropped.
        GameObject cloneObject = CreateByType(parent, prefab, thePosition, Vector3.zero);
        if (cloneObject == null)
        {
            return;
        }

        // Removes the TweenScale on the clone's root so the notice does not play that scale tween;
        // Object.Destroy takes effect at the end of the frame.
        Object.Destroy(cloneObject.GetComponent<TweenScale>());
        UILabel uiLabel = cloneObject.GetComponentInChildren<UILabel>();
        if (uiLabel == null)
        {
            return;
        }

        uiLabel.text = MonoSingleton<TextManager>.Instance.GetValue(textType);
    }

    /// <summary>
    /// 버튼을 생성한다.
    /// </summary>
    /// <param name="buttonClicker">버튼 클리커</param>
    /// <param name="parentWnd">부모 윈도우</param>
    public void CreateButton(ButtonClicker buttonClicker, Wnd parentWnd, GameObject parent, GameObject prefab)
    {
        // The button is created at local zero and then moved to the clicker's world position
        // below, so the parent's placement does not matter.
        GameObject cloneObject = CreateByType(parent, prefab, Vector3.zero, Vector3.zero);
        if (cloneObject == null)
        {
            return;
        }

        UIButton uiButton = cloneObject.GetComponent<UIButton>();
        if (uiButton == null)
        {
            return;
        }

        // Transform을 같게 해준다.
        uiButton.transform.position = buttonClicker.transform.position;

        // 버튼에 이벤트를 추가한다.
        SetEvent(parentWnd, uiButton, buttonClicker);

        // BoxCollider의 크기를 같게 해준다.
        SetBoxCollider(uiButton, buttonClicker);

        // 버튼 스케일을 같게 해준다.
        SetButtonScale(uiButton, buttonClicker);
    }

    /// <summary>
    /// 이벤트를 셋한다.
    /// </summary>
    /// <param name="parentWnd">부모 윈도우</param>
    /// <param name="button">버튼</param>
    /// <param name="buttonClicker">버튼 클리거</param>
    private void SetEvent(Wnd parentWnd, UIButton button, ButtonClicker buttonClicker)
    {
        // The parameter carries the clicker, so the window's OnClickButton, resolved by name,
        // receives the ButtonClicker this overlay stands for.
        EventDelegate.Parameter parameter = new EventDelegate.Parameter();
        parameter.obj = buttonClicker;
        parameter.expectedType = typeof(ButtonClicker);

        EventDelegate delegateCB = new EventDelegate(parentWnd, "OnClickButton");
        delegateCB.parameters[0] = parameter;

        // Appends to onClick and keeps any handlers the prefab already has.
        EventDelegate.Add(button.onClick, delegateCB);
    }

    /// <summary>
    /// BoxCollider를 셋한다.
    /// </summary>
    /// <param name="button">버튼</param>
    /// <param name="buttonClicker">버튼 클리거</param>
    private void SetBoxCollider(UIButton button, ButtonClicker buttonClicker)
    {
        BoxCollider buttonCollider = button.GetComponent<BoxCollider>();
        if (buttonCollider == null)
        {
            return;
        }

        BoxCollider buttonClickerCollider = buttonClicker.GetComponent<BoxCollider>();
        if (buttonClickerCollider == null)
        {
            return;
        }

        // Only the size is copied; the collider centre keeps the prefab's value.
        buttonCollider.size = buttonClickerCollider.size;
    }

    /// <summary>
    /// 버튼 스케일을 셋한다.
    /// </summary>
    /// <param name="button">버튼</param>
    /// <param name="buttonClicker">버튼 클리거</param>
    private void SetButtonScale(UIButton button, ButtonClicker buttonClicker)
    {
        UIButtonScale buttonScale = button.GetComponent<UIButtonScale>();
        if (buttonScale == null)
        {
            return;
        }

        UIButtonScale buttonClickerScale = buttonClicker.GetComponent<UIButtonScale>();
        if (buttonClickerScale == null)
        {
            return;
        }

        // tweenTarget points at the clicker's transform, so hovering over or pressing the new
        // button scales the original clicker. The duration and scale values are copied so the
        // effect matches.
        buttonScale.tweenTarget = buttonClickerScale.transform;
        buttonScale.duration = buttonClickerScale.duration;
        buttonScale.hover = buttonClickerScale.hover;
        buttonScale.pressed = buttonClickerScale.pressed;
    }
}
