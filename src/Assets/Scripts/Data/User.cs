/// <summary>
/// Holds everything known about one user: account, name, team, mana, connection state, turn order,
/// nation and match reservation, plus one instance of each per-user data class. The sub-objects are
/// created with the User and exposed through get-only properties. A User therefore keeps the same
/// Card, Deck, Quest and other objects for its whole lifetime, while callers change their contents.
/// UserCard, UserDeck and UserAppReview look a User up by account in a shared dictionary and work
/// on these sub-objects.
/// </summary>
public class User
{

    /// <summary>
    /// Steps from account authentication through room wait, card type loading, ready, game start
    /// and game end; StateNone (0) is the default.
    /// </summary>
    public enum State : int
    {
        StateNone = 0,
        StateConnect,  //계정인증.
        StateConnectComplete,//계정인증. 완료
        StateRoom, // 방대기
        StateLoadCardTypes, //카드종류 불러오는 중.
        StateReady, //준비완료
        StateGame, //게임시작
        StateGameResult //게임끝남
    }

    /// <summary>
    /// Which side moves first; None (0) is the default until a turn order is assigned.
    /// </summary>
    public enum TurnOrder : int
    {
        None = 0,
        First = 1, 
        Second = 2 
    }

    private int account;
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    private string name = string.Empty;
    private Identifier.Team team;
    private int mana;
    private State state;
    private TurnOrder turnOrder;
    private int nation;
    private bool reserveMatch;

    /// <summary>
    /// Each sub-object is created here and its field is never reassigned, so the The... getters
    /// never return null.
    /// </summary>
    private Card card = new Card();
    private Deck deck = new Deck();
    private Player player = new Player();
    private Leader leader = new Leader();
    private Rank rank = new Rank();
    private Level level = new Level();
    private Present present = new Present();
    private EntityLevel entityLevel = new EntityLevel();
    private Quest quest = new Quest();
    private Ticket ticket = new Ticket();
    private LimitedProduct limitedProduct = new LimitedProduct();
    private Roulette roulette = new Roulette();
    private AppReview appReview = new AppReview();
    private Free free = new Free();
    private RotationShop rotationShop = new RotationShop();
    private Friends friends = new Friends();
    private Tutorial tutorial = new Tutorial();
    public User()
    {

    }
    
    public int Account
    {
        get
        {
            return account;
        }
        set
        {
            account = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public Identifier.Team Team
    {
        get
        {
            return team;
        }
        set
        {
            team = value;
        }
    }

    public int Mana
    {
        get
        {
            return mana;
        }
        set
        {
            mana = value;
        }
    }

    public State TheState
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }

    public TurnOrder TheTurnOrder
    {
        get
        {
            return turnOrder;
        }
        set
        {
            turnOrder = value;
        }
    }

    public int Nation
    {
        get
        {
            return nation;
        }
        set
        {
            nation = value;
        }
    }

    public bool ReserveMatch
    {
        get
        {
            return reserveMatch;
        }
        set
        {
            reserveMatch = value;
        }
    }

    /// <summary>
    /// Get-only: the reference cannot be swapped, but the cards behind it change through Card's own
    /// methods.
    /// </summary>
    public Card TheCard
    {
        get
        {
            return card;
        }
    }

    public Deck TheDeck
    {
        get
        {
            return deck;
        }
    }

    public Player ThePlayer
    {
        get
        {
            return player;
        }
    }

    public Leader TheLeader
    {
        get
        {
            return leader;
        }
    }

    public Rank TheRank
    {
        get
        {
            return rank;
        }
    }

    public Level TheLevel
    {
        get
        {
            return level;
        }
    }

    public Present ThePresent
    {
        get
        {
            return present;
        }
    }

    public EntityLevel TheEntityLevel
    {
        get
        {
            return entityLevel;
        }
    }
    public Quest TheQuest
    {
        get
        {
            return quest;
        }
    }

    public Ticket TheTicket
    {
        get
        {
            return ticket;
        }
    }

    public LimitedProduct TheLimitedProduct
    {
        get
        {
            return limitedProduct;
        }
    }
    
    public Roulette TheRoulette
    {
        get
        {
            return roulette;
        }
    }

    public AppReview TheAppReview
    {
        get
        {
            return appReview;
        }
    }

    public Free TheFree
    {
        get
        {
            return free;
        }
    }

    public RotationShop TheRotationShop
    {
        get
        {
            return rotationShop;
        }
    }

    public Friends TheFriends
    {
        get
        {
            return friends;
        }
    }

    public Tutorial TheTutorial
    {
        get
        {
            return tutorial;
        }
    }

}
