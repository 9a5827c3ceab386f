/*
 * Shows a server-supplied list of notice URLs one at a time in a web view window, skipping any the
 * player switched off earlier the same day. Init finds the XmlNoticeManager. LoadXml copies its
 * URL list and reads saved per-URL flags from /save/Notice.xml. The caller then calls ShowNotice
 * repeatedly, and SaveNoticeOption after each window is answered. SaveNoticeOption records the
 * choice, frees the window slot and advances noticeCount. It then rewrites the save file stamped
 * with the manager's current day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class LobbyNoticeSetter {
	/// <summary>
	/// Index into noticeURL of the notice now shown or next to consider; ShowNotice (on a skip) and
	/// SaveNoticeOption are the places that advance it.
	/// </summary>
	int noticeCount = 0;
	int noticeMAXCount = 0;
	/// <summary>
	/// Non-null while a notice window is open; ShowNotice refuses to open another until
	/// SaveNoticeOption clears it.
	/// </summary>
	LobbyWebViewWnd lobbyWebView = null;
	XmlNoticeManager xmlNoticeManager = null;
	List<string> noticeURL = null;
	/// <summary>
	/// Keyed by notice URL; true means the player turned that notice off for the saved day.
	/// </summary>
	Dictionary<string, bool> savedNoticeOption = new Dictionary<string, bool>();

	public LobbyNoticeSetter() {
	}

	public void Init() {
		xmlNoticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlNoticeManager>("XmlNoticeManager") as XmlNoticeManager;
		if(xmlNoticeManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public bool LoadXml() {
		if(xmlNoticeManager == null || xmlNoticeManager.LoadComplete == false || 0 >= xmlNoticeManager.NoticeURL.Count) {
			return false;
		}
		noticeURL = xmlNoticeManager.NoticeURL;
		noticeMAXCount = noticeURL.Count;

		string path = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/Notice.xml");
		// Having no save file is not an error: nothing is hidden and loading still succeeds.
		if(File.Exists(path) == false) {
			return true;
		}

		XmlLobbyNotice lobbyNoticeOption = null;
		MonoSingleton<XMLController>.Instance.ReadXML<XmlLobbyNotice>(out lobbyNoticeOption, path);
		if(lobbyNoticeOption == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		// Options saved on a different day are ignored, so every notice shows again.
		if(xmlNoticeManager.Day != lobbyNoticeOption.day) {
			return true;
		}
		savedNoticeOption.Clear();
		// Only URLs still in the current list are kept, so stale entries vanish from the file at
		// the next save.
		foreach(XmlLobbyNotice.Notice temp in lobbyNoticeOption.notice) {
			if(noticeURL.Contains(temp.url)) {
				savedNoticeOption.Add(temp.url, temp.off);
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false while notices remain and true once the list is used up. With three URLs where
	/// the second is off: the first call shows #0 (false), then after SaveNoticeOption a call skips
	/// #1 (false), the next shows #2 (false), and after its save, true.
	/// </summary>
	public bool ShowNotice(GameObject parent, GameObject prefab) {
		if(lobbyWebView != null || parent == null || prefab == null) {
			return false;
		}

		if(noticeMAXCount <= noticeCount) {
			return true;
		}

		// A URL with no saved entry counts as switched on.
		bool option = savedNoticeOption.ContainsKey(noticeURL[noticeCount]) == true ? savedNoticeOption[noticeURL[noticeCount]] : false;
		if(option == true) {
			// A switched-off notice is skipped without a window; returning false tells the caller
			// to call again.
			noticeCount += 1;
			return false;
		}

		GameObject go = NGUITools.AddChild(parent, prefab);
		if(go == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return true;
		}

		lobbyWebView = go.GetComponent<LobbyWebViewWnd>() as LobbyWebViewWnd;
		lobbyWebView.Init();
		// The full address is the manager's FullURL prefix followed by the list entry.
		lobbyWebView.ShowWebView(xmlNoticeManager.FullURL + noticeURL[noticeCount]);

		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);
		return false;
	}

	/// <summary>
	/// Stores the answer for the notice currently shown, overwriting any earlier value for that
	/// URL.
	/// </summary>
	public void SaveNoticeOption(bool value) {
		if(savedNoticeOption.ContainsKey(noticeURL[noticeCount]) == true) {
			savedNoticeOption[noticeURL[noticeCount]] = value;
		} else {
			savedNoticeOption.Add(noticeURL[noticeCount], value);
		}
		// Clearing the window reference before advancing is what lets the next ShowNotice open a
		// new window.
		lobbyWebView = null;
		noticeCount += 1;
		SaveXml();
	}

	private void SaveXml() {
		if(xmlNoticeManager == null) {
			return;
		}

		string filePathName = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/Notice.xml");
		XmlLobbyNotice lobbyNotice = new XmlLobbyNotice();
		foreach(KeyValuePair<string, bool> temp in savedNoticeOption) {
			lobbyNotice.notice.Add(new XmlLobbyNotice.Notice(){url = temp.Key, off = temp.Value});
		}
		// Stamping today's day lets LoadXml accept these flags only on the same day.
		lobbyNotice.day = xmlNoticeManager.Day;
		MonoSingleton<XMLController>.Instance.WriteXML<XmlLobbyNotice>(lobbyNotice, filePathName);
	}
}
