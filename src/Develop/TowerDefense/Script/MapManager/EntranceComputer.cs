/*
 * Keeps, for each team, the list of map indexes where its units enter the board. ComputeEntrances
 * fills both lists from the grid. My gets the left column (x == 0, indexes 0, 6, ..., 30) and
 * Opponent gets the right column (x == 5, indexes 5, 11, ..., 35). AddEntranceIndex can extend the
 * lists later. Every query reads these lists, so ComputeEntrances has to run first;
 * MapManager.CreateTile calls it right after building the tiles.
 */
using System.Collections;
using System.Collections.Generic;

public class EntranceComputer
{
	private List<int> myEntranceIndexes = new List<int> ();
	private List<int> opponentEntranceIndexes = new List<int> ();

	public void ComputeEntrances ()
	{
		// Clearing first lets a repeated call rebuild the lists instead of appending a second copy
		// of every column.
		myEntranceIndexes.Clear ();
		opponentEntranceIndexes.Clear ();

		for (int i = 0; i < MapManager.Width * MapManager.Height; i++) {
			int x = i % MapManager.Width;
			if (x == 0) {
				myEntranceIndexes.Add (i);
			}
			else if (x == MapManager.Width - 1) {
				opponentEntranceIndexes.Add (i);
			}
		}
	}

	/// <summary>
	/// Returns a read-only wrapper over the live list, so callers see later additions but cannot
	/// change the list; a team other than My or Opponent gets null.
	/// </summary>
	public IList<int> GetEntranceIndexes(Identifier.Team team)
	{
		if (team == Identifier.Team.My) {
			return myEntranceIndexes.AsReadOnly ();
		}

		if (team == Identifier.Team.Opponent) {
			return opponentEntranceIndexes.AsReadOnly ();
		}

		return null;
	}

	/// <summary>
	/// A front-line cell is one step inward from an entrance or from the team's leader cell: +1 for
	/// My, -1 for any other team. Example: My entrance 6 gives 7 and My leader 18 gives 19;
	/// Opponent entrance 11 gives 10 and Opponent leader 17 gives 16.
	/// </summary>
	public bool IsEntranceFrontLineIndex(Identifier.Team team, int mapIndex)
	{
		List<int> entranceIndexes = null;
		int direction = 0;
		if (team == Identifier.Team.My) {
			entranceIndexes = myEntranceIndexes;
			direction = 1;
		} else {
			entranceIndexes = opponentEntranceIndexes;
			direction = -1;
		}

		if (entranceIndexes.Exists (delegate(int x) {
			return x + direction == mapIndex;
		})) {
			return true;
		}

		if (MapManager.GetLeaderMapIndex (team) + direction == mapIndex) {
			return true;
		}

		return false;
	}

	public bool IsEntranceIndex(Identifier.Team team, int mapIndex)
	{
		if (team == Identifier.Team.My) {
			return myEntranceIndexes.Exists (delegate(int x) {
				return x == mapIndex ;
			});
		}

		if (team == Identifier.Team.Opponent) {
			return opponentEntranceIndexes.Exists (delegate(int x) {
				return x == mapIndex ;
			});
		}

		return false;
	}

	/// <summary>
	/// An index already listed for that team is not added again.
	/// </summary>
	public void AddEntranceIndex(Identifier.Team team, int mapIndex)
	{
		if (team == Identifier.Team.My && !myEntranceIndexes.Exists (delegate(int x) {
			return x == mapIndex ;
		})) {
			myEntranceIndexes.Add (mapIndex);
		}
		else if (team == Identifier.Team.Opponent && !opponentEntranceIndexes.Exists (delegate(int x) {
			return x == mapIndex ;
		})) {
			opponentEntranceIndexes.Add (mapIndex);
		}
	}
}
