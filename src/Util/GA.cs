/*
 * Singleton front for an analytics component that Init finds by name. It forwards the bundle
 * version, screen views, events, timings and session stops. Every call logs and does nothing while
 * the component is missing, so calls made before Init, or after a failed lookup, are dropped.
 */
using UnityEngine;

public class GA : MonoSingleton<GA>
{
	//***********************************************************
	// Fields
	//***********************************************************

	private GoogleAnalyticsV4 googleAnalytics = null;

	//***********************************************************
	// Funtions
	//***********************************************************
	public override void Init ()
	{
		googleAnalytics = UtilManager.Instance.FindComponent<GoogleAnalyticsV4>("GoogleAnalyticsV4");
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }
	}

	public void BundleVersion (string version)
	{
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }

		// Writes straight into the component's public field; nothing is sent by this call.
		googleAnalytics.bundleVersion = version;
	}

	public void LogScreen (string title)
	{
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }

		googleAnalytics.LogScreen(title);
	}
	
	/// <summary>
	/// value defaults to 0 when the caller has no number to attach.
	/// </summary>
	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value = 0)
	{
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }

		googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
	}

	public void LogTiming (string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }

		googleAnalytics.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
	}
	
	public void StopSession ()
	{
		if(googleAnalytics == null) { CLog.Instance.ErrorLog(); return; }

		googleAnalytics.StopSession();
	}
}
