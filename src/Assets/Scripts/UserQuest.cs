/*
 * Forwards quest operations for one account to that account's quest object, found in a user
 * dictionary supplied through Init. Every public method first checks that a dictionary has been
 * set and contains the account. If not, it logs an error and returns false, null or nothing. Init
 * must therefore run before any other call, or every call fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserQuest
{
	//	=============================================================================================
	private Dictionary<int, User> users = null;
	//---------------------------------------------------------------------------------------------
	public UserQuest(){}
	public void Init(Dictionary<int, User> theUsers)
	{
		users = theUsers;
	}
	//	=============================================================================================
	public bool Add(int theAccount, 
	                int theId, int theType, int theSubType, int theState, 
					int theValue01, int theValue02)
	{
		// The null test comes first so that ContainsKey is never called on a missing dictionary.
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		// The success flag comes straight from the user's quest object.
		return users[theAccount].TheQuest.Add(theId, theType, theSubType, theState, theValue01, theValue02);
	}
	//---------------------------------------------------------------------------------------------
	public bool Update(int theAccount, 
	                   int theId, int theType, int theSubType, int theState, 
	                   int theValue01, int theValue02)
	{
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		return users[theAccount].TheQuest.Update(theId, theType, theSubType, theState, theValue01, theValue02);
	}
	//---------------------------------------------------------------------------------------------
	public bool UpdateState(int theAccount, int theId, int theState)
	{
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		return users[theAccount].TheQuest.UpdateState(theId, theState);
	}
	//---------------------------------------------------------------------------------------------
	public bool InitDayily(int theAccount, 
	                       int date, int todayId, int todayType, 
						   IList<int> dailyTypes, IList<int> dailyRandomTypes)
	{
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;		
		}
		// Returns true once the account is found; no result from this inner call is checked.
		users[theAccount].TheQuest.InitDayily(date, todayId, todayType, dailyTypes, dailyRandomTypes);
		return true;
	}
	//---------------------------------------------------------------------------------------------
	public IList<QuestData> GetDatas(int theAccount)
	{
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			// Null marks a missing account or an uninitialised dictionary, so callers must test
			// for it before using the list.
			return null;
		}
		return users[theAccount].TheQuest.GetDatas();
	}
	//---------------------------------------------------------------------------------------------
	public void Remove(int theAccount, int theId)
	{
		if ((null == users) || (false == users.ContainsKey(theAccount)))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			// The caller gets no signal here; the failure shows only in the log.
			return;
		}
		users[theAccount].TheQuest.Remove(theId);
	}
	//	=============================================================================================
}
