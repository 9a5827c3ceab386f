/*
 * Owns the 6×6 board: it builds one tile object per cell, looks tiles up by map index, and
 * provides static conversions between an index, its (x, y) cell and a world position. Indexes run
 * row by row, with index = x + y * Width, and a cell's world position is (x, 0, y). Init resolves
 * the managers and prepares the map loader. CreateTile then builds the tiles and the marker
 * overlay from one set of loaded prototypes and computes the entrance lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
{
	public const int Width = 6;
	public const int Height = 6;
	
	private IdentifierManager identifierManager;
	private UserManager userManager;
	private PrefabPrototypeIdentifier prefabPrototype = new PrefabPrototypeIdentifier ();
	private Dictionary<int, Identifier> identifiers = new Dictionary<int, Identifier> ();
	private MapMarker mapMarker = new MapMarker();
	private MapLoader mapLoader = new MapLoader();
	private EntranceComputer entranceComputer = new EntranceComputer();

	public MapMarker TheMapMarker
	{
		get
		{
			return mapMarker;
		}
	}

	public MapLoader TheMapLoader
	{
		get
		{
			return mapLoader;
		}
	}

	public EntranceComputer TheEnteranceComputer
	{
		get
		{
			return entranceComputer ;
		}
	}
	
	private void CreateChilds ()
	{
		// The prototypes are loaded once here and shared with mapMarker.Create below, and they are
		// cleared only after both the tiles and the markers have been cloned from them.
		prefabPrototype.Load (identifierManager.Prefabs);
		identifiers.Clear ();
		
		for (int i = 0; i < Width; i++) {
			for (int j = 0; j < Height; j++) {
				Identifier.Type type = Identifier.Type.Tile;

				GameObject prefab = prefabPrototype.Clone (type);
				if (prefab == null) {
					// A failed clone, or a clone without an Identifier, leaves that cell without a
					// tile, and FindIdentifier then returns null for it.
					continue ;
				}
				
				Identifier identifier = prefab.GetComponent<Identifier> ();
				if (identifier == null) {
					continue ;
				}
				
				identifier.Init ();
				// The loops cover indexes 0..35; for example, i = 2 and j = 3 give 15, which is
				// placed at x = 3, z = 2.
				identifier.MapIndex = i * Width + j;
				identifier.Id = identifierManager.GetNextNeutralityId ();
				
				identifiers.Add (identifier.MapIndex, identifier);
				
				prefab.transform.parent = this.transform;
				
				float x = identifier.MapIndex % Width;
				float z = identifier.MapIndex / Width;	
				prefab.transform.position = new Vector3 (x, 0.0f, z);
			}
		}

		mapMarker.Create (prefabPrototype, identifierManager, this.transform);
		
		prefabPrototype.Clear ();
	}
	
	public void Init ()
	{
		identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager> ("IdentifierManager");
		if (identifierManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager> ("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return ;
		}

		mapLoader.Init ();
	}
	
	public void CreateTile ()
	{
		CreateChilds ();
		entranceComputer.ComputeEntrances ();
	}
	
	public Identifier FindIdentifier (int mapIndex)
	{
		if (!identifiers.ContainsKey (mapIndex)) {
			return null;
		}
		
		return identifiers [mapIndex];
	}
	
	/// <summary>
	/// True when either coordinate is below 0 or at least 6.
	/// </summary>
	public static bool IsOutMap (int x, int y)
	{
		if (x >= Width) {
			return true;
		}
		
		if (y >= Height) {
			return true;
		}
		
		if (x < 0) {
			return true;
		}
		
		if (y < 0) {
			return true;
		}
		
		return false;
	}
	
	public static int GetX (int mapIndex)
	{
		return mapIndex % Width;
	}
	
	public static int GetY (int mapIndex)
	{
		return mapIndex / Height;
	}
	
	public static Vector3 GetPosition (int mapIndex)
	{
		return new Vector3 (GetX (mapIndex), 0, GetY (mapIndex)); 
	}
	
	/// <summary>
	/// Example: (2, 3) gives 2 + 18 = 20, and GetX(20) and GetY(20) give back 2 and 3. There is no
	/// range check here, so pair this with IsOutMap.
	/// </summary>
	public static int GetMapIndex (int x, int y)
	{
		int mapIndex = 0;
		
		mapIndex += x;
		mapIndex += y * Width;
		
		return mapIndex;
	}

	/// <summary>
	/// The leader cells sit on either side of a row boundary: My at 18 (x 0, y 3) and Opponent at
	/// 17 (x 5, y 2). Any other team gets -1.
	/// </summary>
	public static int GetLeaderMapIndex (Identifier.Team team)
	{
		int startIndex = 3 * Width;
		if (team == Identifier.Team.My)
		{
			return startIndex;
		}
		
		if (team == Identifier.Team.Opponent)
		{
			return startIndex - 1;
		}
		
		return -1;
	}
	
	public void Clear ()
	{
		if (mapLoader == null) {
			return ;
		}

		mapLoader.Clear ();
		// Destroys every child of this object, which covers both the tiles and the marker objects
		// parented here.
		MonoSingleton<UtilManager>.Instance.DestroyChilds (this.transform);
	}
}
