/*
 * Drives a wrapping carousel of event items, one per event type, and opens the event pop-up for
 * the item in front. OnShow builds the items once, placing labels and sprites from each event's
 * XML text and sprite entries. The left and right buttons change currentEventType, shift the wrap
 * content and center the matching item, blocking further moves for 0.8 seconds. Item building
 * reads the single xml field, so each item's XML must be loaded just before its labels and sprites
 * are added.
 */
using UnityEngine;
using System;

public class EventWnd : Wnd
{
	#region Field

	private const string ButtonNameRight = "ButtonRight";
	private const string ButtonNameLeft = "ButtonLeft";
	private const string ButtonNamePore = "ButtonPore";
	private const string GridName = "Scroll View/Grid";

	private const string ScrollViewName = "Scroll View";
	
	private AssetBundleLoader assetBundleLoader;

	private XmlEventManager xmlEventManager;
	
	private XmlEventInfo xml;

	protected AtlasManager atlasManager;

	private UIScrollView scrollView;

	private UIWrapContent uiWrapContent;

	private UICenterOnChild centerOnChild;

	private EventPopUpWnd eventPopUpWnd;
	
	/// <summary>
	/// OnCenter while a centering move runs; ReSetState returns it to None.
	/// </summary>
	private State state;
	
	/// <summary>
	/// Reset to the daily quest whenever the window hides.
	/// </summary>
	private EventType currentEventType = EventType.EventTypeQuestDaily;
	
	#endregion Field

	/// <summary>
	/// Values matter: the buttons step by MAX - 2 = 3, mapping 1 to 4 and back, and
	/// EventItem.EventType is compared with these numbers.
	/// </summary>
	public enum EventType
	{
		EventTypeNone = 0,
		EventTypeQuestDaily = 1,
		EventTypeVisit = 4,

		MAX = 5,
	}

	private enum PrefabName
	{	
		EventItem,
		LabelItem,
		SpriteItem,
	}

	private enum State
	{
		None,
		OnCenter,
	}

	public override void SetType ()
	{
		wndType = WndType.LobbyEvent;
	}

