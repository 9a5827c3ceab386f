/*
 * Sends the login request: it sets the update window's text, shows the busy window, and pushes the
 * login type as an int, followed by the code string and the network's private IP, both as ASCII
 * bytes. OnInit finds the busy window under the top window and the update window under the title
 * window.
 */
using System.Text;
using UnityEngine;


// 서버에게 로그인 하겠어요.
public class SendActionConnect: SendAction
{

	/// <summary>
	/// Values are pushed as their int, so Google goes out as 1 and Device as 2.
	/// </summary>
	public enum LoginType
	{
		None = 0,
		Google = 1,
		Device = 2,
	}

	// 안드, 애플 코드
	private string ecode = string.Empty;

	// 로그인 타입.
	private LoginType loginType = LoginType.Google;

	// BusyWnd.
	private BusyWnd busyWnd;

	// UpdateWnd.
	private UpdateWnd updateWnd;

	// 설정.
	protected override void SetArguments()
	{
		loginType = (LoginType)GetArgument(0);
		ecode = (string)GetArgument(1);
	}

	// 초기화.
	protected override void OnInit()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;

		if (busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		TitleWnd titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;

		if (titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;

		if (updateWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	// 수행.
	protected override void OnDo()
	{
		// A null or empty code stops the send before any window changes.
		if (string.IsNullOrEmpty(ecode))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		if (busyWnd == null || updateWnd == null || network == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		updateWnd.SetText(TextType.SendActionConnect_OnDo);
		busyWnd.Show();

		// Encoding.ASCII turns any non-ASCII character into '?', so the code and the IP reach the
		// server unchanged only while they stay within ASCII.
		byte[] ecodePacketBytes = Encoding.ASCII.GetBytes(ecode);
		byte[] myIP = Encoding.ASCII.GetBytes(network.PrivateIP());

		// C2SConnect 1. 로그인 타입, 2. ECode, 3. PrivateIP.
		SP2Packet packet = new SP2Packet(packetId);

		packet.Push((int)loginType);
		packet.Push(ecodePacketBytes);
		packet.Push(myIP);

		Send(packet);
	}
}
