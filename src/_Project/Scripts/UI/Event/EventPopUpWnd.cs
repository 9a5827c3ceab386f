/*
 * Shows a pop-up for one event at a time, with buttons to close it, open the quest window or start
 * a normal match. OnInit resolves the managers and lobby window, collects the event sections under
 * the panel and registers a builder per event. SetEventType shows the requested section and runs
 * its builder if one exists. The visit builder fills a grid from the event XML on first use and
 * afterwards only refreshes the disabled state, so visitDay must be assigned before SetEventType
 * to take effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPopUpWnd : Wnd
{
	#region Property

	/// <summary>
	/// Write-only; the value is read only when visit items are built or refreshed, so a change
	/// after SetEventType waits for the next call.
	/// </summary>
	public int VisitDay { set { visitDay = value; } }

	#endregion Property

	#region Delegate

	/// <summary>
	/// Builder run by SetEventType after a section is shown; its bool result is discarded by the
	/// caller.
	/// </summary>
	private delegate bool MethodDelegate ();

	#endregion Delegate

	#region Field

	private const string PanelNamePanel = "Panel";

	private const string VisitGridName = "EventTypeVisit/Grid";

	private const string ButtonNameClose = "ButtonClose";
	private const string ButtonNameMatch = "ButtonMatch";
	private const string ButtonNameQuestDaily = "ButtonQuestDaily";

	private const string LabelNameDay = "LabelDay";
	private const string LabelNameQuantity = "LabelQuantity";

	private UIPanel panel;

	private XmlEventManager xmlEventManager;

	private LobbyWnd lobbyWnd;

	private UserManager userManager;

	#region Event

	/// <summary>
	/// Section name, which is an EventWnd.EventType member name, mapped to its child transform
	/// under the panel.
	/// </summary>
	private Dictionary<string, Transform> eventTransform = new Dictionary<string, Transform> ();

	/// <summary>
	/// Only names present here get extra work after their section is shown.
	/// </summary>
	private Dictionary<string, MethodDelegate> methods = new Dictionary<string, MethodDelegate> ();

	private int visitDay = 0;

	#endregion Event

	#endregion Field
	
	public override void SetType ()
	{
		wndType = WndType.LobbyEventPopUp;
	}

	protected override void OnInit ()
	{
		// Each lookup below stops OnInit at the first missing dependency with its own numbered
		// error, leaving later fields null and no sections registered.
		xmlEventManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlEventManager> ("XmlEventManager");

		if (xmlEventManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}

		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel> (PanelNamePanel, transform);

		if (panel == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return;
		}

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager> ("UserManager");

		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (3);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd> ("TopWnd");

		if (topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (4);
			return;
		}
		
		lobbyWnd = topWnd.FindChild (WndType.Lobby) as LobbyWnd;

		if (lobbyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (5);
			return;
		}

		AddEventType ();
		AddMethods ();

		InitUILabelSetter ();
	}

	private void AddEventType ()
	{
		// Clearing first lets OnInit run again without Add throwing on keys already present.
		eventTransform.Clear ();

		AddEventTransform (EventWnd.EventType.EventTypeQuestDaily.ToString ());
		AddEventTransform (EventWnd.EventType.EventTypeVisit.ToString ());
	}

	private void AddEventTransform (string eventName)
	{
		// Found by enum member name, e.g. EventTypeVisit; a missing child is logged and skipped,
		// so SetEventType later rejects that name.
		Transform item = panel.transform.FindChild (eventName);

		if (item == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

		item.gameObject.SetActive (false);
		eventTransform.Add (eventName, item);
	}

	private void AddMethods ()
	{
		methods.Clear ();

		methods.Add (EventWnd.EventType.EventTypeVisit.ToString (), SetVisitItem);
	}

	private bool SetVisitItem ()
	{
		UIGrid uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid> (VisitGridName, panel.transform);

		if (uiGrid == null || xmlEventManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return false;
		}

		// Items already exist from an earlier call, so only their disabled state is updated for
		// the current visitDay instead of adding duplicates.
		if (uiGrid.transform.childCount != 0) {
			SetVisitItemDisable (uiGrid);
			return true;
		}

		XmlEventInfo xmlEventInfo = xmlEventManager.Load (EventWnd.EventType.EventTypeVisit.ToString ());
		
		if (xmlEventInfo == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return false;
		}
		
		// One fragment item per XML event value, using value01 and value02; a failure stops the
		// loop but keeps the items already created in the grid.
		foreach (XmlEventInfo.EventValue eventValue in xmlEventInfo.eventValues) {
			GameObject gameObject = NGUITools.AddChild (uiGrid.gameObject, GetPrefab ((int)Prefab.EventFragmentItem));

			if (gameObject == null) {
				MonoSingleton<CLog>.Instance.ErrorLog (3);
				return false;
			}

			EventFragmentItem eventFragmentItem = gameObject.GetComponent<EventFragmentItem> ();

			if (eventFragmentItem == null) {
				MonoSingleton<CLog>.Instance.ErrorLog (4);
				return false;
			}

			eventFragmentItem.SetFragmentValue (eventValue.value01, eventValue.value02);
			eventFragmentItem.SetDisable (visitDay);

			MonoSingleton<UtilManager>.Instance.SetFontAndAtlas (gameObject.transform);
		}
		
		uiGrid.Reposition ();

		return true;
	}

	private void SetVisitItemDisable (UIGrid uiGrid)
	{
		// A child without EventFragmentItem is logged and skipped so the rest are still updated.
		foreach (Transform item in uiGrid.transform) {
			EventFragmentItem eventFragmentItem = item.GetComponent<EventFragmentItem> ();

			if (eventFragmentItem == null) {
				MonoSingleton<CLog>.Instance.ErrorLog ();
				continue;
			}

			eventFragmentItem.SetDisable (visitDay);
		}
	}
	
	protected override void InitUILabelSetter ()
	{
		uiLabelSetter.Init (transform);
		
		uiLabelSetter.AddLabelPathAndTextType ("Panel/LabelDuration", TextType.EventPopUpWnd_InitUILabelSetter01);
		
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/LabelTitle", TextType.EventPopUpWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/LabelSubTitle", TextType.EventPopUpWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/SpriteBox01/Label", TextType.EventPopUpWnd_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/SpriteBox02/Label", TextType.EventPopUpWnd_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/ButtonQuestDaily/Label", TextType.EventPopUpWnd_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeQuestDaily/ButtonMatch/Label", TextType.EventPopUpWnd_InitUILabelSetter07);

		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeVisit/LabelTitle", TextType.EventPopUpWnd_InitUILabelSetter08);
		uiLabelSetter.AddLabelPathAndTextType ("Panel/EventTypeVisit/LabelSubTitle", TextType.EventPopUpWnd_InitUILabelSetter09);
		
		uiLabelSetter.SetUILabelText ();
	}

	public void SetEventType (string eventName)
	{
		// Unknown names are rejected before anything is hidden, so the current section stays
		// visible.
		if (!eventTransform.ContainsKey (eventName)) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

		foreach (KeyValuePair<string, Transform> pair in eventTransform) {
			pair.Value.gameObject.SetActive (false);
		}

		eventTransform [eventName].gameObject.SetActive (true);

		// Sections without a builder, such as the daily quest, are only shown.
		if (!methods.ContainsKey (eventName)) {
			return;
		}

		MethodDelegate methodDelegate = methods [eventName];
		methodDelegate.Invoke ();
	}

	public override void OnClick (string buttonName, GameObject theGameObject)
	{
		if (lobbyWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}
		// Plays for any button once the lobby window is known; the checks below are separate ifs,
		// but the names differ, so at most one runs.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick,0);
		if (buttonName.Equals (ButtonNameClose)) {
			Hide ();
		}

		if (buttonName.Equals (ButtonNameQuestDaily)) {
			Hide ();
			lobbyWnd.Change (WndType.Lobby, WndType.Quest);
		}

		if (buttonName.Equals (ButtonNameMatch)) {
			// Starts a normal game at the player's training level for the current account, then
			// closes the pop-up.
			lobbyWnd.Send (StageManager.GameType.TypeNormal,userManager.Player.GetTrainingLevel(userManager.MyAccount));
			Hide ();
		}
	}

	private enum Prefab
	{
		EventFragmentItem,
	}
}
