/*
 * Presents the cards of an opened pack. Callers set Max, call LoadCard for each card and call
 * CheckShow. LoadCard places a scaled card item under the panel and lays it out through an added
 * MyCardItemBack. CheckShow does nothing until the panel holds Max children, then plays the open
 * effect and shows the window. The OK or back key passes every card to the fragment manager; if
 * none yields a fragment, the window restores the unit maker UI, flags new cards in the lobby and
 * hides, and OnHide destroys the effects and cards and resets Max.
 */
using UnityEngine;

public class PackOpenWnd : Wnd
{
	/// <summary>
	/// The type of the pack.
	/// </summary>
	public enum PackType
	{
		/// <summary>
		/// SetEffectType compares the product sub-type against PackNormal only; every other value
		/// picks the premium effect.
		/// </summary>
		PackNormal = 1,
		PackPremium = 2,
		PackSeason01 = 3,
	}

	public enum PrefabName
	{
		CardItem,
		FragmentItem,
		FragmentItemSmall,
	}

	const string PanelName = "PanelPackOpen";
	const string backgroundName = "SpriteBack";
	const string ButtonNameOk = "ButtonOk";
	const string GameObjectNameCardItem = "CardItem(Clone)";

	/// <summary>
	/// Vertical lift of a lone card, used when Max is 1 or less.
	/// </summary>
	const float OffSetY = 25f;

	Effect.Type effectType = Effect.Type.UIMyCardOpenPack;
	/// <summary>
	/// Number of cards expected from the current pack; reset to 0 on hide.
	/// </summary>
	int max;
	public int Max
	{
		get { return max;  }
		set { max = value; }
	}

	/// <summary>
	/// Width of the background sprite, read once in OnInit and used to place the first card in the
	/// two-row layout.
	/// </summary>
	float backWidth;

	Transform panel;
	Transform ButtonOk;

	EffectManager effectManager;
	Effect effectOpenPack;
	Effect effectRarity;
	UIUnitMaker uiUnitMaker;
	CardListWnd cardListWnd;
	LobbyWnd lobbyWnd;

	FragmentManager fragmentManager = new FragmentManager();

	public override void SetType()
	{
		wndType = WndType.PackOpen;
	}

