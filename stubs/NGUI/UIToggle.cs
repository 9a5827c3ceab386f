// Stand-in for NGUI's UIToggle (NGUI can't be had here): a checked state that a click flips, with radio groups and
// an onChange list; its active sprite shows the state by its alpha. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// The enabled toggles, for the groups.
	public static readonly List<UIToggle> list = new List<UIToggle>();

	// The toggle whose onChange list is running.
	public static UIToggle current;

	// Toggles of the same non-zero group are exclusive: checking one unchecks the others.
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive = true;
	private bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}

	private void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	// NGUI's click message: flips the value, when enabled with an enabled collider. The Player changes a toggle
	// with this (or UICamera.Notify(go, "OnClick", null)).
	public void OnClick()
	{
		Collider col = GetComponent<Collider>();
		if (enabled && col != null && col.enabled) value = !value;
	}

	public void Set(bool state)
	{
		Set(state, true);
	}

	public void Set(bool state, bool notify)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax; )
			{
				UIToggle other = list[i];
				if (other != this && other.group == group) other.Set(false);
				if (list.Count != imax)
				{
					imax = list.Count;
					i = 0;
				}
				else
				{
					++i;
				}
			}
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (notify && current == null)
		{
			UIToggle before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = before;
			}
		}
	}
}
