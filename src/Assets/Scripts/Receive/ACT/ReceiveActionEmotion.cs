/*
 * Shows an emotion from the opponent. The packet holds one int, which is turned into an
 * EmotionWnd.Type name. Init caches MapManager, and InitWnd caches the game window.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionEmotion : ReceiveAction {
	private GameWnd gameWnd;
	private MapManager mapManager;

	public ReceiveActionEmotion() {}

	public override void Init() {
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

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
		
		// The int is read before the null check, so the packet is read even when the emotion is
		// not shown.
		int emotionType = respond.PopInt();

		if(gameWnd == null || mapManager == null)
			return;
		
		// The int is cast to EmotionWnd.Type and its name is passed. A value with no named member
		// gives its digits as text, through Enum.ToString.
		gameWnd.TheEmotionsWnd.CreateEmotion(Identifier.Team.Opponent, ((EmotionWnd.Type)emotionType).ToString());
	}
}
