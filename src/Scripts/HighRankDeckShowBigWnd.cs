/*
 * Shows an enlarged, display-only copy of a card clicked in the parent deck window, and animates
 * it out from the clicked card's screen spot and back again. OnInit caches the panel, the three
 * tweens, the UI camera and the ratio between the UI root's manual size and the real screen. It
 * then subscribes OnClickShow to the parent HighRankDeckWnd's click event. On a click, OnClickShow
 * destroys the previous card copy, builds a new one from the clicked card's type and quantity,
 * strips its input components and plays the tweens forward. The close button plays them in
 * reverse, and the position tween calls Hide when it finishes.
 */
using UnityEngine;

using Protocol;

public class HighRankDeckShowBigWnd  : Wnd 
{
    public delegate void DelegateHandler(GameObject theGameObject);        

    protected const string ButtonNameClose = "ButtonClose";

    const string GameObjectNameRange       = "Range";
    protected const string GameObjectNameCardItem    = "CardItem(Clone)";

    protected const int HideQuantity = 1;

    enum Prefab 
    { 
        CardItem,
    }

    public event DelegateHandler OnClickEvent;

    protected UIPanel        panel;
    protected TweenScale     tweenScale;
    protected TweenPosition  tweenPosition;
    protected TweenAlpha     tweenAlpha;
    
    protected Camera      uiCamera;

    /// <summary>
    /// UI-root units per screen pixel, computed once in OnInit and used by Compute2DPosition; for
    /// example, a manual width of 1280 on a 1920 px wide screen gives about 0.667.
    /// </summary>
    protected float screenRatioX;
    protected float screenRatioY;
    /// <summary>
    /// The window's own screen point, captured at the end of OnInit; tween start offsets are
    /// measured from it.
    /// </summary>
    protected Vector2 startScreenPosition = Vector2.zero;

    /// <summary>
    /// Found under the scale tween's object in OnInit; ActiveRange is called on it for each card
    /// type shown.
    /// </summary>
    GameSkillRange gameSkillRange = null;

    public override void SetType()
    {
        wndType = WndType.HighRankDeckShowBig;
    }

