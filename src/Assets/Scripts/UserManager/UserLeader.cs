/*
 * Wraps each account's User.TheLeader, reached through a user dictionary set by Init. When Init
 * has not run or the account is missing, each method logs and then returns false, null or None.
 */
using System.Collections.Generic;

public class UserLeader
{
    Dictionary<int, User> users;

    public UserLeader()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public bool Add(int theAccount, int theId, int theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheLeader.Add(theId, theType);
    }

    public IList<LeaderData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheLeader.GetDatas();
    }

    public Identifier.Type GetSelectType(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return Identifier.Type.None;
        }

        // The selected leader id is stored on ThePlayer, not on TheLeader. So this reads it from
        // ThePlayer, asks TheLeader for that leader's type, and casts the int result to
        // Identifier.Type.
        return (Identifier.Type)users[theAccount].TheLeader.Type(users[theAccount].ThePlayer.SelectLeaderId);
    }

    public bool CheckSameLeaderType(int theAccount, int theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheLeader.CheckSameLeaderType(theType);
    }
}
