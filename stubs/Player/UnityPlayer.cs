// Stand-in for the Unity player (the Unity player can't be had here): it builds the first scene, runs frames at
// about 60 a second in real time, takes the player's typed commands, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public class UnityPlayer
{
	public const float FrameTime = 1f / 60f;
	private const float SettleTime = 0.5f;
	private const int DragFrames = 10;

	private readonly Stopwatch clock = Stopwatch.StartNew();
	private double frameDue;

	// Starts the game: a new scene, with the player's files in dataPath; deviceId is what the device answers for its id.
	public UnityPlayer(string dataPath, string deviceId = null)
	{
		Engine.Reset();
		Application.persistentDataPath = dataPath;
		if (deviceId != null) AndroidJavaObject.DeviceId = deviceId;
		Scene.Build();
		RunFrames(FrameTime);
	}

	public bool Quit { get { return Engine.QuitRequested; } }

	// Runs frames in real time for the given seconds.
	public void RunFrames(float seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		do
		{
			double now = clock.Elapsed.TotalSeconds;
			if (now < frameDue) Thread.Sleep(TimeSpan.FromSeconds(frameDue - now));
			frameDue = Math.Max(frameDue, now) + FrameTime;
			Engine.Frame(FrameTime);
		}
		while (clock.Elapsed.TotalSeconds < end && !Engine.QuitRequested);
	}

	// Runs one command line, lets the game answer for a moment, and returns the screen.
	public string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return Screen();
		float x, y;
		// Input is taken inside a frame, after the Start of objects that just became active.
		RunFrames(FrameTime);
		string error = null;
		switch (words[0])
		{
			case "click":
				error = Click(Arg(words, 1), words.Length > 2 ? words[2] : null);
				break;
			case "type":
				error = Type(Arg(words, 1), words.Length > 2 ? words[2] : "");
				break;
			case "drag":
				string[] to = words.Length > 2 ? words[2].Split(' ') : new string[0];
				if (to.Length == 2 && float.TryParse(to[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					float.TryParse(to[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					error = Tap(Arg(words, 1), 0f, new Vector2(x, y));
				else error = Drag(Arg(words, 1), Arg(words, 2), words.Length > 2 && words[2].Contains(" ") ? words[2].Substring(words[2].IndexOf(' ') + 1) : null);
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(Arg(words, 1), out key)) Input.PressKey(key);
				else error = "no key " + Arg(words, 1);
				break;
			case "tap":
				if (float.TryParse(Arg(words, 1), NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					float.TryParse(Arg(words, 2), NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					Tap(new Vector2(x, y));
				else if (words.Length == 2) error = Tap(Arg(words, 1));
				else error = "tap X Y, tap NAME";
				break;
			case "press":
				float held;
				string[] rest = words.Length > 2 ? words[2].Split(' ') : new string[0];
				if (rest.Length == 2 && float.TryParse(Arg(words, 1), NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					float.TryParse(rest[0], NumberStyles.Float, CultureInfo.InvariantCulture, out y) &&
					float.TryParse(rest[1], NumberStyles.Float, CultureInfo.InvariantCulture, out held))
					Tap(new Vector2(x, y), held);
				else if (rest.Length == 1 && float.TryParse(rest[0], NumberStyles.Float, CultureInfo.InvariantCulture, out held))
					error = Tap(Arg(words, 1), held);
				else error = "press X Y SECONDS, press NAME SECONDS";
				break;
			case "wait":
				float seconds;
				if (float.TryParse(Arg(words, 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) RunFrames(seconds);
				else error = "wait SECONDS";
				break;
			case "screen":
				return Screen();
			case "quit":
				Application.Quit();
				return "";
			default:
				error = "commands: click NAME [TEXT], type NAME TEXT, drag NAME TARGET [TEXT], drag NAME X Y, key KEY, tap X Y, tap NAME, press X Y SECONDS, press NAME SECONDS, wait SECONDS, screen, quit";
				break;
		}
		if (error != null) return error + "\n" + Screen();
		RunFrames(SettleTime);
		return Screen();
	}

	private static string Arg(string[] words, int index)
	{
		if (index == 2 && words.Length == 3) return words[2].Split(' ')[0];
		return index < words.Length ? words[index] : "";
	}

	// The active object of that name with the given component; the last one found is the one drawn on top. A name
	// "Parent/Name" tells apart objects of the same name by their parents.
	private static T FindActive<T>(string name, Predicate<T> usable = null) where T : Component
	{
		T found = null;
		foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)))
		{
			foreach (T component in root.GetComponentsInChildren<T>())
			{
				if (IsNamed(component.transform, name) && (usable == null || usable(component))) found = component;
			}
		}
		return found;
	}

	private static bool IsNamed(Transform t, string path)
	{
		string[] names = path.Split('/');
		for (int i = names.Length - 1; i >= 0; --i, t = t.parent)
		{
			if (t == null || t.name != names[i]) return false;
		}
		return true;
	}

	// The active button of that name; with a text, the one that shows a label with that text (cards, list items).
	private static string Click(string name, string text = null)
	{
		UIButton button = FindActive<UIButton>(name, b => text == null || Array.Exists(b.GetComponentsInChildren<UILabel>(), l => l.text == text));
		if (button == null) return "no active button " + name + (text == null ? "" : " showing " + text);
		try
		{
			UICamera.Notify(button.gameObject, "OnClick", null);
		}
		catch (Exception e)
		{
			Engine.Errors.Add(e);
			UnityEngine.Debug.LogException(e);
		}
		return null;
	}

	// Drags the active object NAME by its enabled UIDragDropItem (with a text, the one that shows a label with that
	// text) and drops it on the active object TARGET.
	private static string Drag(string name, string target, string text = null)
	{
		UIDragDropItem item = FindActive<UIDragDropItem>(name, i => i.enabled && (text == null || Array.Exists(i.GetComponentsInChildren<UILabel>(), l => l.text == text)));
		if (item == null) return "no active drag item " + name + (text == null ? "" : " showing " + text);
		Transform surface = FindActive<Transform>(target);
		if (surface == null) return "no active object " + target;
		try
		{
			item.Drop(surface.gameObject);
		}
		catch (Exception e)
		{
			Engine.Errors.Add(e);
			UnityEngine.Debug.LogException(e);
		}
		return null;
	}

	// Touches the active object of that name (an instance also by its prefab's name; the first found, one with a
	// collider first) where the camera that renders it shows it: the UI camera for an object under a UI Root, else
	// the main camera. With a point to drag to, the touch moves there before it ends.
	private string Tap(string name, float held = 0f, Vector2? to = null)
	{
		GameObject found = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			GameObject go = t.gameObject;
			if (!IsNamed(t, name) && t.name.Replace("(Clone)", "") != name) continue;
			if (found == null || (found.GetComponent<Collider>() == null && go.GetComponent<Collider>() != null)) found = go;
		}
		if (found == null) return "no active object " + name;
		UIRoot root = found.GetComponentInParent<UIRoot>();
		Camera camera = root != null ? root.GetComponentInChildren<Camera>() : Camera.main;
		if (camera == null) return "no camera shows " + name;
		Collider collider = found.GetComponent<Collider>();
		Vector3 point = camera.WorldToScreenPoint(collider != null ? collider.bounds.center : found.transform.position);
		if (point.z < camera.nearClipPlane || point.z > camera.farClipPlane || point.x < 0f || point.y < 0f || point.x > UnityEngine.Screen.width || point.y > UnityEngine.Screen.height) return name + " is out of view";
		Tap(new Vector2(point.x, point.y), held, to);
		return null;
	}

	// A tap: the touch begins in one frame and ends in the next (a press: it stays for the seconds held). The game's
	// Selector reads the touch that its InputManager took in the frame before, at a fixed step: the touch begins in a
	// frame that a fixed step follows. A drag: it moves to the other point over DragFrames.
	private void Tap(Vector2 position, float held = 0f, Vector2? to = null)
	{
		for (int i = 0; i < 6; ++i)
		{
			float began = Time.time + FrameTime, next = began + FrameTime;
			float fixedTime = Time.fixedTime + Mathf.Floor((began - Time.fixedTime) / Time.fixedDeltaTime + 1e-4f) * Time.fixedDeltaTime;
			if (fixedTime + Time.fixedDeltaTime <= next + 1e-6f) break;
			RunFrames(FrameTime);
		}
		if (to != null) Input.FeedDrag(position, to.Value, DragFrames);
		else if (held > 0f) Input.FeedTouch(position, Mathf.CeilToInt(held / FrameTime));
		else Input.FeedTouch(position);
	}

	private static string Type(string name, string text)
	{
		UIInput input = FindActive<UIInput>(name);
		if (input == null) return "no active input " + name;
		try
		{
			input.isSelected = true;
			input.value = text;
			input.Submit();
			input.isSelected = false;
		}
		catch (Exception e)
		{
			Engine.Errors.Add(e);
			UnityEngine.Debug.LogException(e);
		}
		return null;
	}

	// The active windows, each with its active buttons, <ButtonName>, its gauges, <GaugeName: value>, and the text of
	// its active labels (those of its child windows and buttons under them).
	public string Screen()
	{
		StringBuilder text = new StringBuilder();
		TopWnd top = UnityEngine.Object.FindObjectOfType<TopWnd>();
		if (top != null) Write(text, top.transform, 0);
		// then the windows that other objects under the UI show for themselves (the notice manager's web views)
		if (top != null && top.transform.parent != null)
		{
			foreach (Transform t in top.transform.parent)
			{
				if (t != top.transform) Write(text, t, 0);
			}
		}
		return text.ToString();
	}

	private static void Write(StringBuilder text, Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Wnd wnd = t.GetComponent<Wnd>();
		if (wnd != null && !(wnd is TopWnd))
		{
			// a window that no parent window typed (the notice manager's) goes by its class
			string type = wnd.TheWndType != WndType.None ? wnd.TheWndType.ToString() : wnd.GetType().Name.Replace("Wnd", "");
			text.Append(' ', depth * 2).Append('[').Append(type).Append("]\n");
			++depth;
		}
		UIButton button = t.GetComponent<UIButton>();
		if (button != null)
		{
			text.Append(' ', depth * 2).Append('<').Append(t.name).Append(">\n");
			++depth;
		}
		// a gauge that takes touches, with its value
		UIProgressBar bar = t.GetComponent<UIProgressBar>();
		if (bar != null && t.GetComponent<Collider>() != null)
		{
			text.Append(' ', depth * 2).Append('<').Append(t.name).Append(": ").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(">\n");
		}
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
		{
			text.Append(' ', depth * 2).Append(t.name).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
		}
		for (int i = 0; i < t.childCount; ++i) Write(text, t.GetChild(i), depth);
	}
}
