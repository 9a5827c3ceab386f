using UnityEngine;

/// <summary>
/// A Wnd of Opponent's the information of summon card.
/// </summary>
public class OpponentSummonCardInfoWnd : Wnd
{
    // The rate to reduce an item size.
    private const float ReduceRate = 1f;
    // The button name of close.
    private const string ButtonNameButtonClose = "ButtonClose";
    // The game object name of range
    private const string GameObjectNameRange = "Range";
    // An index of select position.
    private int index;
    // UI.
    private UIPanel panelCardInfo;             // A UI panel of card info.
    private UISprite spriteSelect;             // A UI sprite of select.
    private TweenPosition tweenPosition;       // A Tween Position.
    private GameObject gameObjectCardItem;     // A game object of card item.
    // An Instance of Small Information Item.
    private GameCardItemSmall gameObjectGameCardItemSmall;
    // An Instance of Game Skill Range.
    private GameSkillRange gameSkillRange;
    // The Key is a index of sprite, the Value is a position of sprite.
    private System.Collections.Generic.SortedDictionary<int, Vector3> positions = new System.Collections.Generic.SortedDictionary<int, Vector3>();
    /// <summary>
    /// Set a window type.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.OpponentSummonCardInfoWnd;
    }
    /// <summary>
    /// Add positions.
    /// </summary>
    private void AddPositions()
    {
        // Clearing first lets this run again without Add throwing on a duplicate key. Keys 1 to 4
        // are the slots, 62 units apart on x at a fixed y of 307.
        positions.Clear();
        positions.Add(1, new Vector3(220f, 307f, 0f));
        positions.Add(2, new Vector3(282f, 307f, 0f));
        positions.Add(3, new Vector3(344f, 307f, 0f));
        positions.Add(4, new Vector3(406f, 307f, 0f));
    }
    /// <summary>
    /// OnInit message.
    /// </summary>
    protected override void OnInit()
    {
        // Each missing child stops OnInit at once, so every field after it stays null. The public
        // methods below check for that null before using them.
        panelCardInfo = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>("PanelCardInfo", transform);
        if (panelCardInfo == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UIButton buttonClose = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>("Panel/" + ButtonNameButtonClose, transform);
        if (buttonClose == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        buttonClose.gameObject.AddComponent<ButtonClicker>();

        spriteSelect = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>("Panel/SpriteSelect", transform);
        if (spriteSelect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        tweenPosition = spriteSelect.GetComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
           return;
        }

        // The slots are filled only after the select sprite and its tween were found. A non-null
        // tweenPosition therefore means positions is filled.
        AddPositions();

        gameSkillRange = MonoSingleton<UtilManager>.Instance.GetChild<GameSkillRange>(GameObjectNameRange, panelCardInfo.transform);
        if (gameSkillRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        gameSkillRange.Init();

        // Labels are set only when every lookup above succeeded.
        InitUILabelSetter();
    }
    /// <summary>
    /// Calls when initializing UILabelSetter.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("PanelCardInfo/Range/Skill/LabelRangeBack", TextType.BookWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("PanelCardInfo/Range/SkillExplosion/LabelSkillExplosionBack", TextType.BookWnd_InitUILabelSetter06);
        uiLabelSetter.SetUILabelText();
    }
    /// <summary>
    /// Called when the user presses the mouse button while over a GameObject's collider.
    /// </summary>
    /// <param name="buttonName">Name of game object collided.</param>
    /// <param name="theGameObject">The game object collided.</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameButtonClose) == true)
        {
            Sound.Type theType = (Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.MyCardOutCard.ToString());
            MonoSingleton<SoundManager>.Instance.Play(theType, 0);
            Hide();
        }
    }
    /// <summary>
    /// Called when hide this wnd.
    /// </summary>
    protected override void OnHide()
    {
        // Runs before base.OnHide so every hide drops the enlarged card and resets the select
        // index.
        DestroyCardItem();
        base.OnHide();
    }
    /// <summary>
    /// Destroy the card item.
    /// </summary>
    private void DestroyCardItem()
    {
        if (gameObjectCardItem != null)
        {
            // Unity destroys at the end of the frame. The field is not cleared here, and it
            // compares as null only after that.
            Destroy(gameObjectCardItem);
        }

        if (gameObjectGameCardItemSmall != null)
        {
            // Restores the small item to the 0.65 scale it gets when it is added to a summon
            // panel.
            gameObjectGameCardItemSmall.transform.localScale = Vector2.one * 0.65f;
        }

        // With index 0, the next SetTweenPosition moves the select sprite to slot 1.
        index = 0;
    }
    /// <summary>
    /// Show a summon card information.
    /// </summary>
    /// <param name="prefab">A prefab of summon card item.</param>
    /// <param name="gameCardItemSmall">A GameCardItemSmall.</param>
    public void ShowSummonCardInfo(GameObject prefab, GameCardItemSmall gameCardItemSmall)
    {
        // A null gameSkillRange means OnInit stopped early.
        if (gameCardItemSmall == null || gameSkillRange == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Same condition.
        if (gameObjectCardItem != null && gameCardItemSmall == gameObjectGameCardItemSmall)
        {
            // That small item is already on display, so no new instance is made and no sound
            // plays.
            return;
        }

        // A remainder is destroy.
        DestroyCardItem();

        // This is stored before the add. If the add fails, gameObjectCardItem stays null, so the
        // same item is tried again on the next call.
        gameObjectGameCardItemSmall = gameCardItemSmall;
        gameObjectCardItem = NGUITools.AddChild(panelCardInfo.gameObject, prefab);
        if (gameObjectCardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        CardItem cardItem = gameObjectCardItem.GetComponent<CardItem>();
        if (cardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        cardItem.Init();
        cardItem.Load(gameCardItemSmall.TheType, 1);
        cardItem.transform.localScale *= 1f;
        cardItem.SetSkillCartoon(gameCardItemSmall.TheType);

        // Strips the drag, duplicate-marker and collider parts so the enlarged copy cannot be
        // dragged or clicked. Removal stops at the first missing part, leaving the later ones in
        // place.
        DestroyComponents(gameObjectCardItem);

        Sound.Type theType = (Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.MyCardInCard.ToString());
        MonoSingleton<SoundManager>.Instance.Play(theType, 0);

        // Change a atlas and a font.
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObjectCardItem.transform);

        // An active of skill range.
        gameSkillRange.ActiveRange(gameCardItemSmall.TheType);
    }
    /// <summary>
    /// Destroy a some necessary components for operation.
    /// </summary>
    /// <param name="theGameObject">Any game object to destroy components.</param>
    private void DestroyComponents(GameObject theGameObject)
    {
        // A null object returns without logging, unlike the misses below.
        if (theGameObject == null)
        {
            return;
        }

        UIDragScrollView uiDragScrollView = theGameObject.GetComponent<UIDragScrollView>();
        if (uiDragScrollView == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        Destroy(uiDragScrollView);

        CardItemDragDropItem cardItemDragDropItem = theGameObject.GetComponent<CardItemDragDropItem>();
        if (cardItemDragDropItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        Destroy(cardItemDragDropItem);

        Transform spriteDuplication = theGameObject.transform.FindChild("SpriteDuplication");
        if (spriteDuplication == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        Destroy(spriteDuplication.gameObject);

        BoxCollider boxCollider = theGameObject.transform.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        Destroy(boxCollider);
    }
    /// <summary>
    /// Set a sprite select position.
    /// </summary>
    /// <param name="position">A position to set.</param>
    public void SetSpriteSelectPosition(Vector3 position)
    {
        if (spriteSelect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        spriteSelect.transform.localPosition = position;
        // Vector3.Equals compares the floats exactly, so only a position taken from the slot table
        // updates index. Any other value moves the sprite but keeps the old index.
        foreach (System.Collections.Generic.KeyValuePair<int, Vector3> kvp in positions)
        {
            // Compare with value.
            if (position.Equals(kvp.Value))
            {
                // Update the index.
                index = kvp.Key;
                break;
            }
        }

        // The sprite is shown whether or not a slot matched.
        spriteSelect.gameObject.SetActive(true);
    }
    /// <summary>
    /// Set a tween position.
    /// </summary>
    public void SetTweenPosition()
    {
        if (tweenPosition == null || spriteSelect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // If this wnd is destroy.
        if (gameObject.activeSelf == false)
        {
            // An inactive window leaves index unchanged.
            return;
        }
        else
        {
            // 1, 2, 3, 4, ...
            if (index >= 4)
            {
                // Invisible.
                spriteSelect.gameObject.SetActive(false);
                // Past slot 4 the sprite is hidden and index stays 4. Only DestroyCardItem or
                // SetSpriteSelectPosition moves it back.
                return;
            }
            else
            {
                // Steps 0 to 1, 1 to 2, and so on up to 4.
                index++;
            }
        }

        // A trouble.
        if (positions.ContainsKey(index) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Set.
        tweenPosition.from = tweenPosition.transform.localPosition;
        // The tween starts from the current position, so a slide cut off midway carries on from
        // where the sprite is.
        tweenPosition.to = positions[index];

        SetTween(tweenPosition);
    }
    /// <summary>
    /// Set a tween.
    /// </summary>
    /// <param name="tweener">A tweener.</param>
    private void SetTween(UITweener tweener)
    {
        if (tweener == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        tweener.enabled = true;                  
        // A factor of 0 restarts the tween from 'from'. It then runs for 0.2 s with no delay.
        tweener.tweenFactor = 0.0f;              
        tweener.delay = 0.0f;                    
        tweener.duration = 0.2f;            
        tweener.PlayForward();                   
    }
}
