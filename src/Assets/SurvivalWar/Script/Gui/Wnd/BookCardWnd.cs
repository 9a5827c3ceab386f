/*
 * Shows a selected card enlarged in one panel, an info block beside it and, when the card's
 * ability names a token type, that token as a small card in a second panel. Load rebuilds both
 * panels. The info button either asks the parent BookUnitWnd to reload, when either card is Magic,
 * or starts a swap: both cards tween toward each other, OnUpdate polls until the tween time has
 * passed, then the two types are exchanged, the tweens reversed and the button restored. The state
 * field gates that polling, and the Token panel's starting depth is the reference both depth
 * changes use.
 */
using static Identifier;
using System.Collections.Generic;
using UnityEngine;

public class BookCardWnd : Wnd
{
	public enum PanelType
	{
		Card,
		Token
	}

	private enum PrefabName
	{
		CardItem,
		BookCardInfo,
		CardItemSmall
	}

	private enum State
	{
		Stop,
		ProcessCardMove
	}

	public const float Duration = 0.15f;

	private const float ReduceRate = 0.8f;

	private const string ButtonNameInfo = "ButtonInfo";

	/// <summary>
	/// Time.time when a swap started; OnProcessCardMove waits until 0.15 s have passed since this
	/// value.
	/// </summary>
	private float lapse;

	/// <summary>
	/// Token panel depth read once in OnInit; during a swap the Card panel is set one below it,
	/// afterwards one above it.
	/// </summary>
	private int panelTokenDepth;

	private State state;

	private GameObject gameObjectButton;

	private BookUnitWnd bookUnitWnd;

	private BookCardInfo bookCardInfo;

	private EffectManager effectManager;

	private CardInfoManager cardInfoManager;

	/// <summary>
	/// Both keys are added only at the end of OnInit, so if any earlier lookup fails the dictionary
	/// stays empty and the ContainsKey guards make the other methods do nothing.
	/// </summary>
	private Dictionary<PanelType, BookCardWndPanel> panels = new Dictionary<PanelType, BookCardWndPanel>();

	public override void SetType()
	{
		base.wndType = WndType.BookCard;
	}

