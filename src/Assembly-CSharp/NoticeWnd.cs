/*
 * Keeps a grid of short-lived notices. Do instantiates a notice from prefab 0 under the grid,
 * stamps it and asks the grid to re-sort by age. Every frame, OnUpdate shrinks each notice after
 * LengthTween seconds and destroys it after Length seconds. Showing the window clears whatever
 * notices remain.
 */
using UnityEngine;

public class NoticeWnd : Wnd
{
	private const int ItemIndex = 0;
	/// <summary>
	/// Age in seconds at which a notice is destroyed. It must stay above LengthTween so the shrink
	/// tween has time to play.
	/// </summary>
	private const float Length = 3.0f;
	/// <summary>
	/// Age in seconds at which the shrink starts. With the 3.0 s lifetime, this leaves 0.5 s for
	/// the reverse tween.
	/// </summary>
	private const float LengthTween = 2.5f;
	private UIGrid uiGrid;

	public override void SetType()
	{
		wndType = WndType.Notice;
	}
	
	protected override void OnInit()
	{
		uiGrid = transform.GetComponentInChildren<UIGrid>();
		if (uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnUpdate()
	{
		if (uiGrid == null)
		{
			return;
		}
		
		// Timeline for a notice set at t = 10: from t = 12.5 onward TweenReverse is called each
		// frame but only starts once, and at t = 13.0 the notice is destroyed. Unity defers
		// Destroy to the end of the frame, so enumerating the grid is not disturbed.
		foreach (Transform childTransform in uiGrid.transform)
		{
			NoticeItem item = childTransform.GetComponent<NoticeItem>();
			if (item == null)
			{
				continue;
			}

			if (Time.time - item.Lapse > LengthTween)
			{
				item.TweenReverse();
			}

			if (Time.time - item.Lapse < Length)
			{
				continue;
			}
			
			Destroy(childTransform.gameObject);
		}
	}

	/// <summary>
	/// Font size defaults to 25. Init must come before Set, because Set depends on the label that
	/// Init looks up.
	/// </summary>
	public void Do(string theText, int theFontSize = 25)
	{
		if (uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		GameObject go = NGUITools.AddChild(uiGrid.gameObject, GetPrefab(ItemIndex));
		if (go == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		NoticeItem item = go.GetComponent<NoticeItem>();
		if (item == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);
		
		item.Init();
		item.Set(theText, theFontSize);
		
		// The comparer is assigned on every call. repositionNow makes the NGUI grid re-layout with
		// that order on its next update.
		uiGrid.onCustomSort = NoticeItem.AscendingSort;
		uiGrid.repositionNow = true;
	}

	protected override void OnShow()
	{
		DestroyGridChilds();
	}

	/// <summary>
	/// Destroys notice children first, then DestroyChildren removes every remaining child of the
	/// grid as well.
	/// </summary>
	private void DestroyGridChilds()
	{
		if (uiGrid == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		foreach (Transform childTransform in uiGrid.transform)
		{
			NoticeItem item = childTransform.GetComponent<NoticeItem>();
			if (item == null)
			{
				continue;
			}
			
			Destroy(childTransform.gameObject);
		}
		
		uiGrid.transform.DestroyChildren();
	}
}
