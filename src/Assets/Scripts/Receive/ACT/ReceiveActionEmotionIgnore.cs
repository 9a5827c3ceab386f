/*
 * Sets the emotions window's TheEmotionIgnore flag to true; the packet body is never read.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionEmotionIgnore : ReceiveAction {
	private GameWnd gameWnd;

	public ReceiveActionEmotionIgnore() {}

	public override void InitWnd() {
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		gameWnd		= topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		// Without the game window the packet is dropped silently, with no log.
		if(gameWnd == null) 
			return;
		
		gameWnd.TheEmotionsWnd.TheEmotionIgnore = true;
	}
}
