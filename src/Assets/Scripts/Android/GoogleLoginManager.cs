/*
 * Wraps Google Play Games sign-in for Unity's Social API and reports the outcome through
 * OnEventAuthenticate with the Google login type. Init must run first, because Activate makes
 * PlayGamesPlatform the active Social platform that Login and Logout cast to.
 */
using GooglePlayGames;
using UnityEngine;

public class GoogleLoginManager : MonoBehaviour
{
	public delegate void DelegateHandler(SendActionConnect.LoginType loginType, string encode);
	public event DelegateHandler OnEventAuthenticate;

	protected Network network;
	private const int MaxLoginIdPlusOne = 51;

	//----- method -----

	public void Init()
	{
		PlayGamesPlatform.Activate();
		network = MonoSingleton<UtilManager>.Instance.FindComponent<Network>("Network");
		if(network == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public void Login()
	{
		// A user who is already signed in gets the event at once, with no second Authenticate
		// call.
		if(Social.localUser.authenticated == true)
		{
			if(OnEventAuthenticate != null)
				OnEventAuthenticate(SendActionConnect.LoginType.Google, (Social.localUser as PlayGamesLocalUser).id);
			return;
		}

		Social.localUser.Authenticate(
		(bool success) => 
		{
			// Subscribers receive a null id on failure, so they must treat null as a failed login.
			if(success == false)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				if(OnEventAuthenticate != null)
					OnEventAuthenticate(SendActionConnect.LoginType.Google, null);
			}
			else
			{
				if(OnEventAuthenticate != null)
					OnEventAuthenticate(SendActionConnect.LoginType.Google, (Social.localUser as PlayGamesLocalUser).id);
			}
		}
		); 
	}

	public bool Logout()
	{
		if(Social.localUser.authenticated == false)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return false;
		}
		(Social.Active as PlayGamesPlatform).SignOut();
		return true;
	}
}
