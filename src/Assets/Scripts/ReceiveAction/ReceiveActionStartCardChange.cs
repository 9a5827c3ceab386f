/*
 * Redraws one start card when the server confirms a change. After a success code it reads two
 * integers and an Identifier.Type and passes them to the start-card window's Redraw; code 1 is
 * only logged.
 */
using UnityEngine;

public class ReceiveActionStartCardChange : ReceiveAction
{
	private enum SubType
	{
		Succeed = 0,
		Error = 1
	}

	private GameWnd gameWnd;

	/// <summary>
	/// The game window is the only reference this handler resolves, and nothing is looked up in
	/// Init.
	/// </summary>
	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
		else
		{
			gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
			if (gameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
		}
	}

	public override void Do(SP2Packet respond)
	{
		int num = respond.PopInt();
		if (num == 1)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		int index = respond.PopInt();
		int index2 = respond.PopInt();
		Identifier.Type type = (Identifier.Type)respond.PopInt();
		gameWnd.TheStartCardWnd.Redraw(index, index2, type);
	}
}
