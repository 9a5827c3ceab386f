/*
 * Shows an enlarged copy of a card picked in the card list, animating it out from the picked
 * card's screen spot and back again. OnInit caches the panel, three tweens, the UI camera and the
 * screen-to-virtual ratios, then subscribes OnClickShow to the card list's click event.
 * OnClickShow replaces any earlier enlarged card with a new prefab copy that carries the picked
 * card's type and quantity, strips its interactive components and plays the tweens forward.
 * Closing plays them in reverse with "Hide" as the finish callback, and UpdateCardItem hides the
 * window once the shown quantity drops below one.
 */
using UnityEngine;

public class MyCardShowBigWnd : Wnd
{
    public delegate void DelegateHandler(GameObject theGameObject);
    /// <summary>
    /// Raised by OnClick for any button other than close, with the enlarged card's GameObject.
    /// </summary>
    public event MyCardShowBigWnd.DelegateHandler OnClickEvent;

    /// <summary>
    /// The order matches the indices given to AddChild: 0 for the card, 1 for the entity level
    /// item.
    /// </summary>
    private enum Prefab
    {
        CardItem,
        EntityLevelItem,
    };

    private const string ButtonNameClose = "ButtonClose";
    /// <summary>
    /// Name looked up under the scale tween's transform to reach the enlarged card that OnClickShow
    /// adds.
    /// </summary>
    private const string GameObjectNameCardItem = "CardItem(Clone)";
    private const string GameObjectNameRange = "Range";
    private const int HideQuantity = 1;
    private UIPanel panel;
    /// <summary>
    /// Screen position of this window, taken once in OnInit; Compute2DPosition measures the picked
    /// card's offset from it.
    /// </summary>
    private Vector2 startScreenPosition = Vector2.zero;
    private TweenScale tweenScale;
    private TweenPosition tweenPosition;
    private TweenAlpha tweenAlpha;
    private Camera uiCamera;
    /// <summary>
    /// UIRoot manual width over the real screen width, which turns pixel offsets into the root's
    /// virtual units. With a manual width of 1280 and a screen width of 640, the ratio is 2, so a
    /// 10 px offset becomes 20 units.
    /// </summary>
    private float screenRatioX;
    private float screenRatioY;
    private GameSkillRange gameSkillRange;

    public UIPanel TheCardPanel
    {
        get
        {
            return this.panel;
        }
    }

    public MyCardShowBigWnd()
    {
    }

    public override void SetType()
    {
        this.wndType = WndType.MyCardShowBig;
    }

