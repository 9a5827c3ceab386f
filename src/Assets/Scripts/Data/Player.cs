/// <summary>
/// Holds a player's currencies (gem, gold and fragment), the selected deck and leader ids, and
/// progress values for training, challenge and tutorial. Every value is a plain int behind a get
/// and set property with no checks, so this class does not reject negative balances or ids the
/// player does not own. User creates one Player per user and exposes it through ThePlayer, so
/// changes made through that reference are seen by everything holding the same User.
/// </summary>
public class Player
{
    private int gem;
    private int gold;
    private int fragment;
    private int selectDeckId;
    private int selectLeaderId;
    private int trainingLevel;
    private int challengeLevel;
    private int tutorialStage;

    public Player()
    {
        
    }

    public int Gem
    {
        get
        {
            return gem;
        }
        set
        {
            gem = value;
        }
    }

    public int Gold
    {
        get
        {
            return gold;
        }
        set
        {
            gold = value;
        }
    }

    public int Fragment
    {
        get
        {
            return fragment;
        }
        set
        {
            fragment = value;
        }
    }

    public int SelectDeckId
    {
        get
        {
            return selectDeckId;
        }
        set
        {
            selectDeckId = value;
        }
    }

    public int SelectLeaderId
    {
        get
        {
            return selectLeaderId;
        }
        set
        {
            selectLeaderId = value;
        }
    }

    public int TheTrainingLevel
    {
        get
        {
            return trainingLevel;
        }
        set
        {
            trainingLevel = value;
        }
    }

    public int TheChallengeLevel
    {
        get
        {
            return challengeLevel;
        }
        set
        {
            challengeLevel = value;
        }
    }

    public int TheTutorialStage
    {
        get
        {
            return tutorialStage;
        }
        set
        {
            tutorialStage = value;
        }
    }
}
