/*
 * Finds a grid path between two map indices with A*. Manhattan distance serves both as the
 * heuristic and as the step cost from a node to its neighbour. FindPath gets nodes and neighbours
 * from pathNodeManager, keeps candidates in opens and expanded nodes in closes, and records each
 * node's best parent. ComputePathes then walks those parent links back into a start-to-end list of
 * indices. Init passes the unit and item managers on to pathNodeManager. opens and closes are
 * shared fields that are reset for each search, so one search runs at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStar : MonoBehaviour
{
    private PathNodes opens = new PathNodes();
    private PathNodesNoSort closes = new PathNodesNoSort();
    private PathNodeManager pathNodeManager = new PathNodeManager();

    public void Init(UnitManager theUnitManager, ItemManager theItemManager)
    {
        pathNodeManager.Init(theUnitManager, theItemManager);
    }

    /// <summary>
    /// Follows ParentNode links from node back to the node whose parent is null, then reverses the
    /// list so it runs from the start index to node's index, both included. A null node yields an
    /// empty list.
    /// </summary>
    private List<int> ComputePathes(PathNode node)
    {
        List<int> pathes = new List<int>();
        if (node == null)
        {
            return pathes;
        }

        while (node != null)
        {
            pathes.Add(node.Index);
            node = node.ParentNode;
        }
        if (pathes.Count != 0)
        {
            pathes.Reverse();
        }

        return pathes;
    }

    /// <summary>
    /// Splits each index into column and row using MapManager.Width. With Width 10, index 23 is
    /// (3,2) and index 47 is (7,4), so the result is |4|+|2| = 6.
    /// </summary>
    public int ComputeHeuristicEstimateCost(int currentIndex, int goalIndex)
    {
        int currentX = currentIndex % MapManager.Width;
        int currentY = currentIndex / MapManager.Width;
        int goalX = goalIndex % MapManager.Width;
        int goalY = goalIndex / MapManager.Width;
        int x = goalX - currentX;
        int y = goalY - currentY;

        // 이동거리(Manhattan distance)가 값싸고, 빨라 대표적으로 사용됨.
        int heuristic = Mathf.Abs(x) + Mathf.Abs(y);

        return heuristic;
    }

    /// <summary>
    /// Returns null when either index has no node. Once the goal is taken from opens, it returns
    /// the start-to-goal index list. If opens empties first, it returns the path to the last node
    /// expanded.
    /// </summary>
    public List<int> FindPath(int startIndex, int goalIndex, bool aiPlay = false)
    {
        PathNode startNode = pathNodeManager.FindNode(startIndex);
        PathNode goalNode = pathNodeManager.FindNode(goalIndex);
        List<int> pathes = null;

        if (startNode == null)
        {
            return pathes;
        }
        if (goalNode == null)
        {
            return pathes;
        }

        opens.Clear();
        closes.Clear();
        // The start's parent must be null so that ComputePathes stops there; a leftover parent
        // would extend the traced path.
        startNode.ParentNode = null;
        startNode.MovedCost = 0;
        startNode.TotalCost = ComputeHeuristicEstimateCost(startNode.Index, goalNode.Index);
        opens.Add(startNode);

        PathNode currentNode = null;

        while (!opens.IsEmpty())
        {
            // The node that PathNodes returns first is the one expanded next.
            currentNode = opens.First();

            if (currentNode.Index == goalNode.Index)
            {
                pathes = ComputePathes(currentNode);
                return pathes;
            }

            List<PathNode> neighbours = pathNodeManager.ComputeNeighbours(currentNode, startNode.Index, aiPlay);
            foreach (PathNode neighbour in neighbours)
            {
                if (closes.Contains(neighbour))
                {
                    continue;
                }

                // 현재 노드에서 이웃 노드로 이동하는 비용.
                int edgeCost = ComputeHeuristicEstimateCost(currentNode.Index, neighbour.Index);
                int movedCost = currentNode.MovedCost + edgeCost;

                // 출발점에서 이웃 노드로 이동하기까지의 비용과 이웃 노드에서 목적지까지의 휴리스틱 비용의 합.
                int heuristicCost = ComputeHeuristicEstimateCost(neighbour.Index, goalNode.Index);

                // A neighbour already in opens keeps its old route only when the new route costs
                // more. An equal cost still overwrites its costs and parent.
                if (opens.Contains(neighbour) && movedCost > neighbour.MovedCost)
                {
                    continue;
                }

                neighbour.MovedCost = movedCost;
                neighbour.TotalCost = movedCost + heuristicCost;
                neighbour.ParentNode = currentNode;

                // An already-open neighbour was updated in place above and is not added twice.
                if (opens.Contains(neighbour))
                {
                    continue;
                }

                opens.Add(neighbour);
            }

            // The current node moves to closes only after all its neighbours are handled, so later
            // expansions skip it.
            opens.Remove(currentNode);
            closes.Add(currentNode);
        }

        return ComputePathes(currentNode);
    }
}
