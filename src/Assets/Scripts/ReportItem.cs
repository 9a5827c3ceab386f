/*
 * One entry of a report list. Init caches its child sprite and label and its own TweenScale. Set
 * gives the entry its text and a lifetime and stamps the start time. An owner then polls Live and
 * TweenReverse each frame, shrinking the entry near its end and removing it once it expires.
 * DescendingSort lets a grid order entries newest first by that start time.
 */
using UnityEngine;

/// <summary>
/// 리포트 아이템.
/// </summary>
public class ReportItem : MonoBehaviour
{
	private const float TweenDuration = 0.5f;
	private const string SpriteName = "Sprite";
	private const string LabelName = "Label";
	
	private UISprite sprite;
	private UILabel label;
	private TweenScale tweenScale;
	private float lapse;
	private float length; //지속시간.

	public float Lapse
	{
		get { return lapse; }
	}

	/// <summary>
	/// Init.
	/// </summary>
	public void Init()
	{
		sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteName, transform);
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelName, transform);
		// The TweenScale must sit on this object itself, not on a child.
		tweenScale = GetComponent<TweenScale>();
		if(tweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}
	
	/// <summary>
	/// Set the specified theText.
	/// </summary>
	/// <param name="theText">The text.</param>
	public void Set(string theText, float theLength)
	{
		if(sprite == null || label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		label.text = theText;
		length = theLength;
		sprite.gameObject.SetActive(true);
		
		lapse = Time.time;
	}

	/// <summary>
	/// Live this instance for live gauge.
	/// </summary>
	public bool Live()
	{
		// The entry is alive while its age is below length; with length 4 it stays live for the
		// first 4 seconds after Set.
		if(Time.time - lapse < length)
		{
			return true;
		}
		
		return false;
	}

	public void TweenReverse()
	{
		// Starts the shrink in the last TweenDuration seconds: with length 4, from 3.5 s onward.
		if(Time.time - lapse < length - TweenDuration)
		{
			return;
		}
		
		SetTweenReverse();
	}

	private void SetTweenReverse()
	{
		// Only a fully grown item, with scale y at 1, starts shrinking, so the per-frame calls
		// don't restart a shrink in progress.
		if(!Mathf.Approximately(transform.localScale.y, 1f))
		{
			return;
		}
		
		if(tweenScale == null)
		{
			return;
		}
		
		tweenScale.PlayReverse();
	}

	/// <summary>
	/// DescendingSort.
	/// </summary>
	/// <param name="s1">The first Transform.</param>
	/// <param name="s2">The second Transform.</param>
	/// <returns>0,1,-1</returns>
	public static int DescendingSort(Transform s1, Transform s2)
	{
		ReportItem reportItem1 = s1.GetComponent<ReportItem>();
		// A Transform without a ReportItem logs and compares as equal.
		if(reportItem1 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		
		ReportItem reportItem2 = s2.GetComponent<ReportItem>();
		if(reportItem2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		
		// A larger Lapse means the item was set later, so newer items sort first; lapses of 10 and
		// 7 give -1.
		if(reportItem1.Lapse > reportItem2.Lapse)
		{
			return -1;
		}
		else if(reportItem1.Lapse < reportItem2.Lapse)
		{
			return 1;
		}
		
		return 0;
	}
}
