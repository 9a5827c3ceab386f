/*
 * Schedules, repeats and cancels Android local notifications by calling static methods of a Java
 * notification plugin through AndroidJavaClass. Init creates the plugin handle once, and Clear
 * disposes it, after which Init may create it again. The TimeSpan overloads convert to
 * milliseconds and fall through to the millisecond overloads, which make the native call; the
 * overloads without an id pick a random one. Each scheduling call returns the id for later use
 * with CancelNotification, or -1 when Init has not run.
 */
using UnityEngine;
using System;

public class LocalNotification : MonoBehaviour
{
	private AndroidJavaClass pluginClass;

	//----- method -----

	public void Init()
	{
		if(pluginClass != null)
			return;

		pluginClass = new AndroidJavaClass("net.agasper.unitynotification.UnityNotificationManager");
	}

	public int SendNotification(TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		// Random.Next returns a non-negative int, so a generated id can never equal the -1 failure
		// value, though two calls can still draw the same id.
		int id = new System.Random().Next();
		return SendNotification(id, (long)(int)(delay.TotalSeconds * 1000), title, message, bgColor, sound, vibrate, lights, bigIcon);
	}

	public int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		return SendNotification(id, (long)(int)(delay.TotalSeconds * 1000), title, message, bgColor, sound, vibrate, lights, bigIcon);
	}

	public int SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		// Without Init the call is skipped and logged, and callers get -1 instead of an id.
		if(pluginClass == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return -1;
		}

		// The message is passed twice as two separate arguments, and the color is packed as
		// r*65536 + g*256 + b, so (255, 128, 0) becomes 16744448.
		pluginClass.CallStatic("SetNotification", id, delayMs, title, message, message, sound?1:0, vibrate?1:0, lights ? 1 : 0, bigIcon, "ic_stat_notice_icon_white", (int)bgColor.r*256*256 + (int)bgColor.g*256 + (int)bgColor.b, Application.bundleIdentifier);

		return id;
	}

	public int SendRepeatingNotification(TimeSpan delay, TimeSpan timeout, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		int id = new System.Random().Next();
		return SendRepeatingNotification(id, (long)(delay.TotalSeconds * 1000), (long)(timeout.TotalSeconds * 1000), title, message, bgColor, sound, vibrate, lights, bigIcon);
	}

	public int SendRepeatingNotification(int id, TimeSpan delay, TimeSpan timeout, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		return SendRepeatingNotification(id, (long)(delay.TotalSeconds * 1000), (long)(timeout.TotalSeconds * 1000), title, message, bgColor, sound, vibrate, lights, bigIcon);
	}

	public int SendRepeatingNotification(int id, long delayMs, long timeoutMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
	{
		if(pluginClass == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return -1;
		}

		pluginClass.CallStatic("SetRepeatingNotification", id, delayMs, title, message, message, timeoutMs, sound?1:0, vibrate?1:0, lights ? 1 : 0, bigIcon, "ic_stat_notice_icon_white", (int)bgColor.r*256*256 + (int)bgColor.g*256 + (int)bgColor.b, Application.bundleIdentifier);

		return id;
	}

	public void CancelNotification(int id)
	{
		if(pluginClass == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		pluginClass.CallStatic("CancelNotification", id);
	}

	public void Clear()
	{
		if(pluginClass != null)
		{
			pluginClass.Dispose();
			pluginClass = null;
		}
	}
}
