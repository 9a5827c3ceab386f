/*
 * Builds one card in the credits sequence and moves it on and off the screen. OnInit caches the
 * position and rotation tweens and hides the category sprite. Load fills the card's title and
 * explanation from one creator entry. SetTweenAndDepth tilts the card, slides it from a start
 * point to its resting point and lifts its draw depth. ReverseTween slides it back out. EndTween
 * makes the finished tween send "DestroyCards" to another object. The tween methods do nothing
 * unless OnInit found the position tween.
 */
using UnityEngine;

public class CardItemCreator : CardItem
{
	private TweenPosition tweenPosition;
	private TweenRotation tweenRotation;

	public CardItemCreator()
	{
	}

	protected override void OnInit()
	{
		tweenPosition = GetComponent<TweenPosition>();
		if (tweenPosition == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		tweenRotation = GetComponent<TweenRotation>();
		if (tweenRotation == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		UISprite sprite = GetSprite(gameObject, CardItem.Sprite.SpriteCategory.ToString());
		if (sprite == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		sprite.gameObject.SetActive(false);
	}

	public void Load(XmlCreator.Creator creator)
	{
		if (creator == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Cards in this sequence are drawn at 70% of their prefab size.
		transform.localScale = Vector3.one * 0.7f;

		Load((Identifier.Type)creator.type, 1);

		UILabel label = GetLabel(gameObject, CardItem.Label.LabelTitle.ToString());
		if (label == null)
		{
			return;
		}
		label.color = Color.white;
		label.text  = creator.name;

		label = GetLabel(gameObject, CardItem.Label.LabelExplanation.ToString());
		if (label == null)
		{
			return;
		}
		label.text = creator.explanation;
	}

	public void SetTweenAndDepth(Vector2 theFrom, Vector2 theTo, float theAngle, int theDepth)
	{
		if (tweenPosition == null)
		{
			return;
		}

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard);

		transform.eulerAngles   = Vector3.forward * theAngle;
		// The factor is reset to zero so the slide always starts at theFrom, even on a reused
		// tween.
		tweenPosition.tweenFactor = 0.0f;
		tweenPosition.from        = (Vector3)theFrom;
		tweenPosition.to          = (Vector3)theTo;
		tweenPosition.PlayForward();

		IncreaseSpriteAndLabelDepth(theDepth);
	}

	private void IncreaseSpriteAndLabelDepth(int depth)
	{
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			// Each call adds 15 × depth to every label and sprite under the card. With depth 3, a
			// label at depth 2 becomes 47, so cards that get a higher depth draw above earlier
			// ones.
			label.depth += 15 * depth;
		}

		UISprite[] sprites = GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in sprites)
		{
			sprite.depth += 15 * depth;
		}
	}

	public void ReverseTween()
	{
		if (tweenPosition == null)
		{
			return;
		}

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard);

		// Halving the duration makes the exit twice as fast as the entry. The change stays on the
		// tween, so each further call halves it again.
		tweenPosition.duration *= 0.5f;
		tweenPosition.PlayReverse();
	}

	public void EndTween(GameObject theObject)
	{
		if (tweenPosition == null)
		{
			return;
		}

		// When the position tween finishes, it sends "DestroyCards" to theObject by name. For a
		// reversed tween, that is when the card is back at its start point.
		tweenPosition.eventReceiver   = theObject;
		tweenPosition.callWhenFinished = "DestroyCards";
	}
}
