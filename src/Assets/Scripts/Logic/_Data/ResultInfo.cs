/*
 * Holds one match result: defeat account, current and previous rank, streak, and the changes in
 * points, rank, exp, level, gold and gems. Empty treats a zero DefeatAccount as no result, Clear
 * zeroes every field, and Set copies every field from another instance. RankUpDownSetter reads
 * TheType, ThePreType and GapType.
 */
using UnityEngine;

public class ResultInfo
{
	int defeatAccount;
	Rank.Type type;
	Rank.Type preType;
	int gapPoint;
	/// <summary>
	/// The sign gives the direction of the rank change as RankUpDownSetter reads it: positive is
	/// up, negative is down.
	/// </summary>
	int gapType;
	int streak;

	int gapExp;
	int gapLevel;
	int gapGold;
	int gapGem;
	
	public ResultInfo()
	{
	}

	// 프로퍼티

	public int DefeatAccount
	{
		set { this.defeatAccount = value; }
		get { return this.defeatAccount; }
	}
	public Rank.Type TheType
	{
		set { this.type = value; }
		get { return this.type; }
	}
	public Rank.Type ThePreType
	{
		set { this.preType = value; }
		get { return this.preType; }
	}
	public int GapPoint
	{
		set { this.gapPoint = value; }
		get { return this.gapPoint; }
	}
	public int GapType
	{
		set { this.gapType = value; }
		get { return this.gapType; }
	}		
	public int Streak
	{
		set { this.streak = value; }
		get { return this.streak; }
	}
	public int GapExp
	{
		set { this.gapExp = value; }
		get { return this.gapExp; }
	}		
	public int GapLevel
	{
		set { this.gapLevel = value; }
		get { return this.gapLevel; }
	}		
	public int GapGold
	{
		set { this.gapGold = value; }
		get { return this.gapGold; }
	}
	public int GapGem
	{
		set { this.gapGem = value; }
		get { return this.gapGem; }
	}
	
	public bool Empty()
    {
		// Only DefeatAccount is checked, so other fields may be non-zero while this still returns
		// true.
		if (this.defeatAccount == 0)
		{
			return true;
		}

		return false;
    }
	
    public void Clear()
    {
		this.defeatAccount = 0;
		this.type = Rank.Type.None;
		this.preType = Rank.Type.None;
		this.gapPoint = 0;
		this.gapType = 0;
		this.streak = 0;
		this.gapExp = 0;
		this.gapLevel = 0;
		this.gapGold = 0;
		this.gapGem = 0;
    }		

	public void Set(ResultInfo theResultInfo)
    {
		// theResultInfo must be non-null; every field is copied, so this fully overwrites the
		// instance.
		this.defeatAccount = theResultInfo.DefeatAccount;
		this.type = theResultInfo.TheType;
		this.preType = theResultInfo.ThePreType;
		this.gapPoint = theResultInfo.GapPoint;
		this.gapType = theResultInfo.GapType;
		this.streak = theResultInfo.Streak;
		this.gapExp = theResultInfo.GapExp;
		this.gapLevel = theResultInfo.GapLevel;
		this.gapGold = theResultInfo.GapGold;		
		this.gapGem = theResultInfo.GapGem;
    }
}
