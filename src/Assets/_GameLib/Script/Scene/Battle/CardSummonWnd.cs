/*
 * Shows an enlarged, display-only copy of a hand card when that card is clicked in the hand-card
 * window, and lifts the clicked card while lowering the one lifted before it. OnInit looks up the
 * unit and turn managers, the hand-card and draw-card windows and the summon button parts, then
 * subscribes OnClickShow to the hand window's click event. Showing fades the close button in; the
 * close button plays that fade in reverse, and when it reaches factor 0 the lifted card is lowered
 * and the window hidden. The summon button passes the shown unit id to OnClickEvent subscribers.
 * Each update greys the summon button out or restores it according to the draw-card window's wait
 * state.
 */
using UnityEngine;
using System;

public class CardSummonWnd : Wnd
{
    #region Definitions

    const string ButtonNameClose = "ButtonClose";
    const string ButtonNameSummon = "ButtonSummon";
    const string GameObjectNameRange = "Range";
    const string PanelName = "Panel";
    const string PanelNameClose = "PanelClose";

    /// <summary>
    /// Used both as the length of every position and scale tween started here and as the time of
    /// the curve's last key, so the curve covers the whole tween.
    /// </summary>
    const float Duration = 0.3f;
    /// <summary>
    /// Local y that a selected hand card is moved to; 0 moves it back.
    /// </summary>
    const float Height = 50f;

    #endregion

    #region Variable

    /// <summary>
    /// Assigned to every position and scale tween this window starts.
    /// </summary>
    AnimationCurve animationCurve;

    /// <summary>
    /// Id of the card currently shown; it is sent with OnClickEvent and compared in IsSameCard.
    /// </summary>
    int unitID;

    public delegate void DelegateHandler(int unitId);
    public event DelegateHandler OnClickEvent;

    TweenAlpha tweenAlpha;
    UIPanel panel;
    /// <summary>
    /// Hand card object currently lifted, or null when none is.
    /// </summary>
    GameObject preSelectedCard;

    UnitManager unitManager;
    TurnManager turnManager;
    BoxCollider boxButtonSummon;
    DrawCardWnd drawCardWnd;
    Vector3 cardScale = new Vector3(1f, 1f, 1f);

    UISprite buttonSummonSprite;
    UILabel buttonSummonLabel;
    GameSkillRange gameSkillRange;

    #endregion

    #region Virtual

    public override void SetType()
    {
        wndType = WndType.CardSummon;
    }

    /// <summary>
    /// Each lookup returns at the first missing dependency, so every field set after that point
    /// stays null and the hand-card click subscription may never be made; later methods check these
    /// fields before use.
    /// </summary>
    protected override void OnInit()
    {
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>();
        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelName, transform);
        if (null == panel)
        {
            return;
        }

        tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(PanelNameClose + "/" + ButtonNameClose, transform);
        if (null == tweenAlpha)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The tween sends TweenAlphaEnd to this object whenever it finishes, in either direction.
        tweenAlpha.eventReceiver = this.gameObject;
        tweenAlpha.callWhenFinished = "TweenAlphaEnd";

