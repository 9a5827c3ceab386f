/*
 * Forwards gift-list operations for an account to User.ThePresent, using the user dictionary set
 * through Init. A missing account, or a call before Init, is logged. In that case Add returns
 * false, GetDatas returns null, and Remove does nothing.
 */
using System.Collections.Generic;

public class UserPresent
{
    Dictionary<int, User> users;
    public UserPresent()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public bool Add(int theAccount, int theId, string theSendNickname, int theType, int theSubType, int theQuantity, int theTextType, System.DateTime thelimitDate)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        // All seven values, including the sender nickname and limit date, are passed on unchanged;
        // nothing here checks them.
        return users[theAccount].ThePresent.Add(theId, theSendNickname, theType, theSubType, theQuantity, theTextType, thelimitDate);
    }

    public IList<PresentData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].ThePresent.GetDatas();
    }

    public void Remove(int theAccount, int theId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].ThePresent.Remove(theId);
    }
}
