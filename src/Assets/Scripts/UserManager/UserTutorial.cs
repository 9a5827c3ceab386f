/*
 * Tracks, per account in the shared User dictionary, how far the ranking and roulette tutorials
 * have gone as Tutorial.Type values. Each tutorial has a setter and getter pair; both log an error
 * and return early when Init was not called or the account is unknown.
 */
using System.Collections.Generic;

public class UserTutorial
{
    Dictionary<int, User> users;

    public UserTutorial()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// 랭킹 튜토리얼 진행 여부
    /// </summary>
    public void SetRanking(int theAccount, Tutorial.Type theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheTutorial.Ranking = theType;
    }

    public Tutorial.Type GetRanking(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // Falling back to Complete means this getter never reports the tutorial as pending for
            // an account it cannot find.
            return Tutorial.Type.Complete;
        }

        return users[theAccount].TheTutorial.Ranking;
    }

    /// <summary>
    /// 룰렛 튜토리얼 진행 여부
    /// </summary>
    public void SetRoulette(int theAccount, Tutorial.Type theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheTutorial.Roulette = theType;
    }

    public Tutorial.Type GetRoulette(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // Same Complete fallback as the ranking getter.
            return Tutorial.Type.Complete;
        }

        return users[theAccount].TheTutorial.Roulette;
    }
}
