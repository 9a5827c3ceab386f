// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar (NGUI can't be had here): a value from 0 to 1 with
// optional steps and an onChange list; the foreground widget is hidden at zero, as NGUI hides it; a touch pressed or
// dragged on the bar's collider sets it. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	// The bar whose onChange list is running.
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	public void ForceUpdate()
	{
		if (foregroundWidget != null) foregroundWidget.enabled = value > 0.001f;
	}

	// A press and a drag on the bar's own collider (NGUI's OnPressBackground, OnDragBackground): the value follows the
	// touch along the bar's widget, from its left edge to its right, as the camera that sent the touch shows them.
	private void OnPress(bool isPressed)
	{
		if (isPressed) value = ScreenToValue(UICamera.lastEventPosition);
	}

	private void OnDrag(Vector2 delta)
	{
		value = ScreenToValue(UICamera.lastEventPosition);
	}

	private float ScreenToValue(Vector2 screenPos)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null || UICamera.currentCamera == null) return value;
		Vector3[] corners = widget.worldCorners;
		float left = UICamera.currentCamera.WorldToScreenPoint(corners[0]).x, right = UICamera.currentCamera.WorldToScreenPoint(corners[2]).x;
		return right > left ? (screenPos.x - left) / (right - left) : value;
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}
