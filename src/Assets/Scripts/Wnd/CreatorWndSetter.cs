/*
 * Supplies the credits window with card data, slide-in paths and its three sprite tweens. Init
 * must run first. It registers the title, cards and logo tweens under the window, loads the five
 * fixed paths and loads the creator list from the XML asset. The title and logo tweens call
 * EndTitle and EndLogo on the window when they finish. Two cursors hold the progress: currentNum
 * walks the creator entries, and infoNum walks the paths. Both cursors move on as each card is
 * dealt. CheckStringStar and ResetSetter rewind infoNum, and ResetSetter also rewinds currentNum.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatorWndSetter
{
	// Tweener
	public enum Tweener
	{
		Title = 0,
		Cards,
		Logo,
	};

	// PositionInfo
	private class PositionAngleInfo
	{
		/// <summary>
		/// from is the start point off screen, to is the resting point and angle is the z tilt in
		/// degrees.
		/// </summary>
		public Vector2 from = Vector2.zero;
		public Vector2 to   = Vector2.zero;
		public float angle  = 0.0f;

		public PositionAngleInfo(Vector2 theFrom, Vector2 theTo, float theAngle)
		{
			from  = theFrom;
			to    = theTo;
			angle = theAngle;
		}
	};

	// const
	private const string StringStar     = "*";
	private const string SpriteNameTitle = "SpriteTitle";
	private const string SpriteNameCards = "SpriteCards";
	private const string SpriteNameLogo  = "SpriteLogo";

	// Value
	private int currentNum = 0;
	private int infoNum    = 0;

	// Class
	private XmlCreator                              xml;
	private GameObject                              gameObjectCards;
	private List<PositionAngleInfo>                 infos    = new List<PositionAngleInfo>();
	private Dictionary<Tweener, UITweener>          tweeners = new Dictionary<Tweener, UITweener>();

	public CreatorWndSetter()
	{
	}

	public void Init(GameObject objectCards)
	{
		if (objectCards == null || objectCards.transform.parent == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		gameObjectCards = objectCards;

		AddTweener(objectCards.transform.parent);
		AddPositionInfos();
		XmlLoad();
	}

	private void AddTweener(Transform parent)
	{
		tweeners.Clear();

		UITweener tween = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(SpriteNameTitle, parent);

		if (tween == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// The parent is the window object, so the tween finish calls EndTitle on the window's
		// components by name.
		tween.eventReceiver   = parent.gameObject;
		tween.callWhenFinished = "EndTitle";
		tweeners.Add(Tweener.Title, tween);

		tween = MonoSingleton<UtilManager>.Instance.GetChild<TweenColor>(SpriteNameCards, parent);
		if (tween == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			// AddTweener stops at the first tween it cannot find, so tweens later in the order
			// stay unregistered. ActionTween skips missing tweens, and ResetSetter logs an error
			// instead.
			return;
		}
		tweeners.Add(Tweener.Cards, tween);

		tween = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(SpriteNameLogo, parent);
		if (tween == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		tween.eventReceiver   = parent.gameObject;
		tween.callWhenFinished = "EndLogo";
		// The logo starts hidden; ActionTween reactivates it when it is played.
		tween.gameObject.SetActive(false);
		tweeners.Add(Tweener.Logo, tween);
	}

	private void AddPositionInfos()
	{
		// There are five paths, used in order and then reused. Each path runs from a point below
		// and to one side of the screen to a point near the center.
		infos.Add(new PositionAngleInfo(new Vector2(-1045.0f, -1325.0f), new Vector2(-234.0f, 4.0f), -27.0f));
		infos.Add(new PositionAngleInfo(new Vector2(933.0f, -1729.0f), new Vector2(-55.3f, -102.51f), 16.7f));
		infos.Add(new PositionAngleInfo(new Vector2(1041.0f, -979.0f), new Vector2(110.0f, 50.0f), 36.3f));
		infos.Add(new PositionAngleInfo(new Vector2(-886.0f, -1381.0f), new Vector2(124.0f, -94.0f), -31.3f));
		infos.Add(new PositionAngleInfo(new Vector2(921.0f, -1696.0f), new Vector2(333.0f, -44.0f), 9.2f));
	}

	private void XmlLoad()
	{
		AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		xml = assetBundleLoader.LoadXml<XmlCreator>("x/c/xcreator");
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public bool CheckStringStar()
	{
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		// A "*" entry is a separator. It is consumed here, and infoNum is reset so the next group
		// starts on the first path again.
		if (xml.creator[currentNum].name.Equals(StringStar))
		{
			++currentNum;
			infoNum = 0;
			return true;
		}

		return false;
	}

	public CardItemCreator SetCardItem(GameObject prefab)
	{
		// Running past the end of the creator list gives null, which CreatorWnd treats as no card
		// this pass.
		if (prefab == null || gameObjectCards == null || xml.creator.Count <= currentNum)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return null;
		}

		GameObject objectClone = NGUITools.AddChild(gameObjectCards, prefab);
		if (objectClone == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return null;
		}

		CardItemCreator cardItem = objectClone.GetComponent<CardItemCreator>();
		if (cardItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return null;
		}

		// The paths wrap around, so the sixth card in a group takes the first path again.
		if (infoNum >= infos.Count)
		{
			infoNum = 0;
		}

		// Init runs before Load and SetTweenAndDepth so the card is set up before it is filled and
		// animated.
		cardItem.Init();
		cardItem.Load(xml.creator[currentNum++]);
		// childCount already includes the new clone, so the third card in Cards gets its depth
		// raised by 15 × 3 = 45. infoNum moves on only after all three values have been read.
		cardItem.SetTweenAndDepth(infos[infoNum].from, infos[infoNum].to, infos[infoNum++].angle, gameObjectCards.transform.childCount);

		// Font and atlas are applied after the labels are filled.
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(objectClone.transform);

		return cardItem;
	}

	public bool CheckCreatorMaX()
	{
		if (xml == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		if (xml.creator.Count <= currentNum)
		{
			return true;
		}

		return false;
	}

	public void OnShow()
	{
		// The cards tween is started before the title tween, whose finish event starts dealing
		// cards.
		ActionTween(Tweener.Cards);
		ActionTween(Tweener.Title);
	}

	public void ActionTween(Tweener type)
	{
		if (tweeners.ContainsKey(type) == false)
		{
			return;
		}

		tweeners[type].gameObject.SetActive(true);
		tweeners[type].ResetToBeginning();
		tweeners[type].PlayForward();
	}
	
	public void ResetSetter()
	{
		if (tweeners.ContainsKey(Tweener.Title) == false || tweeners.ContainsKey(Tweener.Logo) == false || tweeners.ContainsKey(Tweener.Cards) == false)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		infoNum    = 0;
		currentNum = 0;

		// The loop runs from Title to Logo, which covers all three tweens because Cards lies
		// between them.
		for (Tweener i = Tweener.Title; i <= Tweener.Logo; ++i)
		{
			tweeners[i].ResetToBeginning();
		}

		// The logo is hidden again so the next showing starts with only the title and cards.
		tweeners[Tweener.Logo].gameObject.SetActive(false);
	}
}
