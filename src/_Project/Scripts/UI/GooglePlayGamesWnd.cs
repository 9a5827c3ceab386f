/*
 * Fades a panel in with its TweenAlpha on show and offers buttons that open the achievement and
 * leaderboard screens through UnityEngine.Social; the back button fades it out and the window
 * hides when that reverse fade ends.
 */
using UnityEngine;

public class GooglePlayGamesWnd : Wnd
{
	#region Field

	private const string ButtonNameAchievement = "ButtonAchievement";
	private const string ButtonNameLeaderBoard = "ButtonLeaderBoard";
	
	private TweenAlpha tweenAlpha;
	#endregion Field

	public override void SetType ()
	{
		wndType = WndType.GooglePlayGames;
	}

	protected override void OnInit ()
	{
		backButtonName = "backButton";
		tweenAlpha = gameObject.GetComponent<TweenAlpha> ();

		if (tweenAlpha == null) {
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

		InitUILabelSetter ();
	}

	protected override void InitUILabelSetter ()
	{
		uiLabelSetter.Init (transform);

		uiLabelSetter.AddLabelPathAndTextType ("ButtonLeaderBoard/Label",TextType.GooglePlayGamesWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType ("ButtonAchievement/Label",TextType.GooglePlayGamesWnd_InitUILabelSetter02);
		
		uiLabelSetter.SetUILabelText ();
	}
	
	protected override void OnShow ()
	{
		if (tweenAlpha == null) {
			return;
		}

		// Restarts the fade from its start value and clears the finish callback, so completing the
		// fade-in does not call a Hide left over from a back press.
		tweenAlpha.tweenFactor = 0f;
		
		tweenAlpha.PlayForward ();
		
		tweenAlpha.callWhenFinished = string.Empty;
		tweenAlpha.eventReceiver = gameObject;
	}

	public override void OnClick (string buttonName, GameObject theGameObject)
	{
		if (buttonName.Equals(backButtonName)) {
			ReverseTweenAlpha ();
		} else if (buttonName.Equals (ButtonNameAchievement)) {
			MonoSingleton<SoundManager>.Instance.Play (Sound.Type.CommonClick,0);

			UnityEngine.Social.ShowAchievementsUI ();
		} else if (buttonName.Equals (ButtonNameLeaderBoard)) {
			MonoSingleton<SoundManager>.Instance.Play (Sound.Type.CommonClick,0);
			UnityEngine.Social.ShowLeaderboardUI ();
		}
	}
	
	public void ReverseTweenAlpha ()
	{
		// NGUI calls Hide on this object once the reverse fade finishes, so the window stays
		// visible during the fade-out.
		tweenAlpha.PlayReverse ();
		
		tweenAlpha.callWhenFinished = "Hide";
		tweenAlpha.eventReceiver = gameObject;
	}
}
