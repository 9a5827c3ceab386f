// Stand-in for NGUI's UIDragDropItem (NGUI can't be had here): an item that can be dragged and dropped on a surface.
// Nothing drags here by itself; Drop runs a drag from start to release on the given surface.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	public void Drop(GameObject surface)
	{
		OnDragDropStart();
		OnDragDropRelease(surface);
	}

	protected virtual void OnDragDropStart()
	{
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
	}
}
