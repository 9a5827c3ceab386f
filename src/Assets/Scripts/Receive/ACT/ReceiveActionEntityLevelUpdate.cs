/*
 * Updates one entity's level and exp from the server. It first saves the entity's previous level
 * and exp, then stores the new values. It then passes a record of the old state to the result
 * screen's entity level window.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionEntityLevelUpdate : ReceiveAction {
	private UserManager	userManager;
	private EntityLevelWnd entityLevelWnd;
	
	public ReceiveActionEntityLevelUpdate() {}

	public override void Init() {
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) {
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
		
		GameWnd gameWnd		= topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		ResultWnd resultWnd		= gameWnd.FindChild(WndType.Result) as ResultWnd;
		if(resultWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		entityLevelWnd = resultWnd.FindChild(WndType.EntityLevel) as EntityLevelWnd;
		if(entityLevelWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		if(userManager == null || entityLevelWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Unlike the insert packet, there is no type field: only id, level and exp.
		int id		= respond.PopInt();
		int level	= respond.PopInt();
		int exp		= respond.PopInt();
		
		// 이전 값
		EntityLevelData entityLevelData		= userManager.EntityLevel.FindData(userManager.MyAccount, id);
		// If the entity is not in the store, nothing is updated and the window gets no record.
		if (entityLevelData == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		// The old values are copied into locals before Set runs, so they stay as they were before
		// the update.
		int prevLevel	= entityLevelData.Level;
		int prevExp		= entityLevelData.Exp;
		
		if(userManager.EntityLevel.Set(userManager.MyAccount, id, level, exp) == false) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		// Sent only after Set succeeds. Its first argument is the stored record's Id and its
		// second is the packet id, followed by the saved level and exp.
		entityLevelWnd.AddPrevEntityLevelData(new EntityLevelData(entityLevelData.Id, id, prevLevel, prevExp));
	}
}
