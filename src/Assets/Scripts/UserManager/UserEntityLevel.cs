/*
 * Routes entity-level reads and writes for one account to that account's User.TheEntityLevel,
 * finding the User in a dictionary passed in through Init. Init must run first. Until then, and
 * for any account not in the dictionary, each method logs an error and returns false or null
 * instead of throwing.
 */
using System.Collections.Generic;

public class UserEntityLevel
{
    /// <summary>
    /// Holds the reference passed to Init, not a copy, so users added to or removed from that
    /// dictionary elsewhere show up here at once.
    /// </summary>
    Dictionary<int, User> users;

    public UserEntityLevel()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public bool Add(int theAccount, int theId, int theType, int theLevel, int theExp)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheEntityLevel.Add(theId, theType, theLevel, theExp);
    }

    public List<EntityLevelData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheEntityLevel.GetDatas();
    }

    public bool Set(int theAccount, int theType, int theLevel, int theExp)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheEntityLevel.Set(theType, theLevel, theExp);
    }

    public EntityLevelData FindData(int theAccount, int theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheEntityLevel.FindData(theType);
    }
}
