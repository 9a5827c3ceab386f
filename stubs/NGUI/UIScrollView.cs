// Stand-in for NGUI's UIScrollView, SpringPanel, UICenterOnChild, UIWrapContent, UIDragScrollView and UIDragDropRoot
// (NGUI can't be had here): a scroll view moves its panel (position and clip offset together) over its content, by
// ResetPosition or by springing to a centered child; wrapped content is laid out at itemSize steps. No dragging.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public bool restrictWithinPanel = true;

	private UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	// The content's widgets' bounds, in the scroll view's local space.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	// Moves the view to the content's side given by contentPivot (top-left by default), as NGUI does.
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y);
	}

	// 0..1 across the content in each direction: where the clip region's center goes.
	public void SetDragAmount(float x, float y)
	{
		if (panel == null) return;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		Vector3 pos = transform.localPosition;
		if (canMoveHorizontally)
		{
			pos.x += clip.x - ox;
			clip.x = ox;
		}
		if (canMoveVertically)
		{
			pos.y += clip.y - oy;
			clip.y = oy;
		}
		transform.localPosition = pos;
		Vector4 cr = panel.baseClipRegion;
		panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}
}

// Springs a panel's position to a target, moving its clip offset the other way so the content seems to scroll.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public SpringPosition.OnFinished onFinished;

	private UIPanel mPanel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	private void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null) mPanel.clipOffset = new Vector2(mPanel.clipOffset.x - offset.x, mPanel.clipOffset.y - offset.y);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPosition.OnFinished onFinished;

	private GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	// Springs the scroll view so that the target comes to the center of its panel.
	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || view == null || view.panel == null)
		{
			mCenteredObject = null;
			return;
		}
		Transform panelTrans = view.panel.transform;
		mCenteredObject = target.gameObject;
		Vector3[] corners = view.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!view.canMoveHorizontally) offset.x = 0f;
		if (!view.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(view.panel.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;
	public bool hideInactive;
	public OnInitializeItem onInitializeItem;

	private UIPanel mPanel;
	private UIScrollView mScroll;
	private bool mHorizontal;
	private bool mFirstTime = true;
	private readonly List<Transform> mChildren = new List<Transform>();

	private void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null) mScroll.panel.onClipMove = OnMove;
		mFirstTime = false;
	}

	private void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	// Lays the children out in a row (or column) at itemSize steps, in their order along the scroll direction.
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (hideInactive && !t.gameObject.activeInHierarchy) continue;
			mChildren.Add(t);
		}
		List<Transform> order = new List<Transform>(mChildren);
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x != b.localPosition.x ? a.localPosition.x.CompareTo(b.localPosition.x) : order.IndexOf(a).CompareTo(order.IndexOf(b)));
		else mChildren.Sort((a, b) => a.localPosition.y != b.localPosition.y ? b.localPosition.y.CompareTo(a.localPosition.y) : order.IndexOf(a).CompareTo(order.IndexOf(b)));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	private bool CacheScrollView()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel == null ? null : mPanel.GetComponent<UIScrollView>();
		if (mScroll == null) return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
		else return false;
		return true;
	}

	// Moves the children that left the panel's view by more than half the content to its other end, so that they
	// wrap around; children outside the view are deactivated when cullContent is on.
	public void WrapContent()
	{
		if (mPanel == null && !CacheScrollView()) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i) corners[i] = transform.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;
		int axis = mHorizontal ? 0 : 1;
		float min = corners[0][axis] - itemSize, max = corners[2][axis] + itemSize;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition;
			float distance = pos[axis] - center[axis];
			if (distance < -extents || distance > extents)
			{
				pos[axis] += distance < -extents ? ext2 : -ext2;
				distance = pos[axis] - center[axis];
				int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
				{
					t.localPosition = pos;
					UpdateItem(t, i);
				}
				else
				{
					allWithinRange = false;
				}
			}
			else if (mFirstTime)
			{
				UpdateItem(t, i);
			}
			if (cullContent)
			{
				distance += mPanel.clipOffset[axis] - transform.localPosition[axis];
				bool visible = distance > min && distance < max;
				if (t.gameObject.activeSelf != visible) t.gameObject.SetActive(visible);
			}
		}
		mScroll.restrictWithinPanel = !allWithinRange;
	}

	private void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mScroll.movement == UIScrollView.Movement.Vertical
			? Mathf.RoundToInt(item.localPosition.y / itemSize) : Mathf.RoundToInt(item.localPosition.x / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	private void OnEnable()
	{
		root = transform;
	}

	private void OnDisable()
	{
		if (root == transform) root = null;
	}
}
