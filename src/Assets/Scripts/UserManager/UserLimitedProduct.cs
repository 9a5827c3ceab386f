/*
 * Tracks purchase counts per product for each account by forwarding to User.TheLimitedProduct,
 * with the user dictionary given through Init. Add and Update return the bool from that object. A
 * missing account or an uninitialised dictionary is logged and yields false, or 0 for
 * GetPurchaseNumber.
 */
using System.Collections.Generic;

public class UserLimitedProduct
{
    Dictionary<int, User> users;

    public UserLimitedProduct()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    public bool Add(int theAccount, int thePorductId, int thePurchaseNumber)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheLimitedProduct.Add(thePorductId, thePurchaseNumber);
    }

    public bool Update(int theAccount, int thePorductId, int thePurchaseNumber)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheLimitedProduct.Update(thePorductId, thePurchaseNumber);
    }

    /// <summary>
    /// 상품 번호로 구매 수량을 가져온다
    /// </summary>
    public int GetPurchaseNumber(int theAccount, int thePorductId)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // Zero here looks the same to callers as a product bought zero times, so it does not
            // show that the account was missing.
            return 0;
        }

        return users[theAccount].TheLimitedProduct.GetPurchaseNumber(thePorductId);
    }
}
