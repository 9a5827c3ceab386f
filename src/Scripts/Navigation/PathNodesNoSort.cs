using System ;
using System.Collections.Generic;

// 정렬하지 않는 노드 모음 (A* 의 닫힌 목록)
public class PathNodesNoSort : PathNodes
{
	public override void Add (PathNode theObject)
	{
		nodes.Add (theObject);
	}
	
	public override void Remove (PathNode theObject)
	{
		nodes.Remove (theObject);
	}
}