	protected override void OnInit()
	{
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
		if (cardInfoManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		bookUnitWnd = parentWnd.GetComponent<BookUnitWnd>();
		if (bookUnitWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		panels.Clear();
		panels.Add(PanelType.Card, new BookCardWndPanel(base.transform, "PanelCard"));
		panels.Add(PanelType.Token, new BookCardWndPanel(base.transform, "PanelTokenCard"));
		panelTokenDepth = panels[PanelType.Token].ThePanel.depth;
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if (!panels.ContainsKey(PanelType.Card) || !panels.ContainsKey(PanelType.Token))
		{
			return;
		}
		if (buttonName.Equals("ButtonInfo"))
		{
			// Magic cards are not swapped; the parent window reloads its whole view from the token
			// card's object instead.
			if (panels[PanelType.Card].CheckMagic() || panels[PanelType.Token].CheckMagic())
			{
				bookUnitWnd.ReLoad(panels[PanelType.Token].TheCardItem.gameObject, panels[PanelType.Token].TheCardItem.TheType, panels[PanelType.Token].TheCardItem.TheKind);
				return;
			}
			// Offset is half the x distance between the two panels, e.g. token panel at x 200 and
			// card panel at x -100 give (150, 0, 0); the card moves right by it while shrinking,
			// the token moves left by it while growing.
			lapse = Time.time;
			Vector3 position = panels[PanelType.Token].CalPosition(panels[PanelType.Card].ThePanel.transform);
			AddTweenPositionAndScale(PanelType.Card, position, 0.5f);
			AddTweenPositionAndScale(PanelType.Token, -position, 1.2f);
			// The moving card is drawn under the token until the swap ends, then raised above it
			// in OnProcessCardMove.
			panels[PanelType.Card].ThePanel.depth = panelTokenDepth - 1;
			gameObjectButton = theGameObject;
			// The button stays hidden while the cards move so a second click cannot start another
			// swap.
			gameObjectButton.SetActive(false);
			state = State.ProcessCardMove;
			panels[PanelType.Card].TheCardItem.SetSkillCartoon(panels[PanelType.Token].TheCardItem.TheType);
		}
	}

	private void AddTweenPositionAndScale(PanelType type, Vector3 position, float scale)
	{
		if (!panels.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			panels[type].AddTweenPositionAndScale(position, scale);
		}
	}

	protected override void OnUpdate()
	{
		if (state == State.ProcessCardMove)
		{
			OnProcessCardMove();
		}
	}

	private void OnProcessCardMove()
	{
		// The 0.15 s wait matches the tweens' duration, so the swap happens once both cards reach
		// their meeting point; e.g. a click at 10.00 s is handled on the first update at or after
		// 10.15 s.
		if (panels.ContainsKey(PanelType.Card) && panels.ContainsKey(PanelType.Token) && !(Time.time - lapse < 0.15f))
		{
			// Both types are read before LoadTokenCard overwrites them on the two card items.
			Type type = panels[PanelType.Card].TheCardItem.TheType;
			Type type2 = panels[PanelType.Token].TheCardItem.TheType;
			// A null object makes BookUnitWnd only refresh its info and range views for the new
			// type, without replaying the opening animation.
			bookUnitWnd.ReLoad(null, panels[PanelType.Token].TheCardItem.TheType, panels[PanelType.Token].TheCardItem.TheKind);
			bookCardInfo.Load(type2);
			// Each panel now shows the other's former type and plays its tween in reverse, back to
			// where it started.
			panels[PanelType.Token].LoadTokenCard(type);
			panels[PanelType.Card].LoadTokenCard(type2);
			panels[PanelType.Card].ThePanel.depth = panelTokenDepth + 1;
			gameObjectButton.SetActive(true);
			state = State.Stop;
		}
	}

	public void Load(Type type, Kind theKind)
	{
		if (!panels.ContainsKey(PanelType.Card) || !panels.ContainsKey(PanelType.Token))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		// Clearing also drops each panel's card and tweens, so the next swap builds tweens from
		// the new layout.
		panels[PanelType.Card].ClearPanel();
		panels[PanelType.Token].ClearPanel();
		GameObject gameObject = AddChild(panels[PanelType.Card].ThePanel.gameObject, PrefabName.CardItem);
		if (SetCardItem(gameObject, type, PanelType.Card))
		{
			// The main card sits 4 units below the panel origin at 0.8 scale.
			SetPositionAndScale(gameObject, Vector3.down * 4f, Vector2.one * 0.8f);
			panels[PanelType.Card].TheCardItem.SetSkillCartoon(type);
			// Removes the card's click, drag and scroll parts so the enlarged copy cannot be used
			// like a list item.
			DestroyComponents(gameObject);
			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
			gameObject = AddChild(panels[PanelType.Card].ThePanel.gameObject, PrefabName.BookCardInfo);
			SetbookCardInfo(gameObject, type, theKind);
			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
			Ability ability = cardInfoManager.GetAbility(type);
			// A token type of 0 means no token card is created, leaving the Token panel empty and
			// its TheCardItem null.
			if (!(ability == null) && ability.TheTokenIdentifierType != 0)
			{
				gameObject = AddChild(panels[PanelType.Token].ThePanel.gameObject, PrefabName.CardItemSmall);
				if (SetCardItem(gameObject, ability.TheTokenIdentifierType, PanelType.Token))
				{
					BookCardItemSmall component = gameObject.GetComponent<BookCardItemSmall>();
					if (component == null)
					{
						MonoSingleton<CLog>.Instance.ErrorLog();
					}
					else
					{
						component.Init();
						// The token card keeps the panel origin at 0.9 scale.
						SetPositionAndScale(gameObject, Vector3.zero, Vector3.one * 0.9f);
						MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns null when the prefab at that enum index is missing; SetCardItem then logs and
	/// returns false.
	/// </summary>
	private GameObject AddChild(GameObject parent, PrefabName prefabName)
	{
		GameObject prefab = GetPrefab((int)prefabName);
		if (prefab == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}
		return NGUITools.AddChild(parent, prefab);
	}

	/// <summary>
	/// On success the loaded CardItem becomes the panel's TheCardItem, which CheckMagic, the swap
	/// tweens and LoadTokenCard all read.
	/// </summary>
	private bool SetCardItem(GameObject theGameObject, Type type, PanelType panelType)
	{
		if (theGameObject == null || effectManager == null || !panels.ContainsKey(panelType))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}
		CardItem component = theGameObject.GetComponent<CardItem>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return false;
		}
		component.Init();
		component.Load(type, 1);
		panels[panelType].TheCardItem = component;
		return true;
	}

	private void SetPositionAndScale(GameObject theGameObject, Vector3 position, Vector3 scale)
	{
		if (theGameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else
		{
			theGameObject.transform.localPosition = position;
			theGameObject.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Removal stops at the first missing part, leaving every later part in place.
	/// </summary>
	private void DestroyComponents(GameObject theGameObject)
	{
		if (!(theGameObject == null))
		{
			BoxCollider component = theGameObject.GetComponent<BoxCollider>();
			if (component == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			Object.Destroy(component);
			UIButton component2 = theGameObject.GetComponent<UIButton>();
			if (component2 == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			Object.Destroy(component2);
			UIDragScrollView component3 = theGameObject.GetComponent<UIDragScrollView>();
			if (component3 == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			Object.Destroy(component3);
			CardItemDragDropItem component4 = theGameObject.GetComponent<CardItemDragDropItem>();
			if (component4 == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(4);
				return;
			}
			Object.Destroy(component4);
			Transform transform = theGameObject.transform.FindChild("SpriteDuplication");
			if (transform == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(5);
			}
			else
			{
				Object.Destroy(transform.gameObject);
			}
		}
	}

	/// <summary>
	/// The stored bookCardInfo is reused by OnProcessCardMove to show the swapped-in type.
	/// </summary>
	private void SetbookCardInfo(GameObject theGameObject, Type type, Kind theKind)
	{
		if (!(theGameObject == null))
		{
			bookCardInfo = theGameObject.GetComponent<BookCardInfo>();
			if (bookCardInfo == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			bookCardInfo.Init();
			bookCardInfo.Load(type);
			// Info for Magic cards is placed 75 units lower than for other kinds.
			if (theKind == Kind.Magic)
			{
				bookCardInfo.transform.localPosition = new Vector2(595f, -225f);
			}
			else
			{
				bookCardInfo.transform.localPosition = new Vector2(595f, -150f);
			}
		}
	}
}
