/*
 * Stores one level and experience record per entity type, capped at 1000 records. Add rejects type
 * 0 and a type already present, Set overwrites the level and experience of an existing type, and
 * FindData returns the record for a type or null. EntityLevelData also supplies a comparison that
 * orders records by level, experience and mana, all descending, then by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityLevel
{
	public const int Max = 1000;
	private List<EntityLevelData> datas = new List<EntityLevelData>();
	
	public bool Add(int theId, int theType, int theLevel, int theExp)
	{
		if (datas.Count >= Max)
			return false;

		if (theType == 0)
			return false;
		
		// Type, not id, is the uniqueness key for these records.
		EntityLevelData entityLevelData = datas.Find(x => x.Type == theType);
		if (entityLevelData != null)
			return false;
		
		datas.Add(new EntityLevelData(theId, theType, theLevel, theExp));
		return true;
	}
	
	public bool Set(int theType, int theLevel, int theExp)
	{
		if (theType == 0)
			return false;
		
		EntityLevelData data = datas.Find(x => x.Type == theType);
		if (data == null)
			return false;
		
		//< set new exp, level.
		data.Exp = theExp;
		data.Level = theLevel;
		return true;
	}
	
	public List<EntityLevelData> GetDatas()
	{
		return datas;
	}
	
	public EntityLevelData FindData(int theType)
	{
		EntityLevelData data = datas.Find(x => x.Type == theType);
		return data;
	}
}

public class EntityLevelData
{
	public const int EmptyId = int.MaxValue;
	int id;
	int type;
	int level;
	int exp;
	
	public EntityLevelData()
	{
	}
	
	public EntityLevelData(int theId, int theType, int theLevel, int theExp)
	{
		id = theId;
		type = theType;
		level = theLevel;
		exp = theExp;
	}
	
	public int Id
	{
		set { id = value; }
		get { return id; }
	}
	
	public int Type
	{
		set { type = value; }
		get { return type; }
	}
	
	public int Level
	{
		set { level = value; }
		get { return level; }
	}
	
	public int Exp
	{
		set { exp = value; }
		get { return exp; }
	}
	
	/// <summary>
	/// Looks up card info for both types on every comparison; if the manager or any of the four
	/// lookups is missing it returns 0, treating the pair as equal.
	/// </summary>
	public static int AscendingSort(EntityLevelData s1, EntityLevelData s2)
	{
		CardInfoManager cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
		if (null == cardInfoManager)
		{
			return 0;
		}
		
		Identifier identifier1 = cardInfoManager.GetIdentifier((Identifier.Type)s1.type);
		Identifier identifier2 = cardInfoManager.GetIdentifier((Identifier.Type)s2.type);

		Ability ability1 = cardInfoManager.GetAbility((Identifier.Type)s1.type);
		Ability ability2 = cardInfoManager.GetAbility((Identifier.Type)s2.type);
		
		if (null == identifier1
		    ||
		    null == identifier2
		    ||
		    null == ability1
		    ||
		    null == ability2)
		{
			return 0;
		}
		
		// Higher level sorts first: e.g. level 5 against level 3 returns -1, placing the level-5
		// record earlier; experience and then mana break ties the same way.
		if (s1.level < s2.level)
		{
			return 1;
		}
		
		if (s1.level > s2.level)
		{
			return -1;
		}

		if (s1.exp < s2.exp)
		{
			return 1;
		}

		if (s1.exp > s2.exp)
		{
			return -1;
		}
		
		if (ability1.Mana < ability2.Mana)
		{
			return 1;
		}
		
		if (ability1.Mana > ability2.Mana)
		{
			return -1;
		}
		
		if (ability1.Mana == ability2.Mana)
		{
			// With equal level, experience and mana, the names decide, in ascending order.
			return string.Compare(identifier1.GetName(), identifier2.GetName());
		}
		
		return 0;
	}
}
