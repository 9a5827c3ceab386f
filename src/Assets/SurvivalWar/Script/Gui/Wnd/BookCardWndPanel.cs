/*
 * Holds one named UIPanel and the CardItem currently inside it, adding position and scale tweens
 * to that card on first use and playing them forward to move it or in reverse to return it.
 * ClearPanel drops the card and both tweens, so the next AddTweenPositionAndScale builds fresh
 * ones from the card's current transform.
 */
using static Identifier;
using UnityEngine;

public class BookCardWndPanel
{
	private const float Duration = 0.15f;

	private UIPanel panel;

	private CardItem cardItem;

	private TweenScale tweenScale;

	private TweenPosition tweenPosition;

	public UIPanel ThePanel => panel;

	public CardItem TheCardItem
	{
		get
		{
			return cardItem;
		}
		set
		{
			cardItem = value;
		}
	}

	public BookCardWndPanel(Transform transform, string name)
	{
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(name, transform);
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}

	public void PlayTween(bool reverse)
	{
		if (!CheckTween())
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		if (!reverse)
		{
			tweenPosition.PlayForward();
			tweenScale.PlayForward();
			return;
		}
		tweenPosition.PlayReverse();
		tweenScale.PlayReverse();
	}

	public bool CheckTween()
	{
		if (tweenScale == null || tweenPosition == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Tweens are created only while none exist; later calls replay the first from/to values
	/// whatever position and scale are passed.
	/// </summary>
	public void AddTweenPositionAndScale(Vector3 position, float scale)
	{
		if (cardItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		if (!CheckTween())
		{
			tweenPosition = cardItem.gameObject.AddComponent<TweenPosition>();
			tweenPosition.from = cardItem.transform.localPosition;
			// Target keeps the card's height divided by the scale plus the offset, e.g. y -4 and
			// scale 0.5 with offset (150, 0, 0) give (150, -8, 0).
			tweenPosition.to = cardItem.transform.localPosition.y * Vector3.up / scale + position;
			tweenPosition.duration = 0.15f;
			tweenScale = cardItem.gameObject.AddComponent<TweenScale>();
			tweenScale.from = cardItem.transform.localScale;
			tweenScale.to = cardItem.transform.localScale * scale;
			tweenScale.duration = 0.15f;
		}
		PlayTween(false);
	}

	/// <summary>
	/// Playing in reverse after the reload returns the card, now showing the new type, to its
	/// starting place and size.
	/// </summary>
	public void LoadTokenCard(Type type)
	{
		if (cardItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			cardItem.Load(type, 1);
			PlayTween(true);
		}
	}

	public void ClearPanel()
	{
		if (panel != null)
		{
			panel.transform.DestroyChildren();
		}
		cardItem = null;
		tweenScale = null;
		tweenPosition = null;
	}

	public bool CheckMagic()
	{
		if (cardItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		if (cardItem.TheKind == Kind.Magic)
		{
			return true;
		}
		return false;
	}

	public Vector3 CalPosition(Transform transform)
	{
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return Vector3.zero;
		}
		// Half the x distance from the given transform to this panel, with y and z zero.
		return (panel.transform.localPosition.x - transform.localPosition.x) * Vector3.right * 0.5f;
	}
}
