/*
 * Keeps up to 90 friend entries, rejecting a zero id, a zero account and a repeated id. Entries
 * are added by id but looked up, updated and removed by friend account, and the first matching
 * entry wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class Friends
{
	public const int Max = 90;
	public const int TypeMax = 30;
	private List<FriendsData> datas = new List<FriendsData>();

	public bool Add(FriendsData friendsData)
	{
		if (datas.Count >= Max)
			return false;

		if (friendsData.Id == 0)
			return false;

		if (friendsData.TheFriendAccount == 0)
			return false;
		
		// Duplicates are judged by id alone.
		FriendsData data = datas.Find(x => x.Id == friendsData.Id);
		if (data != null)
			return false;
		
		datas.Add(friendsData);
		return true;
	}

	public List<FriendsData> GetDatas()
	{
		return datas;
	}

	/// <summary>
	/// Returns an empty string when no entry has that account.
	/// </summary>
	public string GetName(int theFriendAccount)
	{
		foreach (FriendsData friendsData in datas) 
		{
			if (friendsData.TheFriendAccount != theFriendAccount)
				continue;

			return friendsData.TheNickname;
		}

		return string.Empty;
	}

	/// <summary>
	/// Counts entries of the given type by a full scan; the result is zero when none match.
	/// </summary>
	public int GetTypeAmmount(int theType)
	{
		int ammount = 0;
		foreach (FriendsData friendsData in datas) 
		{
			if (friendsData.TheType != theType)
				continue;

			++ammount;
		}

		return ammount;
	}

	/// <summary>
	/// Does nothing when no entry has that account.
	/// </summary>
	public void SetType(int theFriendAccount, int theType)
	{
		FriendsData data = datas.Find(x => x.TheFriendAccount == theFriendAccount);
		if (data == null)
			return;
		
		data.TheType = theType;
	}
	
	public void SetCurrentConnect(int theFriendAccount, bool connect)
	{
		FriendsData data = datas.Find(x => x.TheFriendAccount == theFriendAccount);
		if (data == null)
			return;
		
		data.CurrentConnect = connect;
	}
	
	/// <summary>
	/// Sets the connection flag of every entry to false.
	/// </summary>
	public void ResetCurrentConnect()
	{
		foreach (FriendsData friendsData in datas)
		{
			friendsData.CurrentConnect = false;
		}
	}
	
	public void Remove(int theFriendAccount)
	{
		FriendsData data = datas.Find(x => x.TheFriendAccount == theFriendAccount);
		if (data == null)
			return;
		
		datas.Remove(data);
	}
}
