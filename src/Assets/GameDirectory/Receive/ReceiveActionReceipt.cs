/// <summary>
/// Handles the server's reply to a purchase receipt. After hiding the busy window, Do reads a
/// result code. Code 1 shows an error message and stops. Any other code pops a string: code 2 shows
/// a second message, while the remaining codes also pop a gem value, store it for the local
/// account, refresh the shop and lobby gem windows and play a sound. Both of these last paths pass
/// the string to androidManager.PluginConsume.
/// </summary>
public class ReceiveActionReceipt : ReceiveAction
{
	private enum SubType
	{
		Succeed,
		Error,
		ErrorAlreadyHave
	}

	private UserManager userManager;

	private BusyWnd busyWnd;

	private MessageWnd messageWnd;

	private PlayerGemWnd shopPlayerGemWnd;

	private PlayerGemWnd lobbyPlayerGemWnd;

	private AndroidManager androidManager;

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
		if (androidManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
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
		busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
		if (messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		Wnd wnd = topWnd.Find(WndType.Shop);
		if (wnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		// The shop's gem window is found as a child of the shop window, and the lobby's gem window
		// below as a child of the lobby window.
		shopPlayerGemWnd = (wnd.FindChild(WndType.PlayerGem) as PlayerGemWnd);
		if (shopPlayerGemWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		wnd = topWnd.Find(WndType.Lobby);
		if (wnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		lobbyPlayerGemWnd = (wnd.FindChild(WndType.PlayerGem) as PlayerGemWnd);
		if (lobbyPlayerGemWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null || busyWnd == null || messageWnd == null || shopPlayerGemWnd == null || lobbyPlayerGemWnd == null || androidManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		int num = respond.PopInt();
		// The busy window is hidden before any branch, so every accepted reply clears it,
		// including the early-return error.
		busyWnd.Hide();
		if (num == 1)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionReceipt_Do01), MessageWnd.Type.Ok, null, null);
			return;
		}
		// The string is popped only after code 1 has returned, so a code-1 packet is read as a
		// single integer.
		respond.PopString(out string s);
		if (num == 2)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionReceipt_Do02), MessageWnd.Type.Ok, null, null);
			androidManager.PluginConsume(s);
		}
		else
		{
			int value = 0;
			value = respond.PopInt();
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionReceipt_Do03), MessageWnd.Type.Ok, null, null);
			userManager.Player.SetGem(userManager.MyAccount, value);
			shopPlayerGemWnd.SetGem();
			lobbyPlayerGemWnd.SetGem();
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonGold, 0);
			androidManager.PluginConsume(s);
		}
	}
}
