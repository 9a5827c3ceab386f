/*
 * Routes card operations to the Card object of the user with the given account, found in the
 * dictionary passed to Init. If Init has not run or the account is missing, each method logs an
 * error and returns false, null or nothing. Callers must therefore check GetTypes and GetDatas for
 * null.
 */
using System.Collections.Generic;

public class UserCard
{
    private Dictionary<int, User> users = null;

    public UserCard()
    {

    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public bool Add(int theAccount, int theId ,int theType)
    {
        if(users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheCard.Add(theId, theType);
    }

    public IDictionary<int, int> GetTypes(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheCard.GetTypes();
    }

    public IList<CardData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheCard.GetDatas();
    }

    public void Remove(int theAccount, int theId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheCard.Remove(theId);
    }
}
