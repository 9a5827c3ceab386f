/*
 * Maps unit ids to their Identifier components, for lookup by id and for counting by type and
 * owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitId 
{
	private Dictionary<int, Identifier> identifiers = new Dictionary<int, Identifier>();

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public virtual Identifier Find(int id)
    {
        if (identifiers.ContainsKey(id) == false)
        {
            return null;
        }

        return identifiers[id];
    }

	public int Count()
	{
		return identifiers.Count;
	}

    public void Remove(int id)
    {
        identifiers.Remove(id);
    }

    /// <summary>
    /// Dictionary.Add throws on an id that is already present.
    /// </summary>
    public void Add(int id, Identifier identifier)
    {
        identifiers.Add(id, identifier);
    }

	public void Clear()
	{
		identifiers.Clear();
	}

	/// <summary>
	/// The enumerator is invalidated if units are added or removed while it is in use.
	/// </summary>
	public Dictionary<int, Identifier>.Enumerator GetIdentifiers()
	{
		return identifiers.GetEnumerator();
	}

	/// <summary>
	/// Scans every entry, skips null values, and counts those that match both type and owner id.
	/// </summary>
	public int Count(Identifier.Type type, int ownerId)
	{
		int count = 0;

		Dictionary<int, Identifier>.Enumerator enumerator = identifiers.GetEnumerator();
		while(enumerator.MoveNext())
		{
			Identifier identifier = enumerator.Current.Value;
			if (identifier == null)
			{
				continue;
			}
			
			if (identifier.TheType != type)
			{
				continue;
			}
			
			if (identifier.GetOwnerId() != ownerId)
			{
				continue;
			}
			
			count++;
		}

		return count;
	}
}
