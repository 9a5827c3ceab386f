/*
 * Handles a tutorial packet by popping the ranking and roulette values in that order and storing
 * each as a Tutorial.Type on the user's account. This needs Init to have found the UserManager;
 * otherwise Do logs and stops.
 */
using UnityEngine;

public class ReceiveActionTutorial : ReceiveAction
{
	private UserManager userManager = null;



	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null){ MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	public override void Do(SP2Packet respond)
	{
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// ClientTutorial과 같은 순서 (랭킹, 룰렛)
		int ranking     = respond.PopInt();
		int roulette    = respond.PopInt();

		userManager.Tutorial.SetRanking(userManager.MyAccount, (Tutorial.Type)ranking);
		userManager.Tutorial.SetRoulette(userManager.MyAccount, (Tutorial.Type)roulette);
	}
}
