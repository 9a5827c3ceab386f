/*
 * Stores an account's level and experience in User.TheLevel and, on each Set, reports level-based
 * achievement progress through UnityEngine.Social. As in the other wrappers, the user dictionary
 * comes from Init, and a missing account is logged and answered with a default.
 */
using System.Collections.Generic;

public class UserLevel
{
    Dictionary<int, User> users;

    public UserLevel()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public void Set(int theAccount, int theLevel, int theExp)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheLevel.TheLevel = theLevel;
        users[theAccount].TheLevel.Exp = theExp;
        // Reporting runs after the values are stored and on every Set call, whether or not the
        // level actually changed.
        SetGoogleAchieveMent(theLevel);
    }

    void SetGoogleAchieveMent(int theLevel)
    {
        const int level5 = 5;
        const int level10 = 10;
        const int level15 = 15;
        const int level20 = 20;

        // The checks are cumulative. Level 12 passes the 5 and 10 checks, reporting LEVEL_5 at
        // 100, LEVEL_10 at 0, then LEVEL_10 at 100 and LEVEL_15 at 0. Below level 5 nothing is
        // reported.
        if (theLevel >= level5)
        {
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_5", 100.0, (bool success) => { });
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_10", 0.0, (bool success) => { });
        }
        if (theLevel >= level10)
        {
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_10", 100.0, (bool success) => { });
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_15", 0.0, (bool success) => { });
        }
        if (theLevel >= level15)
        {
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_15", 100.0, (bool success) => { });
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_20", 0.0, (bool success) => { });
        }
        if (theLevel >= level20)
            UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_20", 100.0, (bool success) => { });
    }

    public int Exp(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].TheLevel.Exp;
    }

    public int Level(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // An unknown account reads as level 1, not 0, while Exp falls back to 0.
            return 1;
        }

        return users[theAccount].TheLevel.TheLevel;
    }
}
