/*
 * Owns the dictionary of User objects keyed by account, plus the per-topic wrapper objects that
 * read and write parts of those users. Init passes the same dictionary to every wrapper, so
 * accounts added or removed here are seen at once by wrappers that keep it, such as UserPlayer and
 * UserLevel. Init is not a Unity callback and has to be called explicitly; until then those
 * wrappers hold a null dictionary and only log errors. The class also keeps the local and opposing
 * account numbers and exposes fields stored directly on User, such as name, mana, state, team,
 * turn order, nation and the reserve-match flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserManager : MonoBehaviour
{
    /// <summary>
    /// Upper bound applied by both AddMana and SetMana.
    /// </summary>
    public const int MaxMana = 10;

    /// <summary>
    /// These are plain account numbers; nothing checks them against the dictionary when they are
    /// set.
    /// </summary>
    int myAccount = 0;
    int opponentAccount = 0;
    /// <summary>
    /// Created together with the component, so this class's own methods need no null check, unlike
    /// the wrappers, whose reference stays null until Init.
    /// </summary>
    Dictionary<int, User> users = new Dictionary<int, User>();

    UserCard userCard = new UserCard();
    UserDeck userDeck = new UserDeck();
    UserPlayer userPlayer = new UserPlayer();
    UserLeader userLeader = new UserLeader();
    UserRank userRank = new UserRank();
    UserLevel userLevel = new UserLevel();
    UserPresent userPresent = new UserPresent();
    UserEntityLevel userEntityLevel = new UserEntityLevel();
    UserQuest userQuest = new UserQuest();
    UserTicket userTicket = new UserTicket();
    UserLimitedProduct userLimitedProduct = new UserLimitedProduct();
    UserRoulette userRoulette = new UserRoulette();
    UserAppReview userAppReview = new UserAppReview();
    UserFree userFree = new UserFree();
    UserRotationShop userRotationShop = new UserRotationShop();
    UserFriends userFriends = new UserFriends();
    UserTutorial userTutorial = new UserTutorial();

    public int MyAccount { get { return myAccount; } set { myAccount = value; } }
    public int OpponentAccount { get { return opponentAccount; } set { opponentAccount = value; } }
    public UserCard Card { get { return userCard; } }
    public UserDeck Deck { get { return userDeck; } }
    public UserPlayer Player { get { return userPlayer; } }
    public UserLeader Leader { get { return userLeader; } }
    public UserRank Rank { get { return userRank; } }
    public UserLevel Level { get { return userLevel; } }
    public UserPresent Present { get { return userPresent; } }
    public UserEntityLevel EntityLevel { get { return userEntityLevel; } }
    public UserQuest Quest { get { return userQuest; } }
    public UserTicket Ticket { get { return userTicket; } }
    public UserLimitedProduct LimitedProduct { get { return userLimitedProduct; } }
    public UserRoulette Roulette { get { return userRoulette; } }
    public UserAppReview AppReview { get { return userAppReview; } }
    public UserFree Free { get { return userFree; } }
    public UserRotationShop RotationShop { get { return userRotationShop; } }
    public UserFriends Friends { get { return userFriends; } }
    public UserTutorial Tutorial { get { return userTutorial; } }

    /// <summary>
    /// Each wrapper gets the dictionary by reference. RotationShop and Friends are reached through
    /// their properties, which return the same instances as the fields.
    /// </summary>
    public void Init()
    {
        userCard.Init(users);
        userDeck.Init(users);
        userPlayer.Init(users);
        userLeader.Init(users);
        userRank.Init(users);
        userLevel.Init(users);
        userPresent.Init(users);
        userQuest.Init(users);
        userEntityLevel.Init(users);
        userTicket.Init(users);
        userLimitedProduct.Init(users);
        userRoulette.Init(users);
        userAppReview.Init(users);
        userFree.Init(users);
        RotationShop.Init(users);
        Friends.Init(users);
        userTutorial.Init(users);
    }

    /// <summary>
    /// A duplicate account is logged and the existing User is kept unchanged. Otherwise a new User
    /// is created with only Account set.
    /// </summary>
    public void Add(int theAccount)
    {
        if (users.ContainsKey(theAccount) == true)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        User user = new User();
        user.Account = theAccount;
        users.Add(theAccount, user);
    }

    /// <summary>
    /// Removing the entry also drops the User from wrappers sharing this dictionary; wrappers such
    /// as UserPlayer then log the account as missing.
    /// </summary>
    public void Remove(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users.Remove(theAccount);
    }

    /// <summary>
    /// Returns an empty string for an unknown account, the same value a User with an empty Name
    /// would give.
    /// </summary>
    public string GetName(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return string.Empty;
        }

        return users[theAccount].Name;
    }

    public void SetName(int theAccount, string theName)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].Name = theName;
    }

    public void AddMana(int theAccount, int theMana)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // The value is added first and then capped. Mana 8 plus 5 gives 13, which is stored as
        // MaxMana, 10. There is no lower bound, so a negative theMana can take mana below zero.
        users[theAccount].Mana += theMana;
        if (users[theAccount].Mana > MaxMana)
            users[theAccount].Mana = MaxMana;
    }

    public void SetMana(int theAccount, int theMana)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Same cap as AddMana: 15 becomes 10, while values at or below 10, negatives included, are
        // stored as given.
        users[theAccount].Mana = theMana;
        if (users[theAccount].Mana > MaxMana)
            users[theAccount].Mana = MaxMana;
    }

    public int GetMana(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].Mana;
    }

    /// <summary>
    /// Missing accounts read as StateNone here, and as Team.None, TurnOrder.None, nation 0 and
    /// reserve-match false in the getters that follow.
    /// </summary>
    public User.State GetState(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return User.State.StateNone;
        }

        return users[theAccount].TheState;
    }

    public void SetState(int theAccount, User.State theState)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // No transition check is made; any User.State value replaces the current one.
        users[theAccount].TheState = theState;
    }

    public Identifier.Team GetTeam(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return Identifier.Team.None;
        }

        return users[theAccount].Team;
    }

    public void SetTeam(int theAccount, Identifier.Team theTeam)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].Team = theTeam;
    }

    public void SetTurnOrder(int theAccount, User.TurnOrder theTurnOrder)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheTurnOrder = theTurnOrder;
    }

    public User.TurnOrder GetTurnOrder(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return User.TurnOrder.None;
        }

        return users[theAccount].TheTurnOrder;
    }

    public void SetNation(int theAccount, int theNation)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // The setters here overwrite the User field directly and do not validate the value.
        users[theAccount].Nation = theNation;
    }

    public int GetNation(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].Nation;
    }

    /// <summary>
    /// The flag is only stored and returned; nothing in this class acts on it.
    /// </summary>
    public void SetReserveMatch(int theAccount, bool theReserveMatch)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ReserveMatch = theReserveMatch;
    }

    public bool GetReserveMatch(int theAccount)
    {
        if (users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].ReserveMatch;
    }
}