    protected override void OnInit()
    {
        // Each failed lookup logs its own code and returns, leaving the later fields unset; the
        // other methods check these fields before using them.
        this.panel = this.transform.GetComponentInChildren<UIPanel>();
        if (this.panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        this.tweenScale = this.transform.GetComponentInChildren<TweenScale>();
        if (this.tweenScale == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        this.tweenPosition = this.transform.GetComponentInChildren<TweenPosition>();
        if (this.tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        this.tweenAlpha = this.transform.GetComponentInChildren<TweenAlpha>();
        if (this.tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        GameObject gameObject = GameObject.Find("UI Root");
        if (gameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        UIRoot component = gameObject.GetComponent<UIRoot>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        // Computed once here, from the screen size at init.
        this.screenRatioX = (float)component.manualWidth / (float)Screen.width;
        this.screenRatioY = (float)component.manualHeight / (float)Screen.height;
        gameObject = GameObject.Find("UI Root/Camera");
        if (gameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        this.uiCamera = gameObject.GetComponent<Camera>();
        if (this.uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        this.startScreenPosition = this.uiCamera.WorldToScreenPoint(this.transform.position);
        CardListWnd cardListWnd = this.parentWnd.FindChild(WndType.CardList) as CardListWnd;
        if (cardListWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
        // This subscription is how the window opens: clicking a card in the list calls
        // OnClickShow. It needs parentWnd to hold a CardList child.
        cardListWnd.OnClickEvent += new CardListWnd.DelegateHandler(this.OnClickShow);
        // The range display is found by name under the scale tween. If it is missing, the error is
        // logged, and SetCardItem will then refuse to fill the card.
        this.gameSkillRange = MonoSingleton<UtilManager>.Instance.GetChild<GameSkillRange>(MyCardShowBigWnd.GameObjectNameRange, this.tweenScale.transform);
        if (this.gameSkillRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
        }
        else
        {
            this.gameSkillRange.Init();
        }
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        // The window is hidden only when the reverse position tween ends, not here.
        if (buttonName.Equals(MyCardShowBigWnd.ButtonNameClose))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard, 0);
            this.TweenPlayReverse();
        }
        else if (this.OnClickEvent != null)
        {
            // The card is looked up by name on each click and not cached, because OnClickShow
            // replaces it every time.
            this.OnClickEvent(MonoSingleton<UtilManager>.Instance.GetChild<CardItem>(MyCardShowBigWnd.GameObjectNameCardItem, this.tweenScale.transform).gameObject);
        }
    }

    protected override void OnShow()
    {
        base.HideChild(WndType.MyCardSell);
    }

    private void OnClickShow(GameObject theGameObject)
    {
        // Code 1 is reused by several methods, so the code alone does not tell which check failed.
        if (theGameObject == null || this.panel == null || this.tweenScale == null || this.tweenPosition == null || this.tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        CardItem component = theGameObject.GetComponent<CardItem>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // The panel is activated before the tweens start so the animation is visible from its
        // first frame.
        this.panel.gameObject.SetActive(true);
        this.TweenPlayForward(theGameObject);
        // Removes every earlier enlarged copy (any child with a CardItem) so only the new card is
        // shown.
        foreach (Transform transform in this.tweenScale.transform)
        {
            CardItem component2 = transform.GetComponent<CardItem>();
            if ( component2 == null )
            {
                continue;
            }
            GameObject.Destroy(transform.gameObject);
        }
        // Index 0 is the card prefab, instantiated under the scale tween so it scales and moves
        // with it.
        GameObject gameObject = this.AddChild(0, this.tweenScale.gameObject);
        this.SetCardItem(gameObject, component.TheType, component.GetQuantity());
        // Removes the collider, button, drag-scroll and drag-drop parts, so the enlarged copy
        // can't be clicked or dragged like a list card.
        this.DestroyComponents(gameObject);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
        base.Show();
    }

    private void TweenPlayForward(GameObject theGameObject)
    {
        if (theGameObject == null || this.tweenScale == null || this.tweenPosition == null || this.tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Each factor is reset to 0 so every show starts from the beginning, even if an earlier
        // animation ended partway.
        this.tweenScale.tweenFactor = 0f;
        this.tweenScale.PlayForward();
        this.tweenPosition.tweenFactor = 0f;
        // The start point is the picked card's offset from this window, so the card grows out of
        // the one that was clicked. A card at screen (100,200) with the start at (400,300) and
        // both ratios 2 gives (-600,-200,0).
        this.tweenPosition.from = this.Compute2DPosition(theGameObject.transform.position);
        this.tweenPosition.PlayForward();
        this.tweenAlpha.tweenFactor = 0f;
        this.tweenAlpha.PlayForward();
        this.tweenPosition.eventReceiver = this.gameObject;
        // Clears the "Hide" callback that an earlier close set, so the forward play does not hide
        // the window.
        this.tweenPosition.callWhenFinished = string.Empty;
    }

    public void TweenPlayReverse()
    {
        if (this.tweenScale == null || this.tweenPosition == null || this.tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // When the reverse position tween ends, the method named "Hide" is called on this
        // GameObject. The factors are not reset, so the reverse starts from wherever the forward
        // play reached.
        this.tweenPosition.eventReceiver = this.gameObject;
        this.tweenPosition.callWhenFinished = "Hide";
        this.tweenScale.PlayReverse();
        this.tweenPosition.PlayReverse();
        this.tweenAlpha.PlayReverse();
    }

    /// <summary>
    /// Instantiates prefab number index under the given parent with NGUITools, or returns null if
    /// GetPrefab gives none.
    /// </summary>
    private GameObject AddChild(int index, GameObject thegameObject)
    {
        GameObject prefab = this.GetPrefab(index);
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }
        return NGUITools.AddChild(thegameObject, prefab);
    }

    /// <summary>
    /// Fills a new card: Init before Load, then shows the entity level with an added level item
    /// (index 1) under the card. It then sets fonts, starts the skill animation and turns on the
    /// range display for this type.
    /// </summary>
    private void SetCardItem(GameObject theGameObject, Identifier.Type theType, int quantity)
    {
        if (theGameObject == null || this.gameSkillRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        CardItem component = theGameObject.GetComponent<CardItem>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        component.Init();
        component.Load(theType, quantity);
        component.SetActiveEntityLevel(true);
        GameObject gameObject = this.AddChild(1, component.gameObject);
        MyCardEntityLevelItem component2 = gameObject.GetComponent<MyCardEntityLevelItem>();
        if (component2 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        component2.Init(theType);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
        component.SetSkillCartoon(component.TheType);
        this.gameSkillRange.ActiveRange(component.TheType);
    }

    private void DestroyComponents(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }
        // Stops at the first missing component and logs its position, 1 to 4, so the components
        // after it are left in place.
        BoxCollider component = theGameObject.GetComponent<BoxCollider>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        GameObject.Destroy(component);
        UIButton component2 = theGameObject.GetComponent<UIButton>();
        if (component2 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        GameObject.Destroy(component2);
        UIDragScrollView component3 = theGameObject.GetComponent<UIDragScrollView>();
        if (component3 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        GameObject.Destroy(component3);
        CardItemDragDropItem component4 = theGameObject.GetComponent<CardItemDragDropItem>();
        if (component4 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        GameObject.Destroy(component4);
    }

    private Vector3 Compute2DPosition(Vector3 targetPosition)
    {
        if (this.uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return new Vector3(0f, 0f, 0f);
        }
        // The assignment to Vector2 drops the screen depth, leaving a flat offset.
        Vector2 vector = this.uiCamera.WorldToScreenPoint(targetPosition);
        return new Vector3((vector.x - this.startScreenPosition.x) * this.screenRatioX, (vector.y - this.startScreenPosition.y) * this.screenRatioY, 0f);
    }

    /// <summary>
    /// With delete true, the quantity drops by one before the check; with false, it is only
    /// checked. A quantity of 1 with delete becomes 0 and hides the window; 3 without delete stays
    /// shown.
    /// </summary>
    public void UpdateCardItem(bool delete)
    {
        if (this.tweenScale == null)
        {
            return;
        }
        CardItem child = MonoSingleton<UtilManager>.Instance.GetChild<CardItem>(MyCardShowBigWnd.GameObjectNameCardItem, this.tweenScale.transform);
        if (child == null)
        {
            return;
        }
        int num = child.GetQuantity();
        if (delete)
        {
            child.SetQuantity(--num);
        }
        if (num < 1)
        {
            // Hides the window at once, without the reverse tween that closing plays.
            base.Hide();
        }
    }
}
