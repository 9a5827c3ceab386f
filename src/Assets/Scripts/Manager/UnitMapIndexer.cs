/*
 * Keeps a list of identifiers, looked up by map index and counted per team and state. Every lookup
 * scans the list in order. Add does not check whether a unit already holds the same index, so
 * Find, Remove and Change act on the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitMapIndexer
{
	private List<Identifier> identifiers = new List<Identifier>();

	public Identifier Find(int mapIndex)
	{
		foreach(Identifier identifier in identifiers)
		{
			if (identifier.MapIndex == mapIndex)
			{
				return identifier;
			}
		}

		return null;
	}
	
	public bool IsEmpty(int mapIndex)
	{
		if(Find(mapIndex) == null)
		{
			return true;
		}
		
		return false;
	}

	public void Remove(int mapIndex)
	{
		Identifier identifier = Find(mapIndex);
		if (identifier == null)
		{
			return;
		}

		identifiers.Remove(identifier);
	}
	
	public void Add(Identifier identifier)
	{
		identifiers.Add(identifier);
	}

	public void Clear()
	{
		identifiers.Clear();
	}

	/// <summary>
	/// Moves a unit by rewriting its Identifier's MapIndex in place. If no unit sits at
	/// currentMapIndex, it returns false and changes nothing.
	/// </summary>
	public bool Change(int currentMapIndex, int newMapIndex)
	{
		Identifier identifier = Find(currentMapIndex);
		if (identifier == null)
		{
			return false;
		}
		
		identifier.MapIndex = newMapIndex;

		return true;
	}

	public int CountActive(Identifier.Team theTeam)
	{
		int count = 0;

		foreach(Identifier identifier in identifiers)
		{
			if (identifier.TheTeam != theTeam)
			{
				continue;
			}

			if (identifier.TheState != Identifier.State.Field)
			{
				continue;
			}

			count++;
		}

		return count;
	}

	/// <summary>
	/// Returns true as soon as it finds one unit of the team in Hand state.
	/// </summary>
	public bool IsExistHandUnits(Identifier.Team theTeam)
	{
		foreach(Identifier identifier in identifiers)
		{
			if (identifier.TheTeam != theTeam)
			{
				continue;
			}
			
			if (identifier.TheState != Identifier.State.Hand)
			{
				continue;
			}
			
			return true;
		}

		return false;
	}

	public int CountDies(Identifier.Team theTeam)
	{
		int count = 0;
		
		foreach(Identifier identifier in identifiers)
		{
			if (identifier.TheTeam != theTeam)
			{
				continue;
			}
			
			if (identifier.TheState != Identifier.State.Die)
			{
				continue;
			}
			
			count++;
		}
		
		return count;
	}

	/// <summary>
	/// Counts the same Hand-state units whose existence IsExistHandUnits checks.
	/// </summary>
	public int CountWait(Identifier.Team theTeam)
	{
		int count = 0;
		
		foreach(Identifier identifier in identifiers)
		{
			if (identifier.TheTeam != theTeam)
			{
				continue;
			}
			
			if (identifier.TheState != Identifier.State.Hand)
			{
				continue;
			}
			
			count++;
		}
		
		return count;
	}
}
