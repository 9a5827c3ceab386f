/*
 * Keeps each account's roulette reopen time on the User objects in the dictionary given to Init,
 * logging an error for calls made before Init or for unknown accounts.
 */
using System;
using System.Collections.Generic;

public class UserRoulette
{
    Dictionary<int, User> users;

    public UserRoulette()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// 룰렛을 다시 돌릴 수 있는 시간
    /// </summary>
    public void Set(int theAccount, DateTime theOpenDate)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheRoulette.OpenDate = theOpenDate;
    }

    public DateTime OpenDate(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // DateTime.MaxValue is a time that never arrives, so any check of whether it has
            // passed comes out false.
            return DateTime.MaxValue;
        }

        return users[theAccount].TheRoulette.OpenDate;
    }
}
