/*
 * Forwards friend-list operations for one account to that account's User.TheFriends, finding the
 * User in a dictionary shared through Init. Each method first checks that Init has run and that
 * the account exists. If not, it logs an error and returns a neutral result: false, null, 0, an
 * empty string, or nothing. The friend account, type and connect flag are passed through
 * untouched, so how they are handled is decided inside TheFriends.
 */
using System.Collections.Generic;

public class UserFriends
{
    Dictionary<int, User> users;

    public UserFriends()
    {
    }

    public void Init(Dictionary<int, User> theUsers)
    {
        users = theUsers;
    }

    /// <summary>
    /// 친구의 정보를 추가한다
    /// </summary>
    public bool Add(int theAccount, FriendsData friendsData)
    {
        // The null check on friendsData sits in the same condition as the account check, so a null
        // entry is logged and rejected before TheFriends ever sees it.
        if (users == null || users.ContainsKey(theAccount) == false || friendsData == null)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        return users[theAccount].TheFriends.Add(friendsData);
    }

    /// <summary>
    /// 친구목록을 가져온다
    /// </summary>
    public List<FriendsData> GetDatas(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return users[theAccount].TheFriends.GetDatas();
    }

    /// <summary>
    /// 해당 타입에 몇명?
    /// </summary>
    public int GetTypeAmmount(int theAccount, int theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // Zero for an unknown account is the same value a user with no friends of that type
            // would give, so a 0 does not prove the account exists.
            return 0;
        }

        return users[theAccount].TheFriends.GetTypeAmmount(theType);
    }

    /// <summary>
    /// 타입을 지정해준다?
    /// </summary>
    public void SetType(int theAccount, int theFriendAccount, int theType)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheFriends.SetType(theFriendAccount, theType);
    }


    /// <summary>
    /// 현재 연결 유무 지정
    /// </summary>
    public void SetCurrentConnect(int theAccount, int theFriendAccount, bool connect)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheFriends.SetCurrentConnect(theFriendAccount, connect);
    }


    /// <summary>
    /// 혹시 모를 예외처리 유저 접속하면 다 끊어줌
    /// </summary>
    public void ResetCurrentConnect(int theAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheFriends.ResetCurrentConnect();
    }


    /// <summary>
    /// 친구를 지운다
    /// </summary>
    public void Remove(int theAccount, int theFriendAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        users[theAccount].TheFriends.Remove(theFriendAccount);
    }

    /// <summary>
    /// 필요한 캐릭터명을 가져온다.
    /// 없으면 ""
    /// </summary>
    public string GetFriendName(int theAccount, int theFriendsAccount)
    {
        if (users == null || users.ContainsKey(theAccount) == false)
        {
            CLog.Instance.ErrorLog();
            // An unknown caller account gives the same empty string that the summary lists for a
            // friend whose name is not found.
            return string.Empty;
        }

        return users[theAccount].TheFriends.GetName(theFriendsAccount);
    }
}
