/*
 * Loads the account's entity levels from a packet: a count, then four ints per entry, each passed
 * to UserManager.EntityLevel.Add for MyAccount.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class ReceiveActionEntityLevel : ReceiveAction {
	private UserManager	userManager;

	public ReceiveActionEntityLevel() {}

	public override void Init() {
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override void Do(SP2Packet respond) {
		
		if(userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		int count = respond.PopInt();
		
		for(int i=0;i<count;++i) {
			// C# evaluates arguments left to right, so the four PopInt calls fill Add's parameters
			// in packet order. If one Add fails, the rest of the entries are not read.
			if(userManager.EntityLevel.Add(userManager.MyAccount, respond.PopInt(), respond.PopInt(), respond.PopInt(), respond.PopInt()) == false) {
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}
	}
}
