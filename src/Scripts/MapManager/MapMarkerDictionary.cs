/*
 * Maps a cell index to the marker object of one mark type; Add throws on an index already present,
 * and Find returns null for a missing one.
 */
using System.Collections.Generic;

public class MapMarkerDictionary
{
	private Dictionary<int, Identifier> identifiers = new Dictionary<int, Identifier>();

	public void Add(int mapIndex, Identifier identifier)
	{
		identifiers.Add (mapIndex, identifier);
	}

	public void Clear ()
	{
		identifiers.Clear ();
	}

	public Identifier Find(int mapIndex)
	{
		if (!identifiers.ContainsKey (mapIndex)) {
			return null;
		}

		return identifiers [mapIndex];
	}
}
