/*
 * Manages highlight markers on the board. For every cell it pre-creates one hidden marker object
 * of each mark type, then decides which of them may be shown. The uniques table records, per cell,
 * the mark types currently allowed, and a marker is shown only while its type is listed there.
 * SetActive first updates that list and then toggles the object, so the rules in SetUnique decide
 * whether a request has any effect. Create must run before anything else, because the other
 * methods index the tables it fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMarker
{
	private PrefabPrototypeIdentifier prefabPrototype;
	private IdentifierManager identifierManager;
	private Transform parentTransform;
	/// <summary>
	/// Per cell, the mark types currently listed; SetUnique fills it and SetUniqueInActiveClear
	/// empties it.
	/// </summary>
	private Dictionary<int, List<Identifier.Type>> uniques = new Dictionary<int, List<Identifier.Type>>();
	/// <summary>
	/// One lookup per mark type, from cell index to the pre-created marker of that type.
	/// </summary>
	private Dictionary<Identifier.Type, MapMarkerDictionary> mapMarkerDictionays = new Dictionary<Identifier.Type, MapMarkerDictionary>();

	public void Create(
		PrefabPrototypeIdentifier thePrefabPrototype, 
		IdentifierManager theIdentifierManager, 
		Transform theParentTransform
	)
	{
		prefabPrototype = thePrefabPrototype;
		identifierManager = theIdentifierManager;
		parentTransform = theParentTransform;

		uniques.Clear ();
		// Rebuilding the dictionaries first lets a repeated Create start from empty lookups
		// instead of throwing on duplicate keys.
		AddDictionarys ();

		
		for (int i = 0; i < MapManager.Width; i++)
		{
			for (int j = 0; j < MapManager.Height; j++)
			{
				int index = i * MapManager.Width + j;
				foreach(KeyValuePair<Identifier.Type, MapMarkerDictionary> keyPair in mapMarkerDictionays)
				{
					// Creates 19 markers per cell, one for each registered type, so the 36 cells
					// give 684 hidden objects.
					OnCreate(index, keyPair.Key);
				}

				uniques.Add(index, new List<Identifier.Type>());
			}
		}
	}

	private void AddDictionarys ()
	{
		mapMarkerDictionays.Clear ();

		mapMarkerDictionays.Add (Identifier.Type.MarkMove, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttack, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkEntrance, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkSkill, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkMagic, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkEntranceOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttackOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkSkillOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkMagicOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkMoveOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttackExplosion, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkSkillExplosion, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkMagicExplosion, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkEntranceExplosion, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttackExplosionOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkSkillExplosionOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkMagicExplosionOff, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttackHalf, new MapMarkerDictionary ());
		mapMarkerDictionays.Add (Identifier.Type.MarkAttackHalfOff, new MapMarkerDictionary ());
	}
	
	private void OnCreate(int mapIndex, Identifier.Type type)
	{
		if (prefabPrototype == null || identifierManager == null || parentTransform == null) {
			return ;
		}
		
		GameObject prefab = prefabPrototype.Clone (type);
		if (prefab == null) {
			return ;
		}
		
		Identifier identifier = prefab.GetComponent<Identifier> ();
		if (identifier == null) {
			return ;
		}

		identifier.Init ();
		identifier.MapIndex = mapIndex;
		identifier.Id = identifierManager.GetNextNeutralityId ();
		
		if (mapMarkerDictionays.ContainsKey(type)) {
			mapMarkerDictionays[type].Add(identifier.MapIndex, identifier);
		}

		prefab.transform.parent = parentTransform;
		
		float x = identifier.MapIndex % MapManager.Width;
		float z = identifier.MapIndex / MapManager.Height;
			
		// The Off variants are lifted to 0.07, 0.01 above the 0.06 used by the other marks, so the
		// two kinds never sit at the same height.
		if (type == Identifier.Type.MarkEntranceOff || 
			type == Identifier.Type.MarkAttackOff || 
			type == Identifier.Type.MarkSkillOff || 
			type == Identifier.Type.MarkMagicOff ||
			type == Identifier.Type.MarkMoveOff ||
			type == Identifier.Type.MarkAttackExplosionOff || 
			type == Identifier.Type.MarkSkillExplosionOff || 
			type == Identifier.Type.MarkMagicExplosionOff ||
			type == Identifier.Type.MarkAttackHalfOff)
		{
			prefab.transform.position = new Vector3(x, 0.07f, z);
		}
		else
		{
			prefab.transform.position = new Vector3(x, 0.06f, z);
		}

		// Every marker starts hidden; only SetActive shows one.
		prefab.SetActive (false);
	}


	public void SetActive(Identifier.Type type, int mapIndex, bool active) 
	{
		// The order matters. SetActiveIdentifier shows only a type that SetUnique has just listed,
		// and on a deactivation SetUnique has already hidden the cell's marks by the time it runs.
		SetUnique (type, mapIndex, active);
		SetActiveIdentifier (type, mapIndex, active);
	}

	private void SetActiveIdentifier(Identifier.Type type, int mapIndex, bool active) 
	{
		if (!mapMarkerDictionays.ContainsKey (type)) {
			return ;
		}

		Identifier identifier = mapMarkerDictionays [type].Find (mapIndex);
		if (identifier == null) {
			return ;
		}
		
		// A type not listed for the cell is left untouched; this is how requests rejected by
		// SetUnique stay hidden.
		if (!uniques [mapIndex].Exists (delegate(Identifier.Type x) {
			return x == type;
		})) {
			return ;
		}
		
		identifier.gameObject.SetActive (active);
	}
	
	private void SetUnique (Identifier.Type type, int mapIndex, bool active)
	{
		if (!uniques.ContainsKey(mapIndex)) {
			return ;
		}
		
		// Any deactivation clears the whole cell, not only the given type.
		if (!active) {
			SetUniqueInActiveClear(mapIndex);
		} else {
			Identifier.Type markType = GetMarkType(mapIndex);
			// While the cell's top mark is an explosion type, new marks are ignored.
			if (markType.ToString().Contains("Explosion")) {
				return ;
			}

			// MarkAttackOff, MarkSkillOff and MarkMove are added next to whatever is already
			// listed, without clearing it.
			if (type == Identifier.Type.MarkAttackOff) {
				uniques [mapIndex].Add (type);
				return ;
			}

			if (type == Identifier.Type.MarkSkillOff) {
				uniques [mapIndex].Add (type);
				return ;
			}

			if (type == Identifier.Type.MarkMove) {
				uniques [mapIndex].Add (type);
				return ;
			}


			// Other marks rank by enum value. A type lower than the current top is dropped, while
			// an equal or higher one hides and replaces every mark on the cell, leaving it listed
			// alone.
			if (type < markType) {
				return;
			}
			
			SetUniqueInActiveClear(mapIndex);
			uniques [mapIndex].Add (type);
		}
	}
	
	private void SetUniqueInActiveClear(int mapIndex)
	{
		// Hides each mark while it is still listed, since SetActiveIdentifier checks the list, and
		// only then empties the list.
		foreach(Identifier.Type type in uniques[mapIndex]) {
			SetActiveIdentifier(type, mapIndex, false);
		}
		
		uniques[mapIndex].Clear();
	}


	
	public void InactiveAllMarks ()
	{
		for (int i = 0; i < MapManager.Width; i++)
		{
			for (int j = 0; j < MapManager.Height; j++) {
				int mapIndex = i * MapManager.Width + j;
				SetUniqueInActiveClear (mapIndex);
			}
		}
	}

	/// <summary>
	/// Returns the listed type with the largest enum value, or None when the cell has no entry or
	/// no listed type ranks above None.
	/// </summary>
	public Identifier.Type GetMarkType(int mapIndex) 
	{
		if (!uniques.ContainsKey (mapIndex)) {
			return Identifier.Type.None;
		}
		
		Identifier.Type markType = Identifier.Type.None;
		foreach(Identifier.Type type in uniques[mapIndex]) {
			if (type < markType) {
				continue;
			}
			
			markType = type;
		}
		
		return markType;
	}
}
