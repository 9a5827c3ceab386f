/*
 * Holds one friends-list entry: the friend's account, relation type, nation, match point, rank,
 * nickname, logout time and online flag. An entry is filled by the full constructor or copied
 * field by field through Set, and Clear returns it to zero values. The three static comparers fit
 * List.Sort, so a friends list can be ordered by online status and logout time, by rank, or by
 * nickname.
 */
using System;

public class FriendsData
{
    /// <summary>
    /// Named values for the int type field; the field is not typed as this enum, so callers cast.
    /// Unlisted members count up from Inactive, so RequestWait is 1, AcceptWait 2 and Friend 3.
    /// </summary>
    public enum Type : int
    {
        Inactive = 0,
        RequestWait,
        AcceptWait,
        Friend
    }

    private int id = 0;                 //친구 정원 번호
    private int friendAccount;       //친구 계정 번호
    private int type;          //타입 (대기, 친구, 중지)
    private int nation;   //국가
    private int point;        //포인트 (매칭 점수)
    private int rankType;   //계급
    private string nickName = string.Empty;       //Nickname
    private System.DateTime logoutDate;      //로그아웃 시간
    private bool currentConnect;        //현재접속 유무

    //최초생성시 쓰이는 값
    public FriendsData(int theId, int theFriendAccount, int theType, int theNation, int thePoint, int theRankType, string theNickName, System.DateTime theLogoutDate, bool connect)
    {
        id = theId;
        friendAccount = theFriendAccount;
        type = theType;
        nation = theNation;
        point = thePoint;
        rankType = theRankType;
        nickName = theNickName;
        logoutDate = theLogoutDate;
        currentConnect = connect;
     }

    public FriendsData() { }

    /// <summary>
    /// Copies every field from another entry, so the target keeps its own object identity while
    /// taking the source's values; friendsData must not be null, since its members are read
    /// directly.
    /// </summary>
    public void Set(FriendsData friendsData)
    {
        id = friendsData.Id;
        friendAccount = friendsData.TheFriendAccount;
        type = friendsData.TheType;
        nation = friendsData.TheNation;
        point = friendsData.ThePoint;
        rankType = friendsData.TheRankType;
        nickName = friendsData.TheNickname;
        logoutDate = friendsData.LogoutDate;
        currentConnect = friendsData.currentConnect;
    }

    /// <summary>
    /// Resets the fields to 0, an empty nickname and DateTime's default value, so a reused entry
    /// reads as type 0 (Inactive).
    /// </summary>
    public void Clear()
    {
        id = 0;                 //친구 정원 번호
        friendAccount = 0;       //친구 계정 번호
        type = 0;          //타입 (대기, 친구, 중지)
        nation = 0;   //국가
        point = 0;        //포인트 (매칭 점수)
        rankType = 0;   //계급
        nickName = string.Empty;       //Nickname
        logoutDate = default(System.DateTime);      //로그아웃 시간
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public int TheFriendAccount
    {
        get
        {
            return friendAccount;
        }
    }

    public int TheType
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }

    public int TheNation
    {
        get
        {
            return nation;
        }
        set
        {
            nation = value;
        }
    }

    public int ThePoint
    {
        get
        {
            return point;
        }
        set
        {
            point = value;
        }
    }

    public int TheRankType
    {
        get
        {
            return rankType;
        }
        set
        {
            rankType = value;
        }
    }

    public string TheNickname
    {
        get
        {
            return nickName;
        }
    }

    public System.DateTime LogoutDate 
    {
        get
        {
            return logoutDate;
        }
        set
        {
            logoutDate = value;
        }
    }

    public bool CurrentConnect
    {
        get
        {
            return currentConnect;
        }
        set
        {
            currentConnect = value;
        }
    }

    /// <summary>
    /// Comparer for List.Sort. Online friends come first; among entries with the same online flag,
    /// the latest logout comes first, and equal logout times fall back to nickname order. A null on
    /// either side compares as equal. Example: an offline friend who logged out yesterday sorts
    /// before one who logged out last week, but after any online friend.
    /// </summary>
    public static int LogoutDateSort(FriendsData s1, FriendsData s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        if (s1.currentConnect == true && s2.currentConnect == false)//현재 접속중인놈이 앞으로
        {
            return -1;
        }
        else if (s1.currentConnect == false && s2.currentConnect == true)//현재 접속중인놈이 앞으로
        {
            return 1;
        }
        else if (s1.logoutDate > s2.logoutDate)//로그아웃 시간으로 내림차순
        {
            return -1;
        }
        else if (s1.logoutDate < s2.logoutDate)//로그아웃 시간으로 내림차순
        {
            return 1;
        }
        else if (s1.logoutDate == s2.logoutDate)//닉네임으로 오름차순
        {
            // string.Compare with two strings is culture-sensitive, so nickname order follows the
            // current culture.
            return string.Compare(s1.nickName, s2.nickName);
        }

        return 0;
    }

    /// <summary>
    /// Higher rankType values come first, so an entry with rankType 9 sorts before one with 1;
    /// equal ranks fall back to nickname order.
    /// </summary>
    public static int RankTypeSort(FriendsData s1, FriendsData s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        if (s1.rankType < s2.rankType)
        {
            return 1;
        }
        else if (s1.rankType > s2.rankType)
        {
            return -1;
        }
        else if (s1.rankType == s2.rankType)//닉네임으로 오른차순
        {
            return string.Compare(s1.nickName, s2.nickName);
        }

        return 0;
    }

    /// <summary>
    /// Plain nickname order; a null entry compares as equal.
    /// </summary>
    public static int NicknameSort(FriendsData s1, FriendsData s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        return string.Compare(s1.nickName, s2.nickName);
    }


}
