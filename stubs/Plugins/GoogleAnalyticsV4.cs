// Stand-in for Google Analytics V4 (the service can't be had here): each hit is written to the console.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;

	public void LogScreen(string title)
	{
		Debug.Log("GA screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GA event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
	}

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Debug.Log("GA timing " + timingCategory + " " + timingInterval + " " + timingName + " " + timingLabel);
	}

	public void StopSession()
	{
		Debug.Log("GA stop session");
	}
}
