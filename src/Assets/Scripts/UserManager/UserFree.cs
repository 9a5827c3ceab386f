/*
 * Reads and writes the per-account Free.Type stored in User.TheFree.Shop, through a user
 * dictionary that Init supplies.
 */
using System.Collections.Generic;

public class UserFree
{
    Dictionary<int, User> users;

    public UserFree()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// 상점먼저보게한다
    /// </summary>
    public void Set(int theAccount, Free.Type theShop)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheFree.Shop = theShop;
    }

    /// <summary>
    /// 상점먼저보도록 체크
    /// </summary>
    public Free.Type Shop(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // An unknown account, or a call before Init, yields Accept rather than a stored value,
            // so callers get the same answer as for a user really set to Accept.
            return Free.Type.Accept;
        }

        return users[theAccount].TheFree.Shop;
    }
}
