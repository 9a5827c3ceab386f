/*
 * Holds one path node per map tile and works out which of a tile's four side neighbours a unit may
 * enter. Init must run first: it stores the unit and item managers and builds nodes keyed 0 to
 * Width*Height-1.
 */
using System ;
using System.Collections.Generic;

// 맵 칸마다 길찾기 노드를 두고, 지나갈 수 있는 이웃 칸을 구한다.
public class PathNodeManager
{
	private UnitManager unitManager;
	private ItemManager itemManager;
	private Dictionary<int, PathNode> nodes = new Dictionary<int, PathNode> ();
	private List<PathNode> neighbours = new List<PathNode> ();

	public void Init (UnitManager theUnitManager, ItemManager theItemManager)
	{
		unitManager = theUnitManager;
		itemManager = theItemManager;

		// Clearing first lets Init run again without Add throwing on duplicate keys.
		nodes.Clear ();
		for (int i = 0; i < MapManager.Width * MapManager.Height; i++) {
			PathNode node = new PathNode ();
			node.Index = i;
			nodes.Add (i, node);
		}
	}

	public PathNode FindNode (int index)
	{
		if (nodes.ContainsKey (index) == false) {
			return null;
		}

		return nodes [index];
	}

	// 상하좌우 중 지나갈 수 있는 칸
	public List<PathNode> ComputeNeighbours (PathNode node, int startIndex, bool aiPlay)
	{
		// A new list is made on each call, so a list returned earlier is not changed by later
		// calls. AddNeighbour appends to this field.
		neighbours = new List<PathNode> ();
		if (node == null) {
			return neighbours;
		}

		// Tiles are row-major. With a width of 8, index 10 is x 2, y 1, and its neighbours are 9,
		// 11, 2 and 18. The edge checks stop neighbours from wrapping to another row.
		int x = node.Index % MapManager.Width;
		int y = node.Index / MapManager.Width;

		if (x > 0) {
			AddNeighbour (node.Index - 1, startIndex, aiPlay);
		}
		if (x < MapManager.Width - 1) {
			AddNeighbour (node.Index + 1, startIndex, aiPlay);
		}
		if (y > 0) {
			AddNeighbour (node.Index - MapManager.Width, startIndex, aiPlay);
		}
		if (y < MapManager.Height - 1) {
			AddNeighbour (node.Index + MapManager.Width, startIndex, aiPlay);
		}

		return neighbours;
	}

	private void AddNeighbour (int index, int startIndex, bool aiPlay)
	{
		if (IsPass (index, startIndex, aiPlay) == false) {
			return;
		}

		PathNode node = FindNode (index);
		if (node == null) {
			return;
		}

		neighbours.Add (node);
	}

	// 유닛이 있는 칸은 그 유닛이 길을 비켜 주는 경우(같은 편 벽 등)만 지나간다.
	// AI 는 아이템이 놓인 칸을 지나가지 않는다.
	private bool IsPass (int index, int startIndex, bool aiPlay)
	{
		// If either manager is missing, no tile is passable.
		if (unitManager == null || itemManager == null) {
			return false;
		}

		Identifier unit = unitManager.MapIndex.Find (index);
		if (unit != null) {
			// startIndex is the mover's tile, not the current node. If no unit stands there, every
			// occupied tile blocks.
			Identifier mover = unitManager.MapIndex.Find (startIndex);
			if (mover == null) {
				return false;
			}

			Ability ability = unit.GetComponent<Ability> ();
			if (ability == null || ability.IsPassObject (mover.TheTeam) == false) {
				return false;
			}
		}

		// The item check applies only when aiPlay is true.
		if (aiPlay && itemManager.FindIdentifier (index) != null) {
			return false;
		}

		return true;
	}
}
