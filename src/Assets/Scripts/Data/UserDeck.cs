/*
 * Routes deck operations to the Deck of the user with the given account, and builds new decks from
 * a request that maps card types to counts. Make and SetReserve run the same check: the name must
 * not be empty, and the counts must resolve to exactly 24 of the user's own cards, with no type
 * more than twice. Only then is the deck added or stored as the reserve. A missing user or an
 * uninitialized dictionary logs an error and returns false, null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class UserDeck
{
    private Dictionary<int, User> users = null;
    /// <summary>
    /// Scratch list reused by MakeDeck and SetReserve. Each clears it first, so its contents always
    /// come from the latest call.
    /// </summary>
    private List<CardData> newCardDatas = new List<CardData>();

    public UserDeck()
    {

    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }
    public bool Add(int theAccount, int theId, string theName, IList<CardData> theCardDatas)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheDeck.Add(theId, theName, theCardDatas);
    }

    public IList<DeckData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheDeck.GetDatas();
    }

    public IDictionary<int, int> GetTypes(int theAccount, int theId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheDeck.GetTypes(theId);
    }

    public bool Make(int theAccount, string theName, IDictionary<int, int> theTypes)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        // The user's own card list is the pool from which the deck's cards are picked.
        return MakeDeck(users[theAccount].TheDeck, theName, theTypes, users[theAccount].TheCard.GetDatas());
    }

    protected bool MakeDeck(Deck theDeck, string theName, IDictionary<int, int>  theTypes, IList<CardData> theCardDatas)
    {
        newCardDatas.Clear();

        if (string.IsNullOrEmpty(theName))
        {
            return false;
        }

        if (!TypesToCardDatas(theTypes, theCardDatas, ref newCardDatas))
        {
            return false;
        }

        // The new deck is added under id int.MaxValue; if Deck.Add returns false, the whole call
        // fails.
        if (!theDeck.Add(int.MaxValue, theName, newCardDatas))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// theTypes maps card type to copy count. Example: twelve types at 2 copies each pass both
    /// checks with a sum of 24, while any count of 3, or a sum of 23, fails before any card is
    /// picked.
    /// </summary>
    private bool TypesToCardDatas(IDictionary<int, int> theTypes, IList<CardData> theCardDatas, ref List<CardData> theNewCardDatas)
    {
        int wSum = 0;
        foreach (var wKeyValue in theTypes)
        {
            wSum += wKeyValue.Value;
        }
        
        if (wSum != 24)
        {
            return false;
        }

        foreach (var wKeyValue in theTypes)
        {
            if (wKeyValue.Value > 2)
            {
                return false;
            }
        }

        // Works on a reversed copy, so the user's list is left untouched and cards are taken from
        // its end first.
        List<CardData>  wTempCards = new List<CardData>(theCardDatas);
        wTempCards.Reverse();

        foreach (var wKeyValue in theTypes)
        {
            for (int i = 0; i < wKeyValue.Value; i++)
            {
                foreach (var wData in wTempCards)
                {
                    if (wKeyValue.Key != wData.Type)
                    {
                        continue;
                    }
                    theNewCardDatas.Add(wData);
                    // Removing the picked card stops it from being picked again for the next copy.
                    // The break leaves the loop right after the removal, so the enumeration does
                    // not continue over the changed list.
                    wTempCards.Remove(wData);
                    break;
                }
            }
            
        }

        // Catches a shortfall. If the user owns only one card of a type requested twice, only one
        // card is added and the total falls to 23.
        if (theNewCardDatas.Count != 24)
        {
            return false;
        }

        theNewCardDatas.Sort(Deck.DescendingSort);
        return true;

    }

    public void Remove(int theAccount, int theId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheDeck.Remove(theId);
    }

    public void SetEmptyId(int theAccount, int theId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheDeck.SetEmptyId(theId);
    }

    /// <summary>
    /// Runs the same checks as Make, but stores the cards through Deck.SetReserve under the given
    /// id instead of adding a new deck.
    /// </summary>
    public bool SetReserve(int theAccount, int theId, string theName, IDictionary<int, int> theTypes)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return SetReserve(users[theAccount].TheDeck, theId, theName, theTypes, users[theAccount].TheCard.GetDatas());
    }

    private bool SetReserve(Deck theDeck, int theId, string theName, IDictionary<int, int> theTypes, IList<CardData> theCardDatas)
    {
        newCardDatas.Clear();

        if (string.IsNullOrEmpty(theName))
        {
            return false;
        }

        if (!TypesToCardDatas(theTypes, theCardDatas, ref newCardDatas))
        {
            return false;
        }

        if (!theDeck.SetReserve(theId, theName, newCardDatas))
        {
            return false;
        }

        return true;
    }

    public  IList<CardData> GetReserveCardDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheDeck.GetReserveCardDatas();
    }

    public void ClearReserve(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheDeck.ClearReserve();
    }

    public void ReserveMoveAdd(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheDeck.ReserveMoveAdd();
    }

    public string Find(int theAccount, int theCardId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // An unknown account gives an empty string rather than null.
            return string.Empty;
        }

        return users[theAccount].TheDeck.Find(theCardId);
    }
}
