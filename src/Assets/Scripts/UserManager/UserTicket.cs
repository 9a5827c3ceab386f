/*
 * Stores and returns each account's ticket data (product, start, end and remaining days) on the
 * User objects in the dictionary passed to Init. Calls made before Init, or for an account the
 * dictionary lacks, log an error and change nothing or return 0.
 */
using System.Collections.Generic;

public class UserTicket
{
    Dictionary<int, User> users;

    public UserTicket()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// 정액권 정보 (상품 번호, 구매일, 종료일, 남은 일수)
    /// </summary>
    public void Set(int theAccount, int theProductId, int theDate, int theEndDate, int theRestDate)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheTicket.ProductID = theProductId;
        users[theAccount].TheTicket.Date = theDate;
        users[theAccount].TheTicket.EndDate = theEndDate;
        // RestDate is stored as given, not worked out from Date and EndDate; those two have no
        // getter in this class.
        users[theAccount].TheTicket.RestDate = theRestDate;
    }

    /// <summary>
    /// 사용 중인 정액권 상품 번호. 없으면 0
    /// </summary>
    public int ProductID(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // An unknown account yields 0, the same value that means no ticket, so this error
            // reads to callers as having none.
            return 0;
        }

        return users[theAccount].TheTicket.ProductID;
    }

    /// <summary>
    /// 정액권 남은 일수
    /// </summary>
    public int RestDate(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return 0;
        }

        return users[theAccount].TheTicket.RestDate;
    }
}