    protected override void OnInit()
    {        
        // Each lookup below returns early on failure, leaving the later fields null; the show and
        // tween methods check these fields and log instead of using them.
        panel = transform.GetComponentInChildren<UIPanel>();

        if(panel == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        tweenScale = transform.GetComponentInChildren<TweenScale>();
        if(tweenScale == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        tweenPosition = transform.GetComponentInChildren<TweenPosition>();
        if (tweenPosition == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        tweenAlpha = transform.GetComponentInChildren<TweenAlpha>();
        if (tweenAlpha == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        GameObject gameObject = GameObject.Find("UI Root");

        if (gameObject == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        UIRoot uiRoot = gameObject.GetComponent<UIRoot>();

        if(uiRoot == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        // These ratios turn pixel distances from WorldToScreenPoint into the UI root's virtual
        // units, which the position tween works in.
        screenRatioX  = (float)uiRoot.manualWidth / (float)Screen.width;
        screenRatioY = (float)uiRoot.manualHeight / (float)Screen.height;

        gameObject = GameObject.Find("UI Root/Camera");

        if (gameObject == null)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }
        uiCamera = gameObject.GetComponent<Camera>();

        if(uiCamera == null)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }
        
        // Looked up under the scale tween's transform, the same parent that OnClickShow fills with
        // the card copy.
        gameSkillRange = UtilManager.Instance.GetChild<GameSkillRange>(GameObjectNameRange, tweenScale.transform);

        if (gameSkillRange == null)
        {
            CLog.Instance.ErrorLog(9);
            return;
        }
        gameSkillRange.Init();

        // Needs uiCamera, so it must stay after the camera lookup; this is the origin
        // Compute2DPosition subtracts.
        startScreenPosition = uiCamera.WorldToScreenPoint(transform.position);

        SetOnclickEvent();
    }

    protected virtual void SetOnclickEvent()
    {
        // parentWnd must carry a HighRankDeckWnd; each call adds one more OnClickShow handler to
        // its event.
        HighRankDeckWnd wnd = parentWnd.GetComponent<HighRankDeckWnd>();
        if(wnd == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        wnd.OnClickEvent += OnClickShow;
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        if (buttonName.Equals(ButtonNameClose))
        {
            SoundManager.Instance.Play(Sound.Type.MyCardOutCard);
            // The window is not hidden here; TweenPlayReverse sets Hide as the position tween's
            // finish callback, so it hides once the shrink animation ends.
            TweenPlayReverse();
        }
    }

    protected void OnClickShow(GameObject theGameObject)
    {   
        if(theGameObject == null || panel == null || tweenScale == null || tweenPosition == null || tweenAlpha == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        CardItem cardItem = theGameObject.GetComponent<CardItem>();

        if (cardItem == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The panel is activated before the tweens start so the copy is visible while it grows.
        panel.gameObject.SetActive(true);
        TweenPlayForward(theGameObject);

        // Only children holding a CardItem are removed, so the Range object and other children
        // stay; Unity defers Destroy to the end of the frame, so removing them while iterating the
        // transform is allowed.
        foreach (Transform childTransform in tweenScale.transform)
        {
            CardItem item = childTransform.GetComponent<CardItem>();

            if (item == null)
            {
                continue;
            }
            Destroy(childTransform.gameObject);
        }        
        
        // The copy is created under the scale tween's object so it scales, moves and fades with
        // the tweens.
        GameObject gameObject = AddChild((int)Prefab.CardItem, tweenScale.gameObject);
        SetCardItem(gameObject, cardItem.TheType, cardItem.GetQuantity());
        DestroyComponents(gameObject);
        UtilManager.Instance.SetFontAndAtlas(gameObject.transform);
        Show();
    }

    protected void TweenPlayForward(GameObject theGameObject)
    {   
        if(theGameObject == null || tweenScale == null || tweenPosition == null || tweenAlpha == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        // Each factor is reset to 0 so the forward play always starts from the beginning, even if
        // an earlier show or close was cut off midway.
        tweenScale.tweenFactor    = 0.0f;
        tweenScale.PlayForward();
        tweenPosition.tweenFactor = 0.0f;
        // The start point is the clicked card's position as an offset from this window, so the
        // copy appears to grow out of the clicked card; the end point is left as set on the
        // component.
        tweenPosition.from        = Compute2DPosition(theGameObject.transform.position);
        tweenPosition.PlayForward();
        tweenAlpha.tweenFactor    = 0.0f;
        tweenAlpha.PlayForward();
        tweenPosition.eventReceiver = gameObject;
        // Clearing the callback undoes the "Hide" that TweenPlayReverse sets; without this,
        // finishing the forward play would hide the window at once.
        tweenPosition.callWhenFinished = "";                
    }    

    public void TweenPlayReverse()
    {
        if (tweenScale == null || tweenPosition == null || tweenAlpha == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        tweenPosition.eventReceiver = gameObject;
        // NGUI calls the method with this name on eventReceiver when the position tween finishes.
        tweenPosition.callWhenFinished = "Hide";
        // Factors are not reset here, so closing during the opening animation plays back from the
        // current point.
        tweenScale.PlayReverse();
        tweenPosition.PlayReverse();
        tweenAlpha.PlayReverse();
    }     

    /// <summary>
    /// Returns null and logs when there is no prefab at the index; NGUITools.AddChild parents the
    /// instance under thegameObject.
    /// </summary>
    protected GameObject AddChild(int index, GameObject thegameObject)
    {
        GameObject prefab = GetPrefab(index);

        if (prefab == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }
        return NGUITools.AddChild(thegameObject, prefab);
    }

    protected void SetCardItem(GameObject theGameObject, Identifier.Type theType, int quantity)
    {
        if(theGameObject == null || gameSkillRange == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        CardItem cardItem = theGameObject.GetComponent<CardItem>();

        if (cardItem == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        // Init must run before Load; the skill cartoon and range use the type Load stored on the
        // card, not the theType argument.
        cardItem.Init();
        cardItem.Load(theType, quantity);
        cardItem.SetSkillCartoon(cardItem.TheType);
        gameSkillRange.ActiveRange(cardItem.TheType);
    }

    /// <summary>
    /// Removes the collider, button, drag-scroll and drag-drop components so the enlarged copy
    /// cannot be clicked or dragged. It stops at the first missing component, logging 1 to 4, and
    /// any later components stay on the object.
    /// </summary>
    protected void DestroyComponents(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        BoxCollider boxCollider = theGameObject.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        Destroy(boxCollider);

        UIButton uiButton = theGameObject.GetComponent<UIButton>();
        if (uiButton == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        Destroy(uiButton);

        UIDragScrollView uiDragScrollView = theGameObject.GetComponent<UIDragScrollView>();
        if (uiDragScrollView == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        Destroy(uiDragScrollView);

        CardItemDragDropItem cardItemDragDropItem = theGameObject.GetComponent<CardItemDragDropItem>();
        if (cardItemDragDropItem == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
        Destroy(cardItemDragDropItem);                
    }

    /// <summary>
    /// Example: with a ratio of 0.667, a target at screen x 960 and a start point at x 660 give
    /// (960 - 660) * 0.667 = 200 UI units; z is always 0.
    /// </summary>
    protected Vector3 Compute2DPosition(Vector3 targetPosition)
    {
        if (uiCamera == null)
        {
            CLog.Instance.ErrorLog();
            // Without a camera the tween starts at the window's own position.
            return new Vector3(0, 0, 0);
        }
        
        Vector2 screenPosition = uiCamera.WorldToScreenPoint(targetPosition);

        return new Vector3((screenPosition.x - startScreenPosition.x) * screenRatioX,
                           (screenPosition.y - startScreenPosition.y) * screenRatioY,
                           0.0f);
    }    
}
