// Stand-in for NGUI's UIPanel and UIRoot (NGUI can't be had here): a panel keeps its depth, alpha and clip region and
// works out the render queue it would start at; the root scales itself to its virtual screen height. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	public delegate void OnClippingMoved(UIPanel panel);

	public RenderQueue renderQueue = RenderQueue.Automatic;
	[SerializeField] private int mStartingRenderQueue = 3000;
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private int mDepth;
	[SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;
	// Whether the panel clips its content to baseClipRegion (NGUI's clipping mode other than None).
	public bool isClipped;

	public OnClippingMoved onClipMove;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) <= 0.001f && Mathf.Abs(mClipOffset.y - value.y) <= 0.001f) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// The clip region moved by the clip offset: center x, y and size z, w, in the panel's local space.
	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			return Corners(transform, r.x - r.z * 0.5f, r.y - r.w * 0.5f, r.x + r.z * 0.5f, r.y + r.w * 0.5f);
		}
	}

	// As NGUI assigns render queues each frame: panels in depth order, each taking one queue per draw call from 3000
	// on (StartAt starts again at its own value; Explicit keeps its own value for all its draw calls).
	public int startingRenderQueue
	{
		get
		{
			if (renderQueue != RenderQueue.Automatic) return mStartingRenderQueue;
			int rq = 3000;
			foreach (UIPanel p in ActivePanels())
			{
				if (p == this) return rq;
				int calls = p.CountDrawCalls();
				if (p.renderQueue == RenderQueue.Automatic) rq += calls;
				else if (p.renderQueue == RenderQueue.StartAt) rq = p.mStartingRenderQueue + calls;
				else rq = Math.Max(rq, p.mStartingRenderQueue + 1);
			}
			return rq;
		}
		set
		{
			mStartingRenderQueue = value;
		}
	}

	private static List<UIPanel> ActivePanels()
	{
		List<UIPanel> list = new List<UIPanel>();
		foreach (Object o in FindObjectsOfType(typeof(UIPanel)))
		{
			UIPanel p = (UIPanel)o;
			if (p.enabled) list.Add(p);
		}
		// Stable: equal depths keep the scene's order, as NGUI keeps them in creation order.
		List<UIPanel> sorted = new List<UIPanel>(list);
		sorted.Sort((a, b) => a.mDepth != b.mDepth ? a.mDepth.CompareTo(b.mDepth) : list.IndexOf(a).CompareTo(list.IndexOf(b)));
		return sorted;
	}

	// The draw calls NGUI would make for this panel: its visible widgets in depth order, one call per run of
	// widgets that share a material.
	private int CountDrawCalls()
	{
		List<UIWidget> widgets = new List<UIWidget>();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.enabled && w.drawMaterial != null && w.panel == this) widgets.Add(w);
		}
		List<UIWidget> order = new List<UIWidget>(widgets);
		order.Sort((a, b) => a.depth != b.depth ? a.depth.CompareTo(b.depth) : widgets.IndexOf(a).CompareTo(widgets.IndexOf(b)));
		int calls = 0;
		Object last = null;
		foreach (UIWidget w in order)
		{
			Object mat = w.drawMaterial;
			if (calls == 0 || !ReferenceEquals(mat, last)) ++calls;
			last = mat;
		}
		return calls;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public bool fitWidth;
	public bool fitHeight = true;

	// The virtual screen height the UI is laid out in (NGUI's constrained scaling on a device).
	public int activeHeight
	{
		get
		{
			float aspect = (float)Screen.width / Mathf.Max(Screen.height, 1);
			float initial = (float)manualWidth / Mathf.Max(manualHeight, 1);
			if (fitWidth && fitHeight) return aspect < initial ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			if (fitWidth) return Mathf.RoundToInt(manualWidth / aspect);
			return manualHeight;
		}
	}

	private void Start()
	{
		UpdateScale();
	}

	private void Update()
	{
		UpdateScale();
	}

	// Scales the root so that activeHeight pixels span two world units, the height an orthographic camera of size
	// one sees, as NGUI does.
	public void UpdateScale()
	{
		float size = 2f / Mathf.Max(activeHeight, 1);
		Vector3 ls = transform.localScale;
		if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
	}
}
