/*
 * Checks the chosen leader id against the local account's leaders. If the id fails, it tells the
 * player through an OK message window; otherwise it shows the busy window and sends the id. OnInit
 * looks up UserManager, then TopWnd, then TopWnd's busy and message windows, and stops at the
 * first one that is missing. OnDo refuses to run unless all three cached references exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionSelectLeaderId].
/// (2018.01.26) - 기사단에 선택할 지휘관 보고.
/// </summary>
public class SendActionSelectLeaderId : SendAction
{
	private int leaderId = 0;
	private UserManager userManager = null;
	private BusyWnd busyWnd = null;
	private MessageWnd messageWnd = null;

	public SendActionSelectLeaderId()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		leaderId = (int)GetArgument(0);
	}
	// 초기화.
	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		//----
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		messageWnd = topWnd.FindChild(WndType.Message) as MessageWnd;
		if (messageWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
	}
	// 준비.
	protected override void OnDo()
	{
		//----
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		if (busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		if (messageWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
		//----
		bool valid = false;
		//----
		IList<LeaderData> leaderDatas = userManager.Leader.GetDatas(userManager.MyAccount);
		// A null leader list logs and returns without showing any message to the player.
		if (leaderDatas == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		foreach (LeaderData leaderData in leaderDatas) {
			if (leaderData.Id != leaderId) {
				continue;
			}
			valid = true;
			break;
		}
		//----
		if (leaderId <= 0 || !valid) {
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.SendActionSelectLeaderId_OnDo), MessageWnd.Type.Ok);
			return;
		}
		//----
		busyWnd.Show();
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(leaderId);
		Send(packet);
	}
}
