/*
 * Applies season-reward responses to the season reward window. A leading code selects one of three
 * outcomes: an error message, a new reward list entry, or setting the season number and rank and
 * then showing the window. Code 2 adds to the list, while any code of 3 or above sets the number
 * and rank and calls Show.
 */
using UnityEngine;

public class ReceiveActionSeasonReward : ReceiveAction
{
	public enum SubType
	{
		Error = 0,
		ErrorPresentFull = 1,
		Continue = 2,
		End = 3
	}

	private UserManager userManager;
	private SeasonRewardWnd seasonRewardWnd;

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		seasonRewardWnd = topWnd.FindChild(WndType.SeasonReward) as SeasonRewardWnd;
		if (seasonRewardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		int num = respond.PopInt();
		// Codes 0 and 1 carry no further fields; code 1 reuses the text of the present-full error.
		if (num == 0)
		{
			seasonRewardWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionSeasonReward_Do01), MessageWnd.Type.Ok, null, null);
			return;
		}
		if (num == 1)
		{
			seasonRewardWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPresent_Do02), MessageWnd.Type.Ok, null, null);
			return;
		}
		// Any code of 2 or more carries two integers: for 2 they form a list entry, for every
		// higher code they are passed as season number and rank.
		int value = respond.PopInt();
		int value2 = respond.PopInt();
		if (num == 2)
		{
			seasonRewardWnd.AddSeasonRewardList(value, value2);
		}
		else
		{
			seasonRewardWnd.SetSeasonNumberAndSeasonRank(value, value2, true);
			seasonRewardWnd.Show();
		}
	}
}
