// Stand-in for unity-webview's WebViewObject (no web view can be shown here): keeps its URL, margins and
// visibility, and shows nothing.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> callback;

	public string Url { get; private set; }
	public bool Visible { get; private set; }
	public int[] Margins { get; private set; } = new int[4];

	public void Init(Action<string> cb, bool transparent, string ua)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		Url = url;
		Debug.Log("WebView " + url);
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new[] { left, top, right, bottom };
	}

	public bool CanGoBack()
	{
		return false;
	}

	public void GoBack()
	{
	}
}
