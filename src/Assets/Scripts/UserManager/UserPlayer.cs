/*
 * Reads and writes the currency and progress fields of each account's User.ThePlayer, through a
 * user dictionary that Init supplies. Every method first checks that Init has run and that the
 * account exists. If not, it logs an error and either returns without changing anything or returns
 * 0 or a None enum value. Set loads all fields at once, while the single-field setters and Add
 * methods change one value. Setting the training level by either path can report an achievement to
 * UnityEngine.Social.
 */
using System.Collections.Generic;

public class UserPlayer
{
    Dictionary<int, User> users;

    public UserPlayer()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// Writes all eight fields in one call, then runs the same training achievement check as
    /// SetTrainingLevel, so both paths report it.
    /// </summary>
    public void Set(int theAccount, int theGem, int theGold, int theFragment, int theSelectDeckId, int theSelectLeaderId, int theTrainingLevel, int theChallengeLevel, int theTutorialStage)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePlayer.Gem = theGem;
        users[theAccount].ThePlayer.Gold = theGold;
        users[theAccount].ThePlayer.Fragment = theFragment;
        users[theAccount].ThePlayer.SelectDeckId = theSelectDeckId;
        users[theAccount].ThePlayer.SelectLeaderId = theSelectLeaderId;
        users[theAccount].ThePlayer.TheTrainingLevel = theTrainingLevel;
        users[theAccount].ThePlayer.TheChallengeLevel = theChallengeLevel;
        users[theAccount].ThePlayer.TheTutorialStage = theTutorialStage;
        // The report fires whenever the stored level is 3 or more, on every call, not only when
        // the level first reaches 3. At level 2 nothing is sent.
        if(users[theAccount].ThePlayer.TheTrainingLevel >= 3)
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_TRAINING", 100.0, (bool success) => { });
    }

    public void AddGem(int theAccount, int add)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Add methods apply the signed delta with no bounds. A negative add lowers the balance,
        // and nothing here stops it from going below zero.
        users[theAccount].ThePlayer.Gem += add;
    }

    public void SetGem(int theAccount, int theGem)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Overwrites the balance outright, unlike AddGem, and applies no limit.
        users[theAccount].ThePlayer.Gem = theGem;
    }

    public int GetGem(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // Zero for an unknown account is also what an empty balance returns, so a 0 result
            // does not prove the account exists.
            return 0;
        }

        return users[theAccount].ThePlayer.Gem;
    }

    public void AddGold(int theAccount, int add)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Same unbounded signed addition as AddGem, applied to Gold.
        users[theAccount].ThePlayer.Gold += add;
    }

    public int GetGold(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].ThePlayer.Gold;
    }

    public void SetGold(int theAccount, int theGold)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePlayer.Gold = theGold;
    }

    public void SetFragment(int theAccount, int fragment)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePlayer.Fragment = fragment;
    }

    public void AddFragment(int theAccount, int add)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Same unbounded signed addition as AddGem, applied to Fragment.
        users[theAccount].ThePlayer.Fragment += add;
    }

    public int GetFragment(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].ThePlayer.Fragment;
    }

    public void SetSelectDeckId(int theAccount, int theSelectDeckId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Stored as given; the id is not checked against the account's decks here.
        users[theAccount].ThePlayer.SelectDeckId = theSelectDeckId;
    }

    public int GetSelectDeckId(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].ThePlayer.SelectDeckId;
    }

    public void SetSelectLeaderId(int theAccount, int theSelectLeaderId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Only the id is stored here; UserLeader.GetSelectType later reads it from ThePlayer to
        // look up that leader's type.
        users[theAccount].ThePlayer.SelectLeaderId = theSelectLeaderId;
    }

    public int GetSelectLeaderId(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].ThePlayer.SelectLeaderId;
    }

    public void SetTrainingLevel(int theAccount, int theTrainingLevel)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePlayer.TheTrainingLevel = theTrainingLevel;
        // Same threshold as Set: a training level of 3 or more reports the achievement at 100 on
        // every call.
        if (users[theAccount].ThePlayer.TheTrainingLevel >= 3)
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_TRAINING", 100.0, (bool success) => { });
    }

    public int GetTrainingLevel(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].ThePlayer.TheTrainingLevel;
    }

    public void SetChallengeLevel(int theAccount, int theChallengeLevel)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Stored as a plain int; the enum type only appears in GetChallengeLevel's cast.
        users[theAccount].ThePlayer.TheChallengeLevel = theChallengeLevel;
    }

    public Challenge.ChallengeLevel GetChallengeLevel(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return Challenge.ChallengeLevel.None;
        }

        // The stored int is cast straight to the enum. A value with no matching member comes back
        // as an unnamed Challenge.ChallengeLevel, not as None.
        return (Challenge.ChallengeLevel)users[theAccount].ThePlayer.TheChallengeLevel;
    }

    public void SetTutorialStage(int theAccount, int theTutorialStage)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePlayer.TheTutorialStage = theTutorialStage;
    }

    public TutorialStage.TutorialStageType GetTutorialStage(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return TutorialStage.TutorialStageType.None;
        }

        // Same direct cast as GetChallengeLevel, giving a TutorialStageType for whatever int
        // SetTutorialStage or Set stored.
        return (TutorialStage.TutorialStageType)users[theAccount].ThePlayer.TheTutorialStage;
    }
}
