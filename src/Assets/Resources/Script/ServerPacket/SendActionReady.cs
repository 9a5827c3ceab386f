/*
 * Sends a packet with no payload, then marks the local account as StateReady in UserManager.
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionReady].
/// (2017.01.31) - 여정을 시작함을 보고합니다.
/// </summary>
public class SendActionReady : SendAction
{
	private UserManager userManager = null;

	public SendActionReady()
	{

	}
	// 초기화.
	protected override void OnInit()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{

	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		// The packet goes out before the UserManager check, so it is sent even when UserManager
		// was not found; only the state change is skipped.
		Send(packet);
		//----
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		userManager.SetState(userManager.MyAccount, User.State.StateReady);
	}
}
