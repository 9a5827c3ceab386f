/*
 * Shows an OK message built from a limit value sent by the server, with the title window and its
 * Exit action attached to the message.
 */
using UnityEngine;

public class ReceiveActionLimit : ReceiveAction
{
	private MessageWnd messageWnd;
	private TitleWnd titleWnd;

	public ReceiveActionLimit()
	{
	}

	public override void InitWnd()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		messageWnd = topWnd.FindChild(WndType.Message) as MessageWnd;
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
		if (titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (messageWnd == null || titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		var limit = respond.PopInt();
		// The integer fills the format placeholder of the ReceiveActionLimit_Do text. What happens
		// on the Ok press is decided by TitleWnd for MessageActionType.Exit.
		messageWnd.Message(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionLimit_Do), limit), MessageWnd.Type.Ok, titleWnd, TitleWnd.MessageActionType.Exit);
	}
}
