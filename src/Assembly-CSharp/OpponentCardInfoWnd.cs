/*
 * Shows the card the opponent just played and then files it into a summon-list panel. LoadCards
 * builds a reduced, non-draggable CardItem and plays its scale and position tweens. NGUI calls
 * back TweenScaleEnd, TweenPositionEnd and TweenAlphaEnd by name. The scale finish starts the
 * fade. The position finish starts a delay, and then a per-frame arc move driven by the State
 * field in OnUpdate. When the fade or move ends, the panel is cleared, and if a card type is
 * recorded, a small card is added to the summon list. Clicking a small card opens
 * OpponentSummonCardInfoWnd with its details.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpponentCardInfoWnd : Wnd
{
	/// <summary>
	/// Members are cast to int as GetPrefab indices, so their order must match the window's prefab
	/// list.
	/// </summary>
	private enum PrefabType
	{
		CardItem,
		GameCardItemSmall
	}
	
	/// <summary>
	/// Stop is the default value, so OnUpdate is idle until TweenPositionEnd sets ProcessDelay.
	/// </summary>
	private enum State
	{
		Stop,
		ProcessDelay,
		ProcessMoveSummonList
	}
	
	private const string PanelName = "PanelOpponentCardInfo";
	/// <summary>
	/// Unity appends "(Clone)" to instantiated objects, so these match the names OnClick receives
	/// for spawned cards.
	/// </summary>
	private const string GameObjectNameCardItem = "CardItem(Clone)";
	private const string GameObjectNameGameCardItemSmall = "GameCardItemSmall(Clone)";
	private const string PanelNameSummonList = "PanelOpponentSummonList";
	private const string PanelNamePanel = "Panel0";
	/// <summary>
	/// Multiplies the loaded card's scale, for example 1.0 becomes 0.8.
	/// </summary>
	private const float ReduceRate = 0.8f;
	/// <summary>
	/// Scales both the arc progress (elapsed × 3.5) and the per-frame scale approach (deltaTime ×
	/// 7).
	/// </summary>
	private const float Speed = 7.0f;
	private const float WaitTime = 1.2f;
	/// <summary>
	/// The arc move counts as arrived when the point is within this many units of positionEnd.
	/// </summary>
	private const float EndDistance = 1f;
	private TweenScale tweenScale;
	private TweenPosition tweenPosition;
	private TweenAlpha tweenAlpha;
	private Transform panel;
	private Transform panelSummonList;
	private GameWnd gameWnd;
	private OpponentSummonCardInfoWnd opponentSummonCardInfoWnd;
	private EffectManager effectManager;
	private UnitManager unitManager;
	/// <summary>
	/// Summon-list panels keyed by the last character of their name, kept sorted by that key.
	/// </summary>
	private SortedDictionary<int, Transform> summonList = new SortedDictionary<int, Transform>();
	private OpponentSummonPanelSetter opponentSummonPanelSetter = new OpponentSummonPanelSetter();
	private Vector3 positionBegin = new Vector3(470f, 10f, 0f);
	private Vector3 positionEnd = new Vector3(163f, 307f, 0f);
	/// <summary>
	/// Arc pivot and the begin/end offsets from it. They are filled at the end of OnInit and used
	/// by OnProcessMoveSummonList.
	/// </summary>
	private Vector3 center = Vector3.zero;
	private Vector3 positionBeginCenter = Vector3.zero;
	private Vector3 positionEndCenter = Vector3.zero;
	private Vector3 scaleEnd = new Vector3(0.2f, 0.2f, 0.2f);
	private State state;
	/// <summary>
	/// Time.time when the current state started. It is reset at the delay start and again at the
	/// move start.
	/// </summary>
	private float lapse;

	public override void SetType()
	{
		wndType = WndType.OpponentCardInfo;
	}

	protected override void OnInit()
	{
		// Each lookup that fails logs its own error number and returns. The fields after it stay
		// null, which the null checks in other methods guard against.
		panel = transform.FindChild(PanelName);
		if (panel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		gameWnd = parentWnd as GameWnd;
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		tweenScale = panel.GetComponentInChildren<TweenScale>();
		if (tweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// NGUI sends callWhenFinished as a message to eventReceiver, so renaming TweenScaleEnd,
		// TweenPositionEnd or TweenAlphaEnd breaks the chain.
		SetTweenEnd(tweenScale, "TweenScaleEnd");
		
		tweenPosition = panel.GetComponentInChildren<TweenPosition>();
		if (tweenPosition == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		SetTweenEnd(tweenPosition, "TweenPositionEnd");
		
		tweenAlpha = panel.GetComponentInChildren<TweenAlpha>();
		if (tweenAlpha == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		SetTweenEnd(tweenAlpha, "TweenAlphaEnd");
		// The fade stays disabled until the scale tween finishes and TweenScaleEnd starts it.
		tweenAlpha.enabled = false;
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		
		panelSummonList = transform.FindChild(PanelNameSummonList);
		if (panelSummonList == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}
		
		opponentSummonCardInfoWnd = FindChild(WndType.OpponentSummonCardInfoWnd) as OpponentSummonCardInfoWnd;
		if (opponentSummonCardInfoWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
		
		SetPanelSummonList();
		opponentSummonPanelSetter.Init();
		
		// With begin (470,10,0) and end (163,307,0), the midpoint is (316.5,158.5,0). Subtracting
		// Vector3.down gives center (316.5,159.5,0), begin offset (153.5,-149.5,0) and end offset
		// (-153.5,147.5,0). Slerping these offsets sweeps an arc around center.
		center = (positionBegin + positionEnd) * 0.5f - Vector3.down;
		positionBeginCenter = positionBegin - center;
		positionEndCenter = positionEnd - center;
	}
	
	private void SetTweenEnd(UITweener tweener, string name)
	{
		if (tweener == null)
		{
			return;
		}
		
		tweener.eventReceiver = gameObject;
		tweener.callWhenFinished = name;
	}

	/// <summary>
	/// Runs when the card finishes scaling up and starts the fade-out from its first frame.
	/// </summary>
	private void TweenScaleEnd(UITweener tweener)
	{
		PlayTweener(tweenAlpha);
	}

	private void PlayTweener(UITweener tweener)
	{
		if (tweener == null)
		{
			return;
		}
		
		tweener.tweenFactor = 0f;
		tweener.PlayForward();
	}

	/// <summary>
	/// Ends the tween stage and starts the WaitTime pause counted from now.
	/// </summary>
	private void TweenPositionEnd(UITweener tweener)
	{
		state = State.ProcessDelay;
		lapse = Time.time;
	}

	/// <summary>
	/// Reached either through NGUI when the fade finishes or directly from the arc move. The shown
	/// card is destroyed, and the recorded card type, if nonzero, is added to the summon list.
	/// Alpha returns to 1 for the next card.
	/// </summary>
	private void TweenAlphaEnd(UITweener tweener)
	{
		if (tweenAlpha == null)
		{
			return;
		}
		
		DestroyPanelChild();
		if (opponentSummonPanelSetter.ChildType != 0)
		{
			CreateGameCardItem();
		}
		
		tweenAlpha.value = 1f;
	}

	/// <summary>
	/// Only children whose name contains PanelNamePanel are kept, keyed by the last character:
	/// "Panel0" gives key 0. int.Parse throws if that character is not a digit, and Add throws when
	/// two panels end in the same digit.
	/// </summary>
	private void SetPanelSummonList()
	{
		summonList.Clear();
		foreach (Transform childTransform in panelSummonList)
		{
			if (childTransform.name.Contains(PanelNamePanel) == false)
			{
				continue;
			}
			
			int index = int.Parse(childTransform.name.Substring(childTransform.name.Length - 1));
			summonList.Add(index, childTransform);
		}
	}

	// NOTE: Button
	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The two checks are independent. A clicked shown card is moved straight into the summon
		// list, and a clicked small card opens the detail window.
		if (buttonName.Equals(GameObjectNameCardItem))
		{
			DestroyPanelChild();
			CreateGameCardItem();
		}

		if (buttonName.Equals(GameObjectNameGameCardItemSmall))
		{
			ShowSummonListCardInfo(theGameObject);
		}
	}
	
	private void CreateGameCardItem()
	{
		if (opponentSummonPanelSetter == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// Hands the small-card prefab and the sorted panels to the setter, then has the detail
		// window update its tween position.
		GameObject go = GetPrefab((int)PrefabType.GameCardItemSmall);
		if (go == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		opponentSummonPanelSetter.AddPanelChild(summonList, go);
		opponentSummonCardInfoWnd.SetTweenPosition();
	}

	private void ShowSummonListCardInfo(GameObject theGameObject)
	{
		GameObject go = GetPrefab((int)PrefabType.CardItem);
		if (go == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		GameCardItemSmall itemSmall = theGameObject.GetComponent<GameCardItemSmall>();
		// The small card's parent must carry a UIPanel. That panel's local position is where the
		// selection sprite is placed.
		if (itemSmall == null || itemSmall.transform.parent == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		UIPanel theUIPanel = itemSmall.transform.parent.GetComponent<UIPanel>();
		if (theUIPanel == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		TweenScale theTweenScale = theGameObject.GetComponent<TweenScale>();
		if (theTweenScale == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		// Restarts the clicked card's scale tween from its first frame as click feedback.
		theTweenScale.ResetToBeginning();
		theTweenScale.enabled = true;

		opponentSummonCardInfoWnd.SetSpriteSelectPosition(theUIPanel.transform.localPosition);
		opponentSummonCardInfoWnd.Show();
		// The detail window is shown before it is given the CardItem prefab and the clicked item.
		opponentSummonCardInfoWnd.ShowSummonCardInfo(go, itemSmall);
	}

	public void LoadCards(Identifier identifier)
	{
		if (panel == null || tweenAlpha == null || effectManager == null || opponentSummonPanelSetter == null)
		{
			return;
		}
		
		// Clears the previous card. If a type was recorded from the last LoadCards, it is first
		// filed into the summon list, so consecutive plays each leave a small card.
		DestroyPanelChild();
		if (opponentSummonPanelSetter.ChildType != 0)
		{
			CreateGameCardItem();
		}

		GameObject go = GetPrefab((int)PrefabType.CardItem);
		if (go == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		GameObject go2 = NGUITools.AddChild(panel.gameObject, go);
		if (go2 == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		CardItem cardItem = go2.GetComponent<CardItem>();
		if (cardItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		cardItem.Init();
		cardItem.Load(identifier.TheType, 1);
		// Scales the card down by ReduceRate, then only adjusts mana when the unit's current mana
		// differs from its base.
		cardItem.transform.localScale *= ReduceRate;
		CheckManaChangeForCardItem(cardItem, identifier.Id);
		
		// Removes drag behaviour so the shown card can only be clicked, then adds ButtonClicker
		// for that.
		DestroyComponents(go2);
		cardItem.gameObject.AddComponent<ButtonClicker>();
		PlayTweener(tweenScale);
		PlayTweener(tweenPosition);
		// Alpha is held fully visible and disabled. TweenScaleEnd starts it when the scale-up
		// completes.
		tweenAlpha.value = 1f;
		tweenAlpha.enabled = false;
		
		// Recorded so a later clear (fade end, arc end or next LoadCards) knows to file this card.
		// A value of 0 skips filing.
		opponentSummonPanelSetter.ChildType = identifier.TheType;
		
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go2.transform);
		
		// The effect is parented under the new card's transform.
		effectManager.Create(Effect.Type.UIGameOpponent, cardItem.transform);
	}

	private void CheckManaChangeForCardItem(CardItem cardItem, int id)
	{
		if (unitManager == null || cardItem == null)
		{
			return;
		}
		
		Ability ability = unitManager.FindAbility(id);
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		if (ability.Mana == ability.CurrentMana)
		{
			return;
		}
		
		cardItem.ChangeMana(ability);
	}

	private void DestroyPanelChild()
	{
		if (panel == null)
		{
			return;
		}
		
		foreach (Transform childTransform in panel)
		{
			Destroy(childTransform.gameObject);
		}
	}

	/// <summary>
	/// Stops at the first missing piece. For example, without a UIDragScrollView, neither the
	/// drag-drop script nor SpriteDuplication is removed.
	/// </summary>
	private void DestroyComponents(GameObject theGameObject)
	{
		if (theGameObject == null)
		{
			return;
		}
		
		UIDragScrollView uiDragScrollView = theGameObject.GetComponent<UIDragScrollView>();
		if (uiDragScrollView == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		Destroy(uiDragScrollView);
		
		CardItemDragDropItem cardItemDragDropItem = theGameObject.GetComponent<CardItemDragDropItem>();
		if (cardItemDragDropItem == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		Destroy(cardItemDragDropItem);
		
		Transform spriteDuplication = theGameObject.transform.FindChild("SpriteDuplication");
		if (spriteDuplication == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		Destroy(spriteDuplication.gameObject);
	}
	
	/// <summary>
	/// Stops every tween and hides the detail window. It also resets the summon panels and removes
	/// any shown card, so a reopened window starts empty.
	/// </summary>
	protected override void OnShow()
	{
		if (tweenScale == null || tweenAlpha == null || tweenPosition == null || opponentSummonPanelSetter == null)
		{
			return;
		}
		
		tweenScale.enabled = false;
		tweenPosition.enabled = false;
		tweenAlpha.enabled = false;
		
		opponentSummonCardInfoWnd.Hide();
		opponentSummonPanelSetter.ResetPanels(summonList);
		
		DestroyPanelChild();
	}
	
	protected override void OnUpdate()
	{
		if (state == State.ProcessDelay)
		{
			OnProcessDelay();
		}
		else if (state == State.ProcessMoveSummonList)
		{
			OnProcessMoveSummonList();
		}
	}
	
	private void OnProcessDelay()
	{
		if (Time.time - lapse < WaitTime)
		{
			return;
		}
		
		lapse = Time.time;
		state = State.ProcessMoveSummonList;
	}
	
	/// <summary>
	/// Rate is elapsed × 3.5, so at 0.1 s the point is 35% along the arc and at 0.25 s it is 87.5%.
	/// Once more than 0.25 s has passed while still farther than EndDistance, the move ends by
	/// calling TweenAlphaEnd. The final Stop is reached only if the point is within EndDistance of
	/// positionEnd.
	/// </summary>
	private void OnProcessMoveSummonList()
	{
		if (tweenPosition == null || tweenAlpha == null)
		{
			return;
		}
		
		float rate = (Time.time - lapse) * Speed * 0.5f;
		Vector3 p = Vector3.Slerp(positionBeginCenter, positionEndCenter, rate) + center;
		// Eases the scale toward 0.2. At 60 fps, t ≈ 0.117 per frame, so each frame closes about
		// 12% of the remaining gap.
		Vector3 s = Vector3.Slerp(tweenPosition.transform.localScale, scaleEnd, Time.deltaTime * Speed);
		if (Vector3.Distance(p, positionEnd) > EndDistance)
		{
			if (Time.time - lapse > 0.25f)
			{
				TweenAlphaEnd(tweenAlpha);
				state = State.Stop;
				return;
			}

			tweenPosition.transform.localPosition = p;
			tweenPosition.transform.localScale = s;
			return;
		}

		state = State.Stop;
	}
}
