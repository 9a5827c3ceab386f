/*
 * Reads and writes each account's rotation shop state (date, purchase count, three card types) on
 * the User objects in a dictionary handed over by Init. The class keeps no shop data of its own:
 * it holds the caller's dictionary reference, so changes made here show up for every other holder
 * of that dictionary. Init must come first; before it, or for an account not in the dictionary,
 * every method logs an error and either changes nothing or returns 0.
 */
using System.Collections.Generic;

public class UserRotationShop
{
    Dictionary<int, User> users;

    public UserRotationShop()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        // Stores the reference, not a copy; passing null sends every later call down the error
        // path.
        users = theUsers;
    }

    /// <summary>
    /// 로테이션 상점 정보 (갱신일, 구매 수, 카드 종류 3개)
    /// </summary>
    public void Set(int theAccount, int theDate, int thePurchaseNumber, int theType1, int theType2, int theType3)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // All five fields are overwritten together, with no range check on the date, count or card
        // types.
        users[theAccount].TheRotationShop.Date = theDate;
        users[theAccount].TheRotationShop.PurchaseNumber = thePurchaseNumber;
        users[theAccount].TheRotationShop.Type1 = theType1;
        users[theAccount].TheRotationShop.Type2 = theType2;
        users[theAccount].TheRotationShop.Type3 = theType3;
    }

    public void AddPurchaseNumber(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheRotationShop.AddPurchaseNumber();
    }

    public int PurchaseNumber(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // A 0 returned here cannot be told apart from a stored count of 0; the same holds for
            // the three type getters below.
            return 0;
        }

        return users[theAccount].TheRotationShop.PurchaseNumber;
    }

    public int Type1(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].TheRotationShop.Type1;
    }

    public int Type2(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].TheRotationShop.Type2;
    }

    public int Type3(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].TheRotationShop.Type3;
    }
}
