/*
 * Keeps each account's ranking statistics on User objects in a dictionary supplied by Init. Before
 * Init, or for an account not in the dictionary, every getter logs an error through CLog and
 * returns 0 (or Rank.Type.None), and Set logs and returns without changing anything. Set
 * overwrites every rank field and then reports the point value to the Social leaderboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserRank
{
	private const string LeaderBoardRankScore = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// Stays null until Init runs; it holds the caller's dictionary itself, so changes here are
	/// seen by the caller too.
	/// </summary>
	private Dictionary<int, User> users = null;

	public UserRank()
	{
	}

	public void Init(Dictionary<int, User> theUsers)
	{
		this.users = theUsers;
	}

	public void Set(int theAccount, int thePoint, int theType, int theStreak, int thePlayed, int theWin, int theTopPoint, int theRanking)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		this.users[theAccount].TheRank.Point = thePoint;
		// The cast does no range check, so an int with no matching Rank.Type member is stored
		// unchanged.
		this.users[theAccount].TheRank.TheType = (Rank.Type)theType;
		this.users[theAccount].TheRank.Streak = theStreak;
		this.users[theAccount].TheRank.Played = thePlayed;
		this.users[theAccount].TheRank.Win = theWin;
		this.users[theAccount].TheRank.TopPoint = theTopPoint;
		this.users[theAccount].TheRank.Ranking = theRanking;

		// The report runs only after the local fields are written, so the stored rank stays
		// updated whatever the callback receives.
		Social.ReportScore(this.users[theAccount].TheRank.Point, UserRank.LeaderBoardRankScore, success =>
		{
			if(success)
			{
			}
		});
	}

	static Action<bool> scoreReportHandler;
	/// <summary>
	/// A missing account also returns 0, so a result of 0 does not show whether the account exists.
	/// </summary>
	public int Point(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.Point;
	}

	public Rank.Type Type(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return Rank.Type.None;
		}

		return this.users[theAccount].TheRank.TheType;
	}

	public int Streak(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.Streak;
	}

	public int Played(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.Played;
	}

	public int Win(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.Win;
	}

	public int TopPoint(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.TopPoint;
	}

	public int Ranking(int theAccount)
	{
		if(this.users == null
		|| !this.users.ContainsKey(theAccount))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		return this.users[theAccount].TheRank.Ranking;
	}
}
