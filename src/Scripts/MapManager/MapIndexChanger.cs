/*
 * Translates board indexes for the player who moves second by turning the 6×6 board half a turn,
 * so that each side sees the board from its own end. Init builds the table i → 35 - i, and it must
 * run before either conversion. Without a UserManager, both conversions log an error and return
 * -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapIndexChanger : MonoSingleton<MapIndexChanger>
{
	private UserManager userManager;
	private Dictionary<int, int> realMapIndexes = new Dictionary<int, int> ();

	public override void Init ()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager> ("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}
		
		realMapIndexes.Clear ();

		int maxIndex = MapManager.Width * MapManager.Height - 1;
		for (int i = 0; i <= maxIndex; i++) {
			realMapIndexes.Add (i, maxIndex - i);
		}
	}

	/// <summary>
	/// For the second player, 0 gives 35 and 7 gives 28, while an index outside 0..35 gives -1. The
	/// first player gets the index back unchanged.
	/// </summary>
	public int RealMapIndex (int fakeMapIndex)
	{
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return -1;
		}
		
		if (userManager.GetTurnOrder (userManager.MyAccount) == User.TurnOrder.Second) {
			if (!realMapIndexes.ContainsKey (fakeMapIndex)) {
				return -1;
			}

			return realMapIndexes [fakeMapIndex];
		} else {
			return fakeMapIndex;
		}
	}

	/// <summary>
	/// Searches the table by value. Because i → 35 - i is its own inverse, the result matches
	/// RealMapIndex. A value with no match is returned as it was given.
	/// </summary>
	public int FakeMapIndex (int realMapIndex)
	{
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return -1;
		}
		
		if (userManager.GetTurnOrder (userManager.MyAccount) == User.TurnOrder.Second) {
			foreach (KeyValuePair<int, int> keyValue in realMapIndexes) {
				if (keyValue.Value == realMapIndex) {
					return keyValue.Key;
				}
			}
		}
		
		return realMapIndex;
	}
}
