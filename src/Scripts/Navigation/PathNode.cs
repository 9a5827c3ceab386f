/*
 * Defines the nodes used by path search and a cost-ordered collection of them. PathNode compares
 * by TotalCost, and PathNodes sorts its list again after every Add and Remove, so First returns
 * the cheapest node, or null when the list is empty. Iteration uses a separate cursor, so First
 * does not move it.
 */
using System ;
using System.Collections.Generic;

public class PathNode : System.IComparable
{
	public enum Type
	{
		Tile,
		Object
	}

	private int index;
	private int movedCost;
	private int totalCost;
	private PathNode parentNode;
	
	public int MovedCost
	{
		get
		{
			return movedCost ;
		}
		set
		{
			movedCost = value ;
		}
	}
	
	public int TotalCost
	{
		get
		{
			return totalCost ;
		}
		set
		{
			totalCost = value ;
		}
	}
	
	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}
	
	public PathNode ParentNode
	{
		get
		{
			return parentNode ;
		}
		set
		{
			parentNode = value ;
		}
	}
	
	int System.IComparable.CompareTo (object theObject)
	{
		// Throws InvalidCastException when the argument is not a PathNode. Equal costs compare as
		// 0, and List.Sort is not stable, so nodes with the same TotalCost may change order after
		// any Add or Remove.
		PathNode node = (PathNode)theObject;
		if (totalCost < node.TotalCost) {
			return -1;
		} else if (totalCost > node.TotalCost) {
			return 1 ;
		} else {
			return 0 ;
		}
	}
}

public class PathNodes : Iterator<PathNode>
{
	protected List<PathNode> nodes = new List<PathNode> ();
	
	/// <summary>
	/// The cursor starts at -1, before the first node, so Next must be called once before Current
	/// returns anything.
	/// </summary>
	protected int index = -1;

	public override PathNode First ()
	{
		if (nodes.Count == 0) {
			return null;
		}

		return nodes[0];
	}
	
	public override PathNode Next ()
	{
		// Increments before reading, so the first Next after Rewind returns nodes[0]; once the
		// cursor passes the last node, Next returns null and IsDone becomes true.
		index++;
		if (index < 0 || index >= nodes.Count) {
			return null;
		}
		
		return nodes [index];
	}
	
	public override PathNode Current ()
	{
		if (index < 0 || index >= nodes.Count) {
			return null;
		}
		
		return nodes [index];
	}
		
	public override bool IsEmpty()
	{
		if (nodes.Count == 0) {
			return true;
		}

		return false ;
	}
	
	public override bool IsDone ()
	{
		if (index >= nodes.Count) {
			return true;
		}
		
		return false;
	}
	
	public override void Rewind ()
	{
		index = -1;
	}
	
	/// <summary>
	/// Uses reference equality, because PathNode does not override Equals, so an equal-cost copy of
	/// a node is not found.
	/// </summary>
	public override bool Contains (PathNode theObject)
	{
		if (nodes.Contains (theObject)) {
			return true;
		}
		
		return false;
	}
	
	public override void Add (PathNode theObject)
	{
		nodes.Add (theObject);
		nodes.Sort ();
	}
	
	public override void Remove (PathNode theObject)
	{
		nodes.Remove (theObject);
		nodes.Sort ();
	}
	
	public override void Clear ()
	{
		nodes.Clear ();
	}
}