	protected override void OnInit ()
	{
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");

		if (assetBundleLoader == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		xmlEventManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlEventManager> ("XmlEventManager");
		
		if (xmlEventManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager> ("AtlasManager");

		if (atlasManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		eventPopUpWnd = FindChild (WndType.LobbyEventPopUp) as EventPopUpWnd;

		if (eventPopUpWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		centerOnChild = MonoSingleton<UtilManager>.Instance.GetChild<UICenterOnChild>(GridName,transform);

		uiWrapContent = MonoSingleton<UtilManager>.Instance.GetChild<UIWrapContent> (GridName, transform);

		scrollView = MonoSingleton<UtilManager>.Instance.GetChild<UIScrollView>(ScrollViewName, transform);

		LoadXmlAll ();
	}

	private void LoadXmlAll ()
	{
		// Both loads write the same field, so after OnInit xml holds the visit event info.
		LoadXml (EventType.EventTypeQuestDaily);
		LoadXml (EventType.EventTypeVisit);
	}

	private void LoadXml (EventType type)
	{
		if (xmlEventManager == null) {
			return;
		}
		
		xml = xmlEventManager.Load (type.ToString());

		if (xml == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}
	}
	
	protected override void InitUILabelSetter ()
	{	
		// Clears the grid before OnShow, whose AddChild only builds items into an empty grid.
		NGUITools.DestroyChildren (centerOnChild.transform);
		OnShow ();
	}
	
	public override void OnClick (string buttonName, GameObject theGameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick,0);
		if (centerOnChild == null || eventPopUpWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

		if (buttonName.Equals (ButtonNameLeft)) {
			if (state == State.OnCenter) {
				return;
			}

			// Steps back by 3: QuestDaily 1 becomes -2, at or below None, so it wraps to Visit 4;
			// Visit 4 becomes 1.
			currentEventType -= (int)EventType.MAX - 2;

			if (currentEventType <= EventType.EventTypeNone)	{
				currentEventType = EventType.EventTypeVisit;
			}

			RePositioningItem (-1);

			CenterOnChild ();
		}

		if (buttonName.Equals (ButtonNameRight)) {
			if (state == State.OnCenter) {
				return;
			}

			// Steps forward by 3: QuestDaily 1 becomes Visit 4; Visit 4 becomes 7, at or past MAX,
			// so it wraps to QuestDaily.
			currentEventType += (int)EventType.MAX - 2;

			if (currentEventType >= EventType.MAX)	{
				currentEventType = EventType.EventTypeQuestDaily;
			}

			RePositioningItem (1);

			CenterOnChild ();
		}

		if (buttonName.Equals (ButtonNamePore)) {
			// The pop-up picks its section by enum member name, so these names must match its
			// child objects.
			eventPopUpWnd.SetEventType (currentEventType.ToString ());

			ShowChild (WndType.LobbyEventPopUp);
		}
	}

	private void RePositioningItem (int number)
	{
		state = State.OnCenter;

		// Clip offset and panel position move 500 units in opposite directions, WrapContent
		// rearranges items against that shifted view, and both are restored; for number 1, clip x
		// rises 500 and panel x drops 500, then back.
		scrollView.panel.clipOffset = new Vector2 (scrollView.panel.clipOffset.x + 500f * number, 0f);
		scrollView.panel.transform.localPosition = new Vector3 (scrollView.panel.transform.localPosition.x - 500f * number, scrollView.panel.transform.localPosition.y);
		
		uiWrapContent.WrapContent ();

		scrollView.panel.clipOffset = new Vector2 (scrollView.panel.clipOffset.x - 500f * number, 0f);
		scrollView.panel.transform.localPosition = new Vector3 (scrollView.panel.transform.localPosition.x + 500f * number, scrollView.panel.transform.localPosition.y);
	}

	private void CenterOnChild ()
	{
		// Centers on the first child whose EventItem type equals the current event and schedules
		// ReSetState after 0.8 seconds; a child without EventItem stops the search.
		foreach (Transform item in centerOnChild.transform) {
			EventItem eventItem = item.GetComponent<EventItem>();
			
			if (eventItem == null) {
				MonoSingleton<CLog>.Instance.ErrorLog ();
				return;
			}
			
			if (eventItem.EventType == (int)currentEventType) {
				centerOnChild.CenterOn(eventItem.transform);
				Invoke ("ReSetState", 0.8f);
				break;
			}
		}
	}
	
	private void ReSetState ()
	{
		state = State.None;
	}
	
	protected override void OnShow ()
	{
		AddChild ();
	}
	
	protected override void OnHide ()
	{
		currentEventType = EventType.EventTypeQuestDaily;
	}
	
	private void AddChild ()
	{
		if (centerOnChild == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// Items are built only once; later shows keep the existing grid.
		if (centerOnChild.transform.childCount != 0) {
			return;
		}
		
		NGUITools.DestroyChildren (centerOnChild.transform);
		
		AddEventItem (EventType.EventTypeVisit);
		AddEventItem (EventType.EventTypeQuestDaily);
	}
	
	private void AddEventItem (EventType type)
	{
		// Must run first: the event type, labels and sprites below all read the xml field this
		// sets.
		LoadXml (type);

		GameObject gameObject = NGUITools.AddChild (centerOnChild.gameObject, GetPrefab ((int)PrefabName.EventItem));
		
		if (gameObject == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}
		
		EventItem eventItem = gameObject.GetComponent<EventItem> ();

		if (eventItem == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// CenterOnChild compares this number with currentEventType, so the XML event type must
		// equal the enum value.
		eventItem.EventType = xml.eventType;
		eventItem.SetLabel ();

		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas (base.gameObject.transform);

		AddLabel (gameObject);
		AddSprite (gameObject);
		
		uiWrapContent.SortBasedOnScrollMovement ();
	}

	protected void AddLabel (GameObject theGameObject)
	{
		if (xml == null) {
			return;
		}
		
		foreach (XmlEventInfo.TextInfo item in xml.textInfos) {
			GameObject labelItem = AddLabelItem(theGameObject, (int)PrefabName.LabelItem);
			
			if (labelItem == null) {
				return;
			}
			
			labelItem.transform.localPosition = item.position;

			// The alternate position is used only when both x and y are non-zero and the language
			// is not Korean; e.g. (0, 40) keeps the default position.
			if (item.englishPosition.x != 0f && item.englishPosition.y != 0f && MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean) {
				labelItem.transform.localPosition = item.englishPosition;
			}
			
			UILabel label = labelItem.GetComponent<UILabel> ();
			
			if (label == null) {
				MonoSingleton<CLog>.Instance.ErrorLog ();
				return;
			}
			
			label.color = item.color;
			// textType is parsed as a TextType member name; Enum.Parse throws if it names no
			// member.
			label.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)Enum.Parse (typeof(TextType), item.textType));
			
			label.TheFontType = (FontManager.FontType)item.fontType;
			label.fontSize = item.fontSize;
			
			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(labelItem.transform);
		}
	}
	
	/// <summary>
	/// Shared by AddLabel and AddSprite to add any prefab by index; returns null after logging on
	/// failure.
	/// </summary>
	protected GameObject AddLabelItem (GameObject theGameObject, int type)
	{
		GameObject gameObject = NGUITools.AddChild (theGameObject, GetPrefab (type));
		
		if (gameObject == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return null;
		}
		
		return gameObject;
	}
	
	protected void AddSprite (GameObject theGameObject)
	{
		if (atlasManager == null || xml == null) {
			return;
		}
		
		// Each entry loads its atlas by type and truncates its size to int, e.g. 120.7 becomes
		// 120; any missing component or atlas stops the remaining entries.
		foreach (XmlEventInfo.SpriteInfo item in xml.spriteInfos) {
			GameObject spriteItem = AddLabelItem(theGameObject, (int)PrefabName.SpriteItem);
			
			if (spriteItem == null) {
				return;
			}
			
			spriteItem.transform.localPosition = item.position;
			
			UISprite sprite = spriteItem.GetComponent<UISprite>();
			
			if (sprite == null) {
				MonoSingleton<CLog>.Instance.ErrorLog (1);
				return;
			}
			
			GameObject atlasGameObject = atlasManager.Load((AtlasManager.AtlasType)item.atlasType,true);
			
			if (atlasGameObject == null) {
				MonoSingleton<CLog>.Instance.ErrorLog (2);
				return;
			}
			
			UIAtlas uiAtlas = atlasGameObject.GetComponent<UIAtlas> ();
			
			if (uiAtlas == null) {
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			
			sprite.atlas = uiAtlas;
			sprite.width = (int)item.size.x;
			sprite.height = (int)item.size.y;
			sprite.spriteName = item.spriteName;

			sprite.depth = item.depth;

			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(spriteItem.transform);
		}
	}
}
