// Stand-in for NGUI's UIDragDropItem (NGUI can't be had here): an item that can be dragged and dropped on a surface.
// Nothing drags here by itself; Drop runs a drag on the given surface: it starts at once, the item moving under the
// UIDragDropRoot as NGUI moves it, and is released on the next frame, back under its parent.
using System.Collections;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	private Transform dragParent;

	public void Drop(GameObject surface)
	{
		OnDragDropStart();
		StartCoroutine(Release(surface));
	}

	private IEnumerator Release(GameObject surface)
	{
		yield return null;
		OnDragDropRelease(surface);
	}

	protected virtual void OnDragDropStart()
	{
		dragParent = transform.parent;
		if (UIDragDropRoot.root != null) transform.parent = UIDragDropRoot.root;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (dragParent != null) transform.parent = dragParent;
	}
}