        HandCardWnd handCardWnd = parentWnd.FindChild(WndType.HandCard) as HandCardWnd;
        if (null == handCardWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Zero tangents at both keys give an ease-in/ease-out from 0 to 1 over Duration.
        animationCurve = new AnimationCurve(
            new Keyframe(0f, 0f, 0f, 0f),
            new Keyframe(Duration, 1f, 0f, 0f)
            );

        handCardWnd.OnClickEvent += OnClickShow;

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        drawCardWnd = handCardWnd.FindChild(WndType.DrawCard) as DrawCardWnd;
        if (null == drawCardWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        UIButton buttonSummon = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameSummon, panel.transform);
        if (null == buttonSummon)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        boxButtonSummon = buttonSummon.GetComponent<BoxCollider>();
        if (null == boxButtonSummon)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        buttonSummonSprite = buttonSummon.GetComponent<UISprite>();
        if (null == buttonSummonSprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
        buttonSummonLabel = buttonSummon.GetComponentInChildren<UILabel>();
        if (null == buttonSummonLabel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        gameSkillRange = MonoSingleton<UtilManager>.Instance.GetChild<GameSkillRange>(GameObjectNameRange, panel.transform);
        if (null == gameSkillRange)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        InitUILabelSetter();
        gameSkillRange.Init();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/Range/Skill/LabelRangeBack", TextType.BookWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("Panel/Range/SkillExplosion/LabelSkillExplosionBack", TextType.BookWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonSummon/LabelCompete", TextType.CardSummonWnd_InitUILabelSetter01);
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// A factor of 0 means the reversed fade from the close button has finished; a finished forward
    /// fade ends at 1, so showing never hides the window here.
    /// </summary>
    void TweenAlphaEnd()
    {
        if (null == tweenAlpha)
            return;
        if (0f != tweenAlpha.tweenFactor)
            return;

        RepositionHide();
    }

    public void RepositionHide()
    {
        RepositPreSelectedCard();
        Hide();
    }
    
    /// <summary>
    /// Close only starts the fade-out; lowering the card and hiding happen later in TweenAlphaEnd.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameClose))
        {
            if (null == tweenAlpha)
                return;

            tweenAlpha.PlayReverse();
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);
        }
        else if (buttonName.Equals(ButtonNameSummon))
        {
            // Passes the id of the card currently shown to subscribers.
            OnClickEvent(unitID);
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Moves the lifted card back to y 0 and forgets it, so a later click on the same id shows it
    /// again.
    /// </summary>
    void RepositPreSelectedCard()
    {
        if (null == preSelectedCard)
            return;

        AddTweenPosition(preSelectedCard, 0f);
        preSelectedCard = null;
    }

    /// <summary>
    /// Reuses the object's TweenPosition or adds one, keeps x and z and tweens y to height. For
    /// example, a card at (120, 0, 0) with Height tweens to (120, 50, 0) over 0.3 s.
    /// </summary>
    void AddTweenPosition(GameObject theGameObject, float height)
    {
        if (null == theGameObject)
            return;

        TweenPosition tweenPosition = theGameObject.GetComponent<TweenPosition>();
        if (null == tweenPosition)
        {
            tweenPosition = theGameObject.AddComponent<TweenPosition>();
        }
        if (null == tweenPosition)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Vector3 position = tweenPosition.transform.localPosition;
        position.y = height;

        tweenPosition = TweenPosition.Begin(tweenPosition.gameObject, Duration, position);
        tweenPosition.animationCurve = animationCurve;
    }

    /// <summary>
    /// The new card is lifted before RepositPreSelectedCard runs, and preSelectedCard is reassigned
    /// only after it, so that call lowers the old card; assigning first would lower the card just
    /// lifted.
    /// </summary>
    void OnClickShow(GameObject theGameObject)
    {
        if (null == theGameObject || null == tweenAlpha || null == buttonSummonSprite || null == turnManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        HandCardInfo cardInfo = theGameObject.GetComponent<HandCardInfo>();
        if (null == cardInfo)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // A second click on the card already lifted does nothing.
        if (IsSameCard(cardInfo.Id))
            return;

        unitID = cardInfo.Id;

        GameObject cardSummon = AddChild();
        if (null == cardSummon)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SetCardItem(cardSummon, unitID);
        DestroyComponents(cardSummon);
        AddTweenScale(cardSummon, Vector3.zero, cardScale);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(cardSummon.transform);
        // The fade restarts from transparent only when the window is hidden; clicking another card
        // while shown swaps the card without fading again.
        if (!IsShow())
        {
            tweenAlpha.tweenFactor = 0f;
            tweenAlpha.PlayForward();
        }
        Show();
        AddTweenPosition(theGameObject, Height);
        RepositPreSelectedCard();
        preSelectedCard = theGameObject;

        // The summon button is shown only while the player's own team is active.
        if (Identifier.Team.My == turnManager.ActiveTeam)
            buttonSummonSprite.gameObject.SetActive(true);
        else
            buttonSummonSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// True only when a card is lifted and its id equals the id last shown.
    /// </summary>
    bool IsSameCard(int id)
    {
        if (null == preSelectedCard)
            return false;

        if (unitID != id)
            return false;

        return true;
    }

    /// <summary>
    /// Removes any earlier card copy under the panel before adding a new one from prefab 0. Unity's
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    GameObject AddChild()
    {
        foreach (Transform child in panel.transform)
        {
            CardItem cardItem = child.GetComponent<CardItem>();
            if (null != cardItem)
            {
                Destroy(child.gameObject);
            }
        }

        GameObject insert = GetPrefab(0);
        if (null == insert)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return NGUITools.AddChild(panel.gameObject, insert);
    }

    /// <summary>
    /// Loads the card at level 1 and turns on the range display for its type.
    /// </summary>
    void SetCardItem(GameObject theGameObject, int id)
    {
        if (null == theGameObject || null == unitManager || null == gameSkillRange)
            return;

        CardItem item = theGameObject.GetComponent<CardItem>();
        if (null == item)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Identifier identifier = unitManager.Id.Find(id);
        if (null == identifier)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        item.Init();
        item.Load(identifier.TheType, 1);
        item.SetActiveEntityLevel(true);
        item.SetSkillCartoon(identifier.TheType);
        gameSkillRange.ActiveRange(identifier.TheType);

        Ability ability = unitManager.FindAbility(id);
        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Example: Mana 5 and CurrentMana 5 leaves the card as loaded; CurrentMana 3 calls
        // ChangeMana.
        if (ability.Mana == ability.CurrentMana)
            return;

        item.ChangeMana(ability);
    }

    /// <summary>
    /// Strips the collider, button, drag and scroll components and the duplication sprite so the
    /// copy cannot be clicked or dragged. It stops at the first missing piece, leaving the ones
    /// after it in place.
    /// </summary>
    void DestroyComponents(GameObject theGameObject)
    {
        if (null == theGameObject)
            return;

        BoxCollider collider = theGameObject.GetComponent<BoxCollider>();
        if (null == collider)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Destroy(collider);

        UIButton button = theGameObject.GetComponent<UIButton>();
        if (null == button)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        Destroy(button);

        UIDragScrollView dragScrollView = theGameObject.GetComponent<UIDragScrollView>();
        if (null == dragScrollView)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        Destroy(dragScrollView);

        CardItemDragDropItem item = theGameObject.GetComponent<CardItemDragDropItem>();
        if (null == item)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        Destroy(item);

        Transform tranSpriteDuplication = theGameObject.transform.FindChild("SpriteDuplication");
        if (null == tranSpriteDuplication)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        Destroy(tranSpriteDuplication.gameObject);
    }

    /// <summary>
    /// Sets the start scale at once and tweens to the target; OnClickShow passes zero and
    /// cardScale, so the copy grows in from nothing.
    /// </summary>
    void AddTweenScale(GameObject theGameObject, Vector3 localScale, Vector3 targetScale)
    {
        if (null == theGameObject)
            return;

        TweenScale tweenScale = theGameObject.GetComponent<TweenScale>();
        if (null == tweenScale)
        {
            tweenScale = theGameObject.AddComponent<TweenScale>();
        }
        if (null == tweenScale)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        tweenScale.transform.localScale = localScale;
        tweenScale = TweenScale.Begin(tweenScale.gameObject, Duration, targetScale);
        tweenScale.animationCurve = animationCurve;
    }

    /// <summary>
    /// Lowers the lifted card once the given unit is no longer in the Hand state; nothing changes
    /// while it stays in hand or for null.
    /// </summary>
    public void CheckPreSelectedCard(Identifier identifier)
    {
        if (null == identifier)
            return;

        if (Identifier.State.Hand == identifier.TheState)
            return;
        
        RepositPreSelectedCard();
    }

    /// <summary>
    /// Returns None when no card is lifted or the lifted object has no CardItem.
    /// </summary>
    public Identifier.Type GetSelectedCardType()
    {
        if (null == preSelectedCard)
            return Identifier.Type.None;

        CardItem item = preSelectedCard.GetComponent<CardItem>();
        if (null == item)
            return Identifier.Type.None;

        return item.TheType;
    }

    protected override void OnUpdate()
    {
        if (null == drawCardWnd || null == buttonSummonSprite || null == buttonSummonLabel || null == boxButtonSummon)
            return;

        SetButton(drawCardWnd.IsWait());
    }

    /// <summary>
    /// The collider's enabled flag records the current state, so colours and the collider change
    /// only when the state flips, not on every frame.
    /// </summary>
    void SetButton(bool active)
    {
        if (active && !boxButtonSummon.enabled)
        {
			buttonSummonLabel.color = Color.white;
            buttonSummonSprite.color = Color.white;
            
            boxButtonSummon.enabled = true;
        }
        else if (!active && boxButtonSummon.enabled)
		{
			buttonSummonLabel.color = Color.gray;
            buttonSummonSprite.color = Color.gray;
            
            boxButtonSummon.enabled = false;
		}
    }

    #endregion
}
