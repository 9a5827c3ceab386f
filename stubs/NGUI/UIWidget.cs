// Stand-in for NGUI's UIRect and UIWidget (NGUI can't be had here): a widget keeps its color, alpha, depth, size,
// pivot and anchors; nothing is drawn.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, int absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	// Stretches the rect over the target's rect, the edges offset by the given pixels, as NGUI's SetAnchor does.
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	protected virtual void OnAnchor() { }

	// The target's rect as world corners (bottom-left, top-left, top-right, bottom-right), or null if it has none.
	internal static Vector3[] RectCorners(Transform target)
	{
		if (target == null) return null;
		UIWidget w = target.GetComponent<UIWidget>();
		if (w != null) return w.worldCorners;
		UIPanel p = target.GetComponent<UIPanel>();
		UIRoot root = target.GetComponent<UIRoot>();
		if (root != null && (p == null || !p.isClipped))
		{
			float hw = root.activeHeight * Screen.width / (2f * Screen.height), hh = root.activeHeight * 0.5f;
			return Corners(target, -hw, -hh, hw, hh);
		}
		return p != null ? p.worldCorners : null;
	}

	internal static Vector3[] Corners(Transform t, float x0, float y0, float x1, float y1)
	{
		return new[]
		{
			t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
		};
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public void SetDimensions(int w, int h)
	{
		w = Math.Max(w, minWidth);
		h = Math.Max(h, minHeight);
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		OnResize();
	}

	protected virtual void OnResize() { }

	// The panel that would draw this widget: the nearest UIPanel up the hierarchy.
	internal UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	// The material the widget would be drawn with (its atlas or font); null for a widget that draws nothing.
	internal virtual Object drawMaterial
	{
		get { return null; }
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return Corners(transform, x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	// Rounds the position and resets the scale to one, as NGUI does; sprites also take their sprite's size.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	protected virtual void OnEnable()
	{
		UpdateAnchors();
	}

	// Places and sizes the widget between its anchors' edges, in its parent's space.
	protected override void OnAnchor()
	{
		AnchorPoint[] anchors = { leftAnchor, bottomAnchor, rightAnchor, topAnchor };
		float[] edges = new float[4];
		for (int i = 0; i < 4; ++i)
		{
			Vector3[] c = RectCorners(anchors[i].target);
			if (c == null) return;
			Vector3 world = Vector3.Lerp(c[0], c[2], anchors[i].relative);
			Vector3 local = transform.parent == null ? world : transform.parent.InverseTransformPoint(world);
			edges[i] = ((i & 1) == 0 ? local.x : local.y) + anchors[i].absolute;
		}
		float w = edges[2] - edges[0], h = edges[3] - edges[1];
		mWidth = Math.Max(Mathf.RoundToInt(w), minWidth);
		mHeight = Math.Max(Mathf.RoundToInt(h), minHeight);
		Vector2 po = pivotOffset;
		transform.localPosition = new Vector3(edges[0] + po.x * w, edges[1] + po.y * h, transform.localPosition.z);
		OnResize();
	}
}
