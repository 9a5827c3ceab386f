/*
 * Shows one timed notice line: it holds a label and a scale tween, and Set stamps the moment the
 * text was assigned. NoticeWnd reads that stamp to order notices in its grid and to decide when
 * each one shrinks away and is removed.
 */
using UnityEngine;

public class NoticeItem : MonoBehaviour
{
	private UILabel label;
	private TweenScale tweenScale;
	/// <summary>
	/// Time.time when Set last ran; it is 0 until Set runs, so an unset item sorts first and counts
	/// as already expired.
	/// </summary>
	private float lapse;

	public float Lapse
	{
		get { return lapse; }
	}

	/// <summary>
	/// Must run before Set, because Set logs and does nothing while label is null. If the label is
	/// missing, tweenScale is never fetched.
	/// </summary>
	public void Init()
	{
		label = transform.GetComponent<UILabel>();
		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		tweenScale = transform.GetComponent<TweenScale>();
		if (tweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public void Set(string text, int fontSize)
	{
		if (label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		label.text = text;
		label.fontSize = fontSize;
		lapse = Time.time;
	}

	public void TweenReverse()
	{
		// The reverse only starts when the scale is at about 1, meaning the forward tween has
		// finished. Once it shrinks below 1, repeated per-frame calls do not restart it.
		if (Mathf.Approximately(transform.localScale.y, 1f) == false)
		{
			return;
		}
		
		if (tweenScale == null)
		{
			return;
		}
		
		tweenScale.PlayReverse();
	}

	/// <summary>
	/// Comparer for UIGrid.onCustomSort that puts older notices first. For example, Lapse 1.0
	/// against 2.5 returns -1. A transform without a NoticeItem compares as equal.
	/// </summary>
	public static int AscendingSort(Transform s1, Transform s2)
	{
		NoticeItem item0 = s1.GetComponent<NoticeItem>();
		if (item0 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		
		NoticeItem item1 = s2.GetComponent<NoticeItem>();
		if (item1 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}

		if (item0.Lapse > item1.Lapse)
		{
			return 1;
		}

		if (item0.Lapse < item1.Lapse)
		{
			return -1;
		}
		
		return 0;
	}
}
