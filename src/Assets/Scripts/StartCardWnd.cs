/*
 * Runs the opening-hand screen at the start of a match. It lays out the dealt cards, lets the
 * player swap individual cards, counts down the remaining seconds, and hands control to the
 * in-game windows. AddInfo stores the dealt cards and the time before OnShow calls LoadCards,
 * which slides the cards in one after another. Each finished slide calls CreateCardEffect, and the
 * last one reveals the Ok button. Clicking a card sends a swap request through cardRedraw, and
 * Redraw later replaces that card with flip tweens. Ok sends the completion packet, and StartPlay
 * finally shows the game windows and hides this one.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartCardWnd : Wnd
{
    private const string GameObjectNameCards = "PanelCards";

    private const string GameObjectNameBack = "SpriteBack";

    private const string GameObjectNameChangeComplete = "LabelChangeComplete";

    private const string GameObjectNameNotice = "LabelNotice";
        
    private const string GameObjectNameWait = "LabelWait";
        
    private const string GameObjectNameOk = "ButtonOk";

    private const string GameObjectNameCardItem = "CardItem(Clone)";

    private const string GameObjectNameTime = "SpriteTitle/LabelTime";

    /// <summary>
    /// Multiplies each card item's prefab scale in AddCardItem, so cards appear at 70% of their
    /// normal size.
    /// </summary>
    private const float ReduceRate = 0.7f;

    /// <summary>
    /// Used as both the length in seconds of each card's slide-in and the stagger step between
    /// cards. Card i waits Duration * i, so four cards start at 0, 0.3, 0.6 and 0.9 seconds.
    /// </summary>
    private const float Duration = 0.3f;

    /// <summary>
    /// Subtracted from the remaining seconds passed to AddInfo before they are shown. For example,
    /// 20 received is displayed as 15.
    /// </summary>
    private const int UIPlayTime = 5;

    /// <summary>
    /// Cast to int and passed to GetPrefab. CardItem is 0 and Label is 1.
    /// </summary>
    private enum PrefabType
    {
        CardItem,
        Label,
    }

    /// <summary>
    /// Time.time at the last countdown tick. OnUpdate compares it against the current time to step
    /// the label about once per second.
    /// </summary>
    private float lapse = 0f;

    /// <summary>
    /// Width of the back sprite, divided evenly among the cards in LoadCards to space them across
    /// it.
    /// </summary>
    private int backWidth = 0;

   	/// <summary>
   	/// Holds the tween delay given to the last card laid out. CreateCardEffect matches a finished
   	/// tween's delay against it to know the final card has landed.
   	/// </summary>
   	private float lastDelay = 0f;
	
	/// <summary>
	/// Tracks the shown cards by slot and id. It answers whether a card was already swapped,
	/// whether more swaps are allowed, and which object belongs to an id.
	/// </summary>
	private CardRedraw cardRedraw = new CardRedraw();

    private UILabel labelChangeComplete = null;

    private UILabel labelNotice = null;

    private UILabel labelWait = null;

    private UILabel labelTime = null;

    private UIButton button = null;

    private Transform transformCards = null;

    private GameWnd gameWnd = null;

    private SendActionManager sendActionManager = null;

    private EffectManager effectManager = null;
    
    private UserManager userManager = null;
    
    private StageManager stageManager = null;

    /// <summary>
    /// Card id to card type for the dealt hand. It is filled by AddInfo and read by LoadCards.
    /// </summary>
    private Dictionary<int, Identifier.Type> infos = new Dictionary<int, Identifier.Type>();

    public StartCardWnd() : base()
    {

    }

    public override void SetType()
    {
        wndType = WndType.StartCard;
    }

    protected override void OnInit()
    {
        // Each lookup below stops OnInit on failure, leaving every later field null. The other
        // methods guard against those nulls and return early.
        Transform panelTransform = transform.FindChild("Panel");
        if (panelTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        transformCards = panelTransform.FindChild(GameObjectNameCards);
        if (transformCards == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        
        // Assigned before the dependency checks, so labelWait can be set even when OnInit stops
        // early.
        labelWait = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameWait, panelTransform.transform);

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
                
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        UISprite back = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameBack, panelTransform.transform);
        // The back sprite is used without a null check, and its width fixes the card spacing for
        // the whole window.
        backWidth = back.width;
        
        labelChangeComplete = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameChangeComplete, panelTransform.transform);
        labelNotice = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameNotice, panelTransform.transform);
        
        button = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(GameObjectNameOk, panelTransform.transform);

        labelTime = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameTime, panelTransform.transform);

		cardRedraw.Init();
		
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        
        uiLabelSetter.AddLabelPathAndTextType("Panel/SpriteTitle/LabelTitle", TextType.StartCardWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelNotice", TextType.StartCardWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelChangeComplete", TextType.StartCardWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelWait", TextType.StartCardWnd_InitUILabelSetter04);
        // The Ok label reuses a text type belonging to MyCardWnd.
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOk/LabelOk", TextType.MyCardWnd_InitUILabelSetter04);

        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Dispatches on the clicked object's name. The Ok button finishes the selection, while a card
    /// item either shows the notice or requests a swap.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(GameObjectNameOk))
        {
            // All four objects are used below, so the click is ignored entirely if any is missing.
            if (labelWait == null || button == null || labelNotice == null || gameWnd == null)
            {
                return;
            }

            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            SendStartCardComplete();

            labelWait.gameObject.SetActive(true);
            button.gameObject.SetActive(false);
            labelNotice.gameObject.SetActive(false);

            // Clears the training tutorial panel once the player confirms the hand.
            gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
        }
        else if (buttonName.Equals(GameObjectNameCardItem))
        {
            // A card that was already swapped cannot be swapped again, so clicking it only flashes
            // the "change complete" label.
            if(cardRedraw.IsRedraw(theGameObject))
            {
                ShowNotice();
            }
            else
            {
                BoxCollider collider = theGameObject.GetComponent<BoxCollider>();
                if (collider == null)
                {
                    MonoSingleton<CLog>.Instance.ErrorLog();
                    return;
                }
                
                // Disabling the collider stops further clicks on this card while its swap request
                // is pending. Redraw then replaces the object with a new one.
                collider.enabled = false;

                cardRedraw.SendCardChange(theGameObject);
                MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
            }
        }
    }

   private void SendStartCardComplete()
    {
        if (sendActionManager == null)
        {
            return;
        }

        sendActionManager.Do(ClientPacketID.ClientStartCardComplete);
    }
	
	/// <summary>
	/// Makes the "change complete" label visible and fades it from opaque to clear over 2 seconds.
	/// A repeat click restarts the fade from full opacity.
	/// </summary>
	private void ShowNotice()
    {
        if (labelChangeComplete == null)
        {
            return;
        }

        labelChangeComplete.gameObject.SetActive(true);

        TweenAlpha tweenAlpha = labelChangeComplete.gameObject.GetComponent<TweenAlpha>();
        if (tweenAlpha == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        tweenAlpha.enabled = true;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.style = UITweener.Style.Once;
        tweenAlpha.from = 1f;
        tweenAlpha.to = 0f;
        tweenAlpha.duration = 2f;
    }

    /// <summary>
    /// Swaps a card after the server answers a change request. A new card item is built at the old
    /// card's position and given a caption from a label prefab. The old card is turned away and
    /// destroyed, while the new card is turned in.
    /// </summary>
    public void Redraw(int oldId, int newId, Identifier.Type type)
    {
        if (labelNotice == null)
        {
            return;
        }

        GameObject oldCard = cardRedraw.GetCardObject(oldId);
        if (oldCard == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The new card takes the old card's local position so it occupies the same slot in the
        // row.
        GameObject newCard = AddCardItem(newId, type, oldCard.transform.localPosition);
        if (newCard == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        // Starts the new card edge-on (-90 degrees about Y) so it is hidden until its rotation
        // tween plays.
        newCard.transform.eulerAngles = Vector3.down * 90f;
        
        GameObject prefab = GetPrefab((int)PrefabType.Label);
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
                
        GameObject child = NGUITools.AddChild(newCard, prefab);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        UILabel label = child.GetComponent<UILabel>();
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // Places the caption below the card in the card's local space.
        label.transform.localPosition = new Vector3(-45f, -350f, 0f);
        label.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.StartCardWnd_Redraw01);

        ReserveDestroyOldCard(oldCard);
        SetRotationNewCard(newCard);

        // Records the new id and object for this slot. When no swaps remain, the instruction
        // notice is hidden.
        cardRedraw.ChangeInfo(oldId, newId, type, newCard);
        if (cardRedraw.IsCanChange() == false)
        {
            labelNotice.gameObject.SetActive(false);
        }
        
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
    }
	
    /// <summary>
    /// Turns the old card away over 0.21 seconds and destroys it when the tween's duration ends.
    /// The curve stays at 0 until 0.47 of the time, so the card holds still for about half the
    /// tween before turning.
    /// </summary>
    private void ReserveDestroyOldCard(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TweenRotation tweenRotation = theGameObject.AddComponent<TweenRotation>();
        if (tweenRotation == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        tweenRotation.style = UITweener.Style.Once;
        tweenRotation.animationCurve = new AnimationCurve(new Keyframe(0.47f, 0f), new Keyframe(0.63f, 0.32f), new Keyframe(0.79f, 0.66f), new Keyframe(0.95f, 0.93f));
        tweenRotation.from = Vector3.zero;
        tweenRotation.to = Vector3.down * 90f;
        tweenRotation.duration = 0.21f;
        
        Destroy(theGameObject, tweenRotation.duration);
    }

    /// <summary>
    /// Spins the new card from +90 toward -90 degrees about Y over 1.133 seconds. The curve
    /// overshoots and settles at 0.5 at the end, which lands on 0 degrees. The peak key of 0.728
    /// gives 90 - 180 * 0.728, about -41 degrees, before it swings back.
    /// </summary>
    private void SetRotationNewCard(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TweenRotation tweenRotation = theGameObject.AddComponent<TweenRotation>();
        if (tweenRotation == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        tweenRotation.style = UITweener.Style.Once;
        tweenRotation.animationCurve = new AnimationCurve(new Keyframe(0.18f, 0f), new Keyframe(0.29f, 0.244f), new Keyframe(0.38f, 0.5f), new Keyframe(0.5f, 0.728f), new Keyframe(0.62f, 0.533f), new Keyframe(0.71f, 0.378f), new Keyframe(0.76f, 0.367f), new Keyframe(0.9f, 0.536f), new Keyframe(1f, 0.5f));
        tweenRotation.from = Vector3.up * 90f;
        tweenRotation.to = Vector3.down * 90f;
        tweenRotation.duration = 1.133f;
    }

    /// <summary>
    /// Replaces the stored hand with a copy of theInfos. On an empty input the hand stays empty,
    /// the time label is left unchanged, and LoadCards will later log and lay out nothing.
    /// </summary>
    public void AddInfo(Dictionary<int, Identifier.Type> theInfos, int remainSecond)
    {
        infos.Clear();
        
        if (theInfos.Count == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach (KeyValuePair<int, Identifier.Type> pair in theInfos)
        {
            int key = pair.Key;
            Identifier.Type value = pair.Value;

            infos.Add(key, value);
        }

        remainSecond -= UIPlayTime;
        // labelTime is used without a null check, so this needs OnInit to have found it.
        labelTime.text = remainSecond.ToString();
    }

    /// <summary>
    /// Instantiates a card item under the cards panel with the given id and type, at level 1,
    /// shrunk by ReduceRate. It returns null if any step fails.
    /// </summary>
    private GameObject AddCardItem(int id, Identifier.Type type, Vector3 position)
    {
        if (transformCards == null)
        {
            return null;
        }
        
        GameObject prefab = GetPrefab((int)PrefabType.CardItem);
        if (prefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        GameObject child = NGUITools.AddChild(transformCards.gameObject, prefab);
        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        CardItem cardItem = child.GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return null;
        }

        cardItem.Init();
        cardItem.Load(type, 1);
        cardItem.SetActiveEntityLevel(true);
        cardItem.TheId = id;

        // Multiplying keeps the scale relative to the prefab's own scale rather than setting an
        // absolute size.
        cardItem.transform.localScale *= ReduceRate;
        cardItem.transform.localPosition = position;
        
        // Strips the drag-related parts so the card can only be clicked, not dragged.
        // ButtonClicker is added afterward.
        DestroyComponents(child);
        
        child.AddComponent<ButtonClicker>();

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(child.transform);
        
        return child;
    }

    /// <summary>
    /// Removes the drag-scroll and drag-drop components and the duplication sprite in that order.
    /// If one is missing, it logs and stops, leaving the later ones in place.
    /// </summary>
    private void DestroyComponents(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        UIDragScrollView dragScrollView = theGameObject.GetComponent<UIDragScrollView>();
        if (dragScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Destroy(dragScrollView);

        CardItemDragDropItem cardItemDragDropItem = theGameObject.GetComponent<CardItemDragDropItem>();
        if (cardItemDragDropItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        Destroy(cardItemDragDropItem);

        Transform duplication = theGameObject.transform.FindChild("SpriteDuplication");
        if (duplication == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        Destroy(duplication.gameObject);
    }
		
    /// <summary>
    /// Resets the window for a new hand. Game hand, summon and skill windows are hidden, only the
    /// notice label is shown, and the Ok button stays hidden until the last card lands.
    /// </summary>
    protected override void OnShow()
    {
        if (gameWnd == null || labelChangeComplete == null || labelNotice == null || labelWait == null || button == null || labelTime == null || userManager == null || stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        button.gameObject.SetActive(false);

        gameWnd.TheHandCardWnd.Hide();
        gameWnd.TheCardSummonWnd.Hide();
        gameWnd.TheSkillWnd.Hide();
        
        labelChangeComplete.gameObject.SetActive(false);
        labelNotice.gameObject.SetActive(true);
        labelWait.gameObject.SetActive(false);
        
        // Clearing the swap tracker before LoadCards is needed because LoadCards re-adds every
        // card into it by slot.
        cardRedraw.Clear();
        
        LoadCards();

        // Restarts the countdown timing from the moment the window is shown.
        lapse = Time.time;

        // In training, try and challenge games the swap step is skipped right away. Completion is
        // sent and the window hides without waiting for the player.
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining ||
            stageManager.TheGameType == StageManager.GameType.TypeTry ||
            stageManager.TheGameType == StageManager.GameType.TypeChallenge)
        {
            Skip();
        }
    }

    private void LoadCards()
    {
        DestroyPanelChilds();

        if (infos.Count == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // backWidth / infos.Count is integer division, truncated before becoming a float. For
        // backWidth 1000 and 3 cards, deltaWidth is 333 and compenseMent is -500 + 166.5 = -333.5.
        // The targets are then -333.5, -0.5 and 332.5.
        float deltaWidth = backWidth / infos.Count;
        float compenseMent = -backWidth * 0.5f + deltaWidth * 0.5f;

        int i = 0;

        AnimationCurve curve = new AnimationCurve(new Keyframe(0.18f, 0f), new Keyframe(1f, 1f));

        foreach (KeyValuePair<int, Identifier.Type> pair in infos)
        {
            // Every card starts at -(compenseMent - deltaWidth) on x, which is +666.5 in the
            // example above, just right of the row. Each card slides left to its slot.
            GameObject cardObject = AddCardItem(pair.Key, pair.Value, Vector3.left * (compenseMent - deltaWidth));
            if (cardObject == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return;
            }

            TweenPosition tweenPosition = cardObject.AddComponent<TweenPosition>();
            if (tweenPosition == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }
            tweenPosition.from = cardObject.transform.localPosition;
            tweenPosition.to = new Vector3((compenseMent + i * deltaWidth), 0f, 0f);
            // lastDelay is overwritten every pass, so after the loop it holds the last card's
            // delay.
            tweenPosition.delay = lastDelay = Duration * i;
            tweenPosition.duration = Duration;
            tweenPosition.animationCurve = curve;
            // When each slide ends, the tweener calls CreateCardEffect on this window's object,
            // passing the tween.
            tweenPosition.eventReceiver = gameObject;
            tweenPosition.callWhenFinished = "CreateCardEffect";
            tweenPosition.PlayForward();

            cardRedraw.Add(i, pair.Key, pair.Value, cardObject);

            ++i;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
    }

    /// <summary>
    /// Empties the cards panel before a new layout. Unity's Destroy takes effect at the end of the
    /// frame, so old children still exist while the new ones are added.
    /// </summary>
    private void DestroyPanelChilds()
    {
        foreach (Transform transform in transformCards)
        {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Plays the selection effect on the card that just landed. The card whose delay equals
    /// lastDelay reveals the Ok button, and each other card plays the deal sound instead. The delay
    /// values are the same stored floats, so the exact comparison matches; with one card, both are
    /// 0.
    /// </summary>
    private void CreateCardEffect(UITweener tweener)
    {
        if (effectManager == null || button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (tweener.delay == lastDelay)
        {
            button.gameObject.SetActive(true);
        }
        else
        {
             MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);
        }

        effectManager.Create(Effect.Type.UIGameChangeCardSelected, tweener.transform);
    }

    /// <summary>
    /// Uses gameWnd without a null check, so it relies on OnShow's earlier guard having passed.
    /// </summary>
    private void Skip()
    {
        SendStartCardComplete();

        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        Hide();
    }
    
    /// <summary>
    /// Counts down by reading the number back from the label. Once at least a second has passed, it
    /// subtracts one and rewrites the label, stopping at 0.
    /// </summary>
    protected override void OnUpdate()
    {
        if (labelTime == null)
        {
            return;
        }
        
        if ((Time.time - lapse) < 1f)
        {
            return;
        }
        
        // int.Parse depends on the label holding a plain integer, as written by AddInfo and by
        // this method.
        int second = int.Parse(labelTime.text);
        if (second <= 0)
        {
            return;
        }

        --second;

        labelTime.text = second.ToString();
        
        lapse = Time.time;
    }
    
    /// <summary>
    /// Leaves the swap screen for play. Hand units are created from the final cards, the in-game
    /// windows are shown, and quantity labels are set for both teams. The tutorial window appears
    /// only in training games, and then this window hides.
    /// </summary>
    public void StartPlay()
    {
        if (cardRedraw == null || gameWnd == null || userManager == null || stageManager == null)
        {
            return;
        }

        cardRedraw.CreateHandUnits();

        gameWnd.TheTimeWnd.Show();
        gameWnd.TheHandCardWnd.Show();
        gameWnd.TheEmotionsWnd.Show();
        gameWnd.TheQuickTipWnd.Show();
        
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            gameWnd.TheGameTrainingTutorialWnd.Show();
        }

        gameWnd.TheQuantityInfoWnd.InitLabels(Identifier.Team.My);
        gameWnd.TheQuantityInfoWnd.InitLabels(Identifier.Team.Opponent);
        gameWnd.TheQuantityInfoWnd.SetActiveOpponentCard(true);

        gameWnd.TheDisableFrameWnd.MoveUI();
        
        gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();

        Hide();
    }
}
