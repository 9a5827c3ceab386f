/*
 * Builds deck create, update and delete requests. It reads card types and quantities from a grid
 * of CardItem children and updates UserManager's local deck data. It then adds arguments to
 * SendActionManager and calls Do with a ClientPacketID. Init must run first with the shared
 * UserManager, and the public methods return false when the objects it looks up are missing. Make,
 * Renew and Remove all pass through CheckFrequency, which shares one timestamp, so a second
 * request within one second of the last accepted one is refused with a message. AddTypes also
 * fills cardItem, sorted with SortHighMana, and Make and Renew name a deck after its first card
 * when the name they are given equals defaultName or prevhighManaName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// Deck sender.
/// </summary>
public class DeckSender
{
	/// <summary>
	/// The send action manager.
	/// </summary>
    private SendActionManager sendActionManager  = null;
	/// <summary>
	/// The sent time.
	/// </summary>
    private float lapse                          = 0.0f;
	/// <summary>
	/// The length sent time.
	/// </summary>
    private const float Length                   = 1.0f;	
	/// <summary>
	/// The message window.
	/// </summary>
    private MessageWnd messageWnd                = null;
	/// <summary>
	/// The user manager.
	/// </summary>
    private UserManager userManager              = null;
	/// <summary>
	/// The MyCard window.
	/// </summary>
    private MyCardWnd myCardWnd                  = null;
    /// <summary>
    /// The card item's list.
    /// </summary>
    private List<CardItem> cardItem  = new List<CardItem>();
    
    /// <summary>
    /// Init the specified theUserManager.
    /// </summary>
    /// <param name="theUserManager">User manager.</param>
    public void Init(UserManager theUserManager)
    {
        // Each failed lookup logs a distinct code and ends Init, leaving the later fields null.
        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if ( sendActionManager == null )
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
        
        TopWnd topWnd     = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if ( topWnd == null )
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        
        messageWnd        = topWnd.FindChild(WndType.Message) as MessageWnd;
        if ( messageWnd == null )
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        
        // userManager is assigned only after the message window is found, so an earlier failure
        // leaves it null and Make and Renew return false at their first check.
        userManager       = theUserManager;
        
        myCardWnd         = topWnd.Find(WndType.MyCard) as MyCardWnd;
        if ( myCardWnd == null )
        {
            CLog.Instance.ErrorLog(4);
            return;
        }
    }
    
	/// <summary>
	/// Make the specified grid.
	/// </summary>
	/// <param name="grid">Grid.</param>
	/// <param name="name">Name.</param>
	/// <param name="defaultName">Default name.</param>
    public bool Make(Transform grid, string name, string defaultName = "")
    {
        if ( userManager == null )
        {
            CLog.Instance.ErrorLog(1);
            return false;
        }
        
        if ( messageWnd == null )
        {
            CLog.Instance.ErrorLog(2);
            return false;
        }
        
        // types maps each card type, cast to int, to that card's GetQuantity value.
        Dictionary<int, int> types = new Dictionary<int, int>();
        if ( !AddTypes(grid, ref types) )
        {
            return false;
        }      
        
        // When the caller passes a name equal to defaultName, the deck is named after cardItem[0],
        // the first card after sorting by SortHighMana.
        if ( name.Equals(defaultName) )
        {
            name = cardItem[0].TheCardName;
        }
          
        // Deck.Make updates local deck data before anything is sent; a false result shows the
        // DeckSender_Make message.
        if ( !userManager.Deck.Make(userManager.MyAccount, name, types) )
        {
            messageWnd.Message(TextManager.Instance.GetValue(TextType.DeckSender_Make), MessageWnd.Type.Ok);
            return false;
        }
        
        DeckData data = null;
        
        IList<DeckData> deckData = userManager.Deck.GetDatas(userManager.MyAccount);
        
        // The new deck is found as the local entry whose Id is int.MaxValue; if there is no such
        // entry, Make returns false without sending.
        foreach( DeckData child in deckData )
        {
            if ( child.Id != int.MaxValue )
            {
                continue;
            }
            
            data = child;
            
            break;
        }
        
        if ( data == null )
        {
            return false;
        }
               
        // The frequency check comes last, right before sending.
        if ( !CheckFrequency() )
        {
            return false;
        }
        
        SendMake(name, data.GetDatas(), data.Id);
        
        return true;
    }
    
	/// <summary>
	/// Checks the frequency.
	/// </summary>
	/// <returns><c>true</c>, if frequency was checked, <c>false</c> otherwise.</returns>
    private bool CheckFrequency()
    {
        // Example: an accepted request at Time.time 10.0 sets lapse to 10.0; another at 10.6
        // differs by 0.6, under 1.0, so it is refused and lapse stays 10.0; one at 11.0 passes and
        // sets lapse to 11.0. Because lapse starts at 0, any request made before Time.time reaches
        // 1.0 is refused.
        if ( Time.time - lapse < Length )
        {
            messageWnd.Message(TextManager.Instance.GetValue(TextType.DeckSender_CheckFrequency), MessageWnd.Type.Ok);
            return false;
        }
        
        lapse = Time.time;
        
        return true;
    }
    
	/// <summary>
	/// Adds the types.
	/// </summary>
	/// <returns><c>true</c>, if types was added, <c>false</c> otherwise.</returns>
	/// <param name="grid">Grid.</param>
	/// <param name="types">Types.</param>
    private bool AddTypes(Transform grid, ref Dictionary<int, int> types)
    {
        if ( grid == null )
        {
            CLog.Instance.ErrorLog(1);
            return false;
        }
        
        // cardItem is cleared on every call, so it reflects only the grid just read.
        cardItem.Clear();
        
        foreach ( Transform child in grid )
        {
            // GetComponentInChildren lets the CardItem sit on the child itself or anywhere below
            // it.
            CardItem card = child.GetComponentInChildren<CardItem>();
            if ( card == null )
            {
                continue;
            }
            
            // Slots with type None are skipped, and when a type repeats, only the first occurrence
            // and its quantity are kept.
            if ( card.TheType == Identifier.Type.None )
            {
                continue;
            }
            
            if ( types.ContainsKey((int)card.TheType) )
            {
                continue;
            }

            cardItem.Add(card);                
            types.Add((int)card.TheType, card.GetQuantity());
        }

        // A grid with no real cards returns false, so neither Make nor Renew ever goes ahead with
        // an empty deck.
        if ( cardItem.Count == 0 )
        {
           return false;
        }
        
        cardItem.Sort(CardItem.SortHighMana);
        
        return true;
    }
    
	/// <summary>
	/// Sends the make.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="cardDatas">Card datas.</param>
	/// <param name="id">Identifier.</param>
    private void SendMake(string name, IList<CardData> cardDatas, int id)
    {
        if ( sendActionManager == null )
        {
            CLog.Instance.ErrorLog();
            return;
        }
        
        // Arguments are added in the order name, card count, then each CardData, and Do is then
        // called with ClientDeckMake.
        sendActionManager.AddArgument(name);
        sendActionManager.AddArgument(cardDatas.Count);
        foreach ( CardData cardData in cardDatas )
        {
            sendActionManager.AddArgument(cardData);                    
        }
        
        sendActionManager.Do(ClientPacketID.ClientDeckMake);
    }
    
	/// <summary>
	/// Renew the specified grid, id and name.
	/// </summary>
	/// <param name="grid">Grid.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="name">Name.</param>
	/// <param name="prevhighManaName">Prevhigh mana name.</param>
    public bool Renew(Transform grid, int id, string name, string prevhighManaName)
    {
        if ( userManager == null )
        {
            CLog.Instance.ErrorLog(1);
            return false;
        }

        if ( messageWnd == null )
        {
            CLog.Instance.ErrorLog(2);
            return false;
        }
        
        if ( myCardWnd == null )
        {
            CLog.Instance.ErrorLog(4);
            return false;
        }
                
        Dictionary<int, int> types = new Dictionary<int, int>();
        if ( !AddTypes(grid, ref types) )
        {
            return false;
        } 
        
        // If the deck with this id already has this name and the same type-to-quantity map,
        // nothing about the deck is sent; only the selected deck id goes out through MyCardWnd.
        IList<DeckData> theData = userManager.Deck.GetDatas(userManager.MyAccount);
        if ( IsNameEqual(id, name, theData) )
        {
            IDictionary<int, int> currentTypes = userManager.Deck.GetTypes(userManager.MyAccount, id);
            if ( IsEqual(currentTypes, types) )
            {
                myCardWnd.SendSelectedDeckId(id);
                
                return true;
            }
        }
        
        // A deck still carrying the previous high-mana name is renamed to the new first card.
        // Example: if prevhighManaName is "A" and cardItem[0] is now "B", the name becomes "B". A
        // name that differs from prevhighManaName is kept.
        if ( name.Equals(prevhighManaName) )
        {
            if ( !name.Equals(cardItem[0].TheCardName) )
            {
               name = cardItem[0].TheCardName;
            }
        }
        
        // SetReserve records the change locally, and GetReserveCardDatas then reads it back as the
        // CardData list to send.
        if ( !userManager.Deck.SetReserve(userManager.MyAccount, id, name, types) )
        {
            messageWnd.Message(TextManager.Instance.GetValue(TextType.DeckSender_Renew), MessageWnd.Type.Ok);
            return false;
        }
        
        IList<CardData> reserveTheData = userManager.Deck.GetReserveCardDatas(userManager.MyAccount);
        if ( reserveTheData == null )
        {
            CLog.Instance.ErrorLog(5);
            return false;
        }
              
        if ( !CheckFrequency() )
        {
            return false;
        }
        
        SendRenew(id, name, reserveTheData);
        
        // On a successful send, the renewed deck also becomes the selected deck.
        myCardWnd.SendSelectedDeckId(id);
        
        return true;
    }
    
	/// <summary>
	/// Determines whether this instance is name equal the specified theId theName datas.
	/// </summary>
	/// <returns><c>true</c> if this instance is name equal the specified theId theName datas; otherwise, <c>false</c>.</returns>
	/// <param name="theId">The identifier.</param>
	/// <param name="theName">The name.</param>
	/// <param name="datas">Datas.</param>
    private bool IsNameEqual(int theId, string theName, IList<DeckData> datas)
    {
        if ( datas == null )
        {
            CLog.Instance.ErrorLog();
            return false;
        }
        
        // Only the entry with the same id counts, so an id that is absent gives false even if
        // another deck has the name.
        foreach ( DeckData data in datas )
        {
            if ( data.Id != theId )
            {
                continue;
            }
            
            if ( data.Name.Equals(theName) )
            {
                return true;
            }
        }
        
        return false;        
    }
    
	/// <summary>
	/// Determines whether this instance is equal the specified currentTypes newTypes.
	/// </summary>
	/// <returns><c>true</c> if this instance is equal the specified currentTypes newTypes; otherwise, <c>false</c>.</returns>
	/// <param name="currentTypes">Current types.</param>
	/// <param name="newTypes">New types.</param>
    private bool IsEqual(IDictionary<int, int> currentTypes, IDictionary<int, int> newTypes)
    {
        if ( currentTypes == null || newTypes == null )
        {
            return false;
        }
        
        // Equal counts, plus every key of currentTypes being found in newTypes with the same
        // value, prove the two maps equal. Example: {1:2, 4:1} and {4:1, 1:2} are equal; {1:2} and
        // {1:3} are not.
        if ( currentTypes.Count != newTypes.Count )
        {
            return false;
        }
        
        foreach( KeyValuePair<int, int> currentType in currentTypes )
        {
            if ( !newTypes.ContainsKey(currentType.Key) )
            {
                return false;
            }
            
            if ( currentType.Value != newTypes[currentType.Key] )
            {
                return false;
            }
        }
        
        return true;
    }
    
	/// <summary>
	/// Sends the renew.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="name">Name.</param>
	/// <param name="cardDatas">Card datas.</param>
    private void SendRenew(int id, string name, IList<CardData> cardDatas)
    {
        if ( sendActionManager == null )
        {
            CLog.Instance.ErrorLog();
            return;
        }
        
        // Arguments are added in the order id, name, card count, then each CardData, before Do
        // with ClientDeckUpdate.
        sendActionManager.AddArgument(id);
        sendActionManager.AddArgument(name);
        sendActionManager.AddArgument(cardDatas.Count);
        foreach ( CardData cardData in cardDatas )
        {
            sendActionManager.AddArgument(cardData);                    
        }
        
        sendActionManager.Do(ClientPacketID.ClientDeckUpdate);
    }
    
	/// <summary>
	/// Remove the specified grid.
	/// </summary>
	/// <param name="grid">Grid.</param>
    public bool Remove(Transform grid)
    {
        if ( userManager == null || myCardWnd == null || messageWnd == null || grid == null )
        {
            CLog.Instance.ErrorLog(1);
            return false;
        }
        
        if ( !CheckFrequency() )
        {
            return false;
        }
        
        // id ends as the DeckId of the last Selected item, or 0 if none is selected. prevId ends
        // as the DeckId of the last unselected item in the whole grid. Example: for items 7
        // unselected, 4 selected and 2 unselected, id is 4 and prevId is 2.
        int id           = 0;
        int prevId = int.MaxValue;
        foreach ( Transform child in grid )
        {
           DeckItem deckItem = child.GetComponent<DeckItem>();
           if ( deckItem == null )
           {
              CLog.Instance.ErrorLog(2);
              continue;
           }
           
           if ( !deckItem.Selected )
           {
              prevId = deckItem.DeckId;
              continue;
           }
           
           id = deckItem.DeckId;
        }
 
        SendRemove(id);
        
        // When the deleted deck was the player's selected deck and another deck exists, selection
        // moves to prevId.
        if ( prevId != int.MaxValue && id == userManager.Player.GetSelectDeckId(userManager.MyAccount) )
        {
            myCardWnd.SendSelectedDeckId(prevId); 
        }
        
        return true;
    }
    
	/// <summary>
	/// Sends the remove.
	/// </summary>
	/// <param name="id">Identifier.</param>
    private void SendRemove(int id)
    {
        if ( sendActionManager == null )
        {
            CLog.Instance.ErrorLog();
            return;
        }
        
        // The delete request carries only the deck id.
        sendActionManager.AddArgument(id);
        sendActionManager.Do(ClientPacketID.ClientDeckDelete);
    }
}
