/*
 * Applies the server's reply to a deck selection. Code 1 shows an error message. Code 0 stores the
 * chosen deck index for the player's account and resets the card window's view if it is shown. Any
 * other code is only logged.
 */
using UnityEngine;

public class ReceiveActionSelectDeckId : ReceiveAction
{
	public enum SubType
	{
		Succeed = 0,
		Error = 1
	}

	private UserManager userManager;
	private MessageWnd messageWnd;
	private MyCardWnd myCardWnd;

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
		messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		myCardWnd = (topWnd.Find(WndType.MyCard) as MyCardWnd);
		if (myCardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || messageWnd == null || myCardWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		int num = respond.PopInt();
		// An error reply carries no deck index, so nothing more is read.
		if (num == 1)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionSelectDeckId_Do), MessageWnd.Type.Ok, null, null);
			return;
		}
		if (num == 0)
		{
			// The deck index follows the code only on success.
			int index = respond.PopInt();
			userManager.Player.SetSelectDeckId(userManager.MyAccount, index);
			// A hidden card window is left untouched; only the stored index changes.
			if (myCardWnd.IsShow())
			{
				myCardWnd.SetView(MyCardWnd.ViewType.CardListDefault);
			}
		}
		else
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}
	}
}
