/*
 * Lists the player's decks as DeckItem prefabs in an NGUI grid inside a scroll view, shows their
 * count next to a fixed maximum of 10, and routes clicks. The make button asks the sibling
 * DeckEditWnd to create a deck. A deck item is marked Selected, loaded into DeckEditWnd, and the
 * parent MyCardWnd switches view. Deck data comes from UserManager. Load rebuilds the grid and
 * gives the player's selected deck the highest SortPoint before the grid sorts with
 * DeckItem.DescendingSort. RemoveMessage opens an OK/Cancel message carrying this window and
 * DeleteOk, and MessageAction handles DeleteOk by having DeckSender remove the grid's Selected
 * item. OnInit must run first, since it wires every field the other methods check.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// DeckListWindow.
/// </summary>
public class DeckListWnd : Wnd
{
    /// <summary>
    /// Values of this enum are passed to Message as the action and come back to MessageAction as an
    /// object, where they are cast back.
    /// </summary>
    public enum MessageActionType
    {
        DeleteOk
    }
	/// <summary>
	/// DeckEditWindow.
	/// </summary>
    private DeckEditWnd deckEdit = null;
	/// <summary>
	/// The buttons.
	/// </summary>
    private List<UIButton> buttons = new List<UIButton>();
	/// <summary>
	/// The Grid object's transform.
	/// </summary>
    private Transform grid = null;
	/// <summary>
	/// The grid component for sorting.
	/// </summary>
    private UIGrid uigrid = null;
	/// <summary>
	/// The label showing the number of decks.
	/// </summary>
    private UILabel labelCount = null;
	/// <summary>
	/// The MyCardWindow.
	/// </summary>
    private MyCardWnd myCardWnd = null;
    /// <summary>
    /// For scroll view repostion.
    /// </summary>
    private UIScrollView scrollView = null;
    /// <summary>
    /// The deck sender for request.
    /// </summary>
    private DeckSender deckSender = new DeckSender();
    /// <summary>
    /// The user manager.
    /// </summary>
    private UserManager userManager = null;

	/// <summary>
	/// The button name 'buttonMake'.
	/// </summary>
    private const string ButtonNameMake = "ButtonMake";
	/// <summary>
	/// The name of the grid.
	/// </summary>
    private const string GridName = "Container/ScrollView/Grid";
	/// <summary>
	/// The button name the DeckItem prefab.
	/// </summary>
	private const string ButtonNameDeckItem = "DeckItem(Clone)";
	/// <summary>
	/// The name of the label count.
	/// </summary>
    private const string LabelNameCount = "LabelCount";
	/// <summary>
	/// The name of the label max.
	/// </summary>
    private const string LabelNameMax = "LabelMax";
    /// <summary>
    /// The name of the scroll view.
    /// </summary>
    private const string ScrollViewName = "Container/ScrollView";
    
	/// <summary>
	/// Set type.
	/// </summary>
    public override void SetType()
    {
        wndType = WndType.DeckList;        
    }

	/// <summary>
	/// Call the first on initialized.
	/// </summary>
    protected override void OnInit()
    {
        // DeckEditWnd is looked up as a sibling under the same parent window; every OnClick path
        // needs it.
        deckEdit = parentWnd.FindChild(WndType.DeckEdit) as DeckEditWnd;
        if ( deckEdit == null )
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        
        // GridName is a path below this window; the grid's DeckItem children are what
        // ReserveDestroyItem, Load, Remove and GetSelectedDeckItem walk.
        grid = transform.FindChild(GridName);
        if ( grid == null )
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        
        uigrid = grid.GetComponent<UIGrid>();
        if ( uigrid == null )
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        
        labelCount = UtilManager.Instance.GetChild<UILabel>(LabelNameCount, transform);
        if ( labelCount == null )
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        UILabel labelMax = UtilManager.Instance.GetChild<UILabel>(LabelNameMax, transform);
        if ( labelMax == null )
        {
            CLog.Instance.ErrorLog(5);
            return;
        }
        
        // The maximum shown is the literal 10, not a value read from deck data.
        labelMax.text = 10.ToString();
        
        // The parent window itself must be a MyCardWnd, because view switches after make, edit and
        // delete all go through it.
        myCardWnd = parentWnd as MyCardWnd;
        if ( myCardWnd == null )
        {
            CLog.Instance.ErrorLog(6);
            return;
        }
        
        scrollView = UtilManager.Instance.GetChild<UIScrollView>(ScrollViewName, transform);
        
        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager"); 
        if ( userManager == null )
        {
            CLog.Instance.ErrorLog(7);
            return;
        }
        
        // DeckSender gets the same UserManager, then finds its own SendActionManager and message
        // window.
        deckSender.Init(userManager);
        
        // The child-name list lives in UtilManager and is shared. It is cleared and set to
        // ButtonMake so AddChilds collects only that UIButton into buttons for EnableButtons. It
        // is then cleared again and left holding "ButtonMake/Label".
        UtilManager.Instance.ClearChildNames();
        UtilManager.Instance.AddChildName(ButtonNameMake);
        UtilManager.Instance.AddChilds(buttons, transform);
        
        UtilManager.Instance.ClearChildNames();
        UtilManager.Instance.AddChildName("ButtonMake/Label");
    }
    
	/// <summary>
	/// Raises the click event.
	/// </summary>
	/// <param name="buttonName">Button name.</param>
	/// <param name="theGameObject">The button object.</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if ( deckEdit == null || myCardWnd == null )
        {
            return;
        }
        
        // Deck items are instantiated from a prefab, so the clicked object's name is the clone
        // name that ButtonNameDeckItem matches.
        if ( buttonName.Equals(ButtonNameMake) )
        {
            /// デッキ作成ボタンを押したら.
            
            SoundManager.Instance.Play(Sound.Type.CommonClick);
            
            // When CreateDeck returns false the view is not changed, so the player stays on the
            // list.
            if ( !deckEdit.CreateDeck() )
            {   
                return;
            }
            
            myCardWnd.SetView(MyCardWnd.ViewType.CardListDeckMake);
        }
        else
        if ( buttonName.Equals(ButtonNameDeckItem) )
        {
            /// デッキアイテムをクリックされたら.
            SoundManager.Instance.Play(Sound.Type.CommonClick);
            
            DeckItem deckItem = theGameObject.GetComponent<DeckItem>();
            if ( deckItem == null )
            {
                CLog.Instance.ErrorLog();
                return;
            }
            // DeckSender.Remove later reads this Selected flag to decide which deck to delete.
            deckItem.Selected = true;
            
            deckEdit.Load(deckItem);
            myCardWnd.SetView(MyCardWnd.ViewType.CardListDeckEdit);
        }
    }
    
    /// <summary>
    /// Reserves the destroy item.
    /// </summary>
    /// <param name="deckId">Deck identifier.</param>
    public void ReserveDestroyItem(int deckId)
    {
        if ( grid == null || labelCount == null || uigrid == null )
        {
            return;
        }
        
        // Only the first item with a matching id is removed. Destroy takes effect at the end of
        // the frame, so DeckId is zeroed first; until then, id lookups such as GetSelectedDeckItem
        // no longer match the doomed item.
        foreach ( Transform child in grid )
        {
            DeckItem deckItem = child.GetComponent<DeckItem>();
            if ( deckItem == null )
            {
                CLog.Instance.ErrorLog();
                continue;
            }
            
            if ( deckItem.DeckId != deckId )
            {
                continue;
            }
            
            deckItem.DeckId = 0;
            
            Destroy(child.gameObject);
            break;
        }
              
        // The count comes from UserManager's data instead of the grid, because the destroyed child
        // is still among the grid's children during this frame.
        IList<DeckData> deckData = userManager.Deck.GetDatas(userManager.MyAccount);
        
        if ( deckData != null )
        {
            labelCount.text = deckData.Count.ToString();
        }
        
        uigrid.repositionNow = true;
    }
    
    /// <summary>
    /// Reserves the destroy grid childs.
    /// </summary>
    private void ReserveDestroyGridChilds()
    {
        // Items are zeroed and destroyed one by one, and DestroyChildren then removes whatever
        // else is under the grid, including children without a DeckItem.
        foreach ( Transform child in grid )
        {
            DeckItem deckItem = child.GetComponent<DeckItem>();
            if ( deckItem == null )
            {
                CLog.Instance.ErrorLog();
                continue;
            }
            
            deckItem.DeckId = 0;
            
            Destroy(child.gameObject);
        }
        
        NGUITools.DestroyChildren(grid);
    }
    
	/// <summary>
	/// Load this instance.
	/// </summary>
    public void Load()
    {
        // Old items are cleared before the checks and before the data is read, so a failed load
        // leaves the grid empty rather than stale.
        ReserveDestroyGridChilds();
        
        if ( userManager == null || grid == null || labelCount == null || uigrid == null )
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        IList<DeckData> datas = userManager.Deck.GetDatas(userManager.MyAccount);
        if ( datas == null )
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        
        int selectedDeckId = userManager.Player.GetSelectDeckId(userManager.MyAccount);
        
        foreach ( DeckData data in datas )
        {
            GameObject theGameObject = NGUITools.AddChild(grid.gameObject, GetDeckPrefab());
            if ( theGameObject == null )
            {
                CLog.Instance.ErrorLog(3);
                continue;
            }
            
            DeckItem deckItem = theGameObject.GetComponent<DeckItem>();
            if ( deckItem == null )
            {
                CLog.Instance.ErrorLog(4);
                continue;
            }
            
            deckItem.Init();
            
            deckItem.SetLabel(data.Name);
            
            deckItem.DeckId = data.Id;
            // SortPoint defaults to the deck id. Example: for ids 3, 5 and 8 with 5 selected, the
            // sort points become 3, int.MaxValue and 8.
            deckItem.SortPoint = data.Id;
			
            if ( deckItem.DeckId == selectedDeckId )
            {
                deckItem.SortPoint = int.MaxValue; 
                deckItem.SelectedDeck();
            }

            deckItem.SetIllustration();             
            UtilManager.Instance.SetFontAndAtlas(theGameObject.transform);
        }
        
        labelCount.text = datas.Count.ToString();

        uigrid.onCustomSort = DeckItem.DescendingSort;
        uigrid.repositionNow = true;
        
        // Load resets the scroll view after requesting a reposition, so a rebuilt list is shown
        // from its reset position.
        scrollView.ResetPosition();        
    }
    
	/// <summary>
	/// Gets the deck prefab.
	/// </summary>
	/// <returns>The deck prefab.</returns>
    private GameObject GetDeckPrefab()
    {
        // Prefab slot 0 holds the DeckItem prefab.
        return GetPrefab(0);
    }
    
	/// <summary>
	/// Enables the buttons.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
    public void EnableButtons(bool enable)
    {
        // An empty list means OnInit stopped before it collected the buttons, so this logs and
        // does nothing.
        if ( buttons.Count == 0 )
        {
            CLog.Instance.ErrorLog();
            return;
        }
        
        foreach ( UIButton button in buttons )
        {
            button.isEnabled = enable;
        }
    }
    
	/// <summary>
	/// Repostion this instance.
	/// </summary>
    public void Repostion()
    {
        if ( uigrid == null || scrollView == null )
        {
            return;
        }
        
        // The grid component is enabled before it is flagged, so its reposition request is handled
        // by its update.
        uigrid.enabled        = true;
        uigrid.repositionNow  = true;
        scrollView.ResetPosition();
    }
	
	/// <summary>
	/// Removes the message.
	/// </summary>
    public void RemoveMessage()
    {
        Message(TextManager.Instance.GetValue(TextType.DeckListWnd_OnClick), MessageWnd.Type.OkCancel, this, MessageActionType.DeleteOk);        
    }

	/// <summary>
	/// Messages the action.
	/// </summary>
	/// <param name="actionType">Action type.</param>
    public override void MessageAction(object actionType)
    {
        if ( deckSender == null || myCardWnd == null )
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        
        IList<DeckData> theDecks = userManager.Deck.GetDatas(userManager.MyAccount);
        if ( theDecks == null )
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        
        // Deleting is refused while the player has one deck or none; an Ok message is shown
        // instead, and actionType is not examined.
        if ( theDecks.Count <= 1 )
        {
            Message(TextManager.Instance.GetValue(TextType.DeckListWnd_MessageAction01), MessageWnd.Type.Ok);
            return;
        }
        
        MessageActionType type = (MessageActionType)actionType;
        switch ( type )
        {
            case MessageActionType.DeleteOk:
            {
                // When Remove returns false, for example because a request was sent less than a
                // second ago, the view is left unchanged.
                if ( !deckSender.Remove(grid) )
                {
                     break;
                }
                
                myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
            }
            break;        
        }
    }
    
    /// <summary>
    /// Gets the selected deck item.
    /// </summary>
    /// <returns>The selected deck item.</returns>
    public DeckItem GetSelectedDeckItem()
    {
        if ( userManager == null || uigrid == null )
        {
            return null;
        }
        
        // Returns the first grid item whose DeckId equals the player's selected deck id, or null
        // when none does.
        int selectedDeckId = userManager.Player.GetSelectDeckId(userManager.MyAccount);
        foreach ( Transform child in grid )
        {
            DeckItem deckItem = child.GetComponent<DeckItem>();
            if ( deckItem == null )
            {
                continue;
            }
            
            if ( deckItem.DeckId != selectedDeckId )
            {
                continue;
            }
            
            return deckItem;
        }
        
        return null;
    }
}