	protected override void OnInit()
	{
		backButtonName = "backButton";

		panel = transform.FindChild("Panel/" + PanelName);
		if (panel == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		ButtonOk = transform.FindChild("Panel/" + ButtonNameOk);
		if (ButtonOk == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
		if (uiUnitMaker == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }

		// Found through Find on the top window, unlike the lobby, which uses FindChild.
		cardListWnd = topWnd.Find(WndType.CardList) as CardListWnd;
		if (cardListWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(8); return; }

		UISprite temp = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>("PanelBack/" + backgroundName, transform);
		backWidth = temp.width;

		fragmentManager.Init();

		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);

		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOk/Label", TextType.MyCardWnd_InitUILabelSetter15);

		uiLabelSetter.SetUILabelText();
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if (panel == null || fragmentManager == null || lobbyWnd == null || cardListWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		if (buttonName.Equals(ButtonNameOk) || buttonName.Equals(backButtonName))
		{
			// 버튼이 사라져 있으면 백버튼 버튼이 들어오지 못 함.
			if (ButtonOk.gameObject.activeSelf == false) return;

			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			bool haveFragment = false;

			// CreateFragmentItem runs for every child even after one returns true.
			for (int i = 0; i < panel.childCount; i++)
			{
				if (fragmentManager.CreateFragmentItem(panel.GetChild(i).gameObject, max)) haveFragment = true;
			}

			// When any card produced a fragment the window stays open, and pressing again repeats
			// the check.
			if (haveFragment == false)
            {
                // The lobby's new marker is set and the state saved only when the card list
                // reports new card types.
                if (cardListWnd.NewCardTypeCount != 0)
                {
                    lobbyWnd.MyCardNew(true);
                    cardListWnd.SaveNewCardTypeXml();
                }

                // Undoes SetEffectOpenPack, which turned off the unit maker's children and front
                // UI.
                uiUnitMaker.SetActiveChild(true);
				uiUnitMaker.ShowUIFront(true);
				Hide();
			}
		}
	}

	protected override void OnHide()
	{
		if (effectOpenPack != null) Destroy(effectOpenPack.gameObject);
		if (effectRarity != null) Destroy(effectRarity.gameObject);

		max = 0;
		// Removes every card item so the next pack starts with an empty panel, which CheckShow
		// counts against Max.
		NGUITools.DestroyChildren(panel.transform);

		// The OK button starts hidden for the next pack.
		ShowButtonOk(false);
	}

	public void LoadCard(Identifier.Type type, bool isFragment = false)
	{
		// None and any type from CardEnd upward are skipped as non-cards.
		if (type == Identifier.Type.None) return;

		if (type >= Identifier.Type.CardEnd) return;

		GameObject gameObject = AddChild((int)PrefabName.CardItem);
		if (gameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		CardItem cardItem = gameObject.GetComponent<CardItem>();
		if (cardItem == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		cardItem.Init();
		cardItem.Load(type, 1);
		cardItem.transform.localPosition = Vector3.zero;

		// Shrinks the item to 80% of its prefab scale.
		gameObject.transform.localScale *= 0.8f;

		AddComponets(gameObject, isFragment);
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
	}

	public GameObject AddChild(int prefabName)
	{
		GameObject prefab = GetPrefab(prefabName);
		if (prefab == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return null; }

		GameObject gameObject = NGUITools.AddChild(panel.gameObject, prefab);
		if (gameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return null; }

		return gameObject;
	}

	void AddComponets(GameObject theGameObject, bool isFragment)
	{
		if (theGameObject == null) return;

		for (int i = 0; i < 2; i++)
		{
			TweenScale tweenScale = theGameObject.AddComponent<TweenScale>();
			if (tweenScale == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		}

		MyCardItemBack backComponent = theGameObject.AddComponent<MyCardItemBack>();
		if (backComponent == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		if (max > 1)
		{
			// With Max above 1, cards fill two rows left to right, 200 apart; childCount already
			// includes this card. With backWidth 1000 and Max 5, cards 1 and 2 sit at x -300 and
			// -100, y 175. From card 3 on (3 > 2.5), x drops by 500 and y by 300, giving -400,
			// -200 and 0 at y -125.
			float posX = backWidth * -0.3f + (panel.childCount - 1) * 200;
			float posY = 175;

			if (panel.childCount > max * 0.5f)
			{
				posX -= max * 100;
				posY -= 300;
			}

			Vector3 position = new Vector3(posX, posY);
			backComponent.OnInit(position, 0.5f, panel.childCount);
		}
		else
		{
			// A single card sits OffSetY above centre at full scale.
			backComponent.OnInit(Vector3.up * OffSetY, 1, 1);
		}

		backComponent.IsFragment = isFragment;
	}

	public void CheckShow()
	{
		// Returns until the panel holds Max children, so the effect and the window appear once the
		// last card is loaded.
		if (panel.childCount < max) return;

		ShowButtonOk(false);

		SetEffectOpenPack();

		Show();
	}

	void SetEffectOpenPack()
	{
		// The effect is parented to the effect manager and moved to its Collider layer.
		effectOpenPack = effectManager.Create(effectType, effectManager.transform);
		if (effectOpenPack == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		effectManager.ChangeLayer(effectOpenPack.transform, (int)EffectManager.Layer.Collider);

		uiUnitMaker.SetActiveChild(false);
		// 이펙트가 위에 나타나게 하기 위해서, Deactive 시키지 않고, UI만 제거한다.
		uiUnitMaker.ShowUIFront(false);

		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOpenPack);
	}

	public void ShowButtonOk(bool active)
	{
		if (ButtonOk == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		ButtonOk.gameObject.SetActive(active);
	}

	public void SetEffectType(int theProductSubType)
	{
		if (theProductSubType == (int)PackOpenWnd.PackType.PackNormal)
		{
			effectType = Effect.Type.UIMyCardOpenPack;
		}
		else
		{
			effectType = Effect.Type.UIMyCardOpenPackPremium;
		}
	}
}
