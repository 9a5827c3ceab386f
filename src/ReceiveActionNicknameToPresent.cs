/*
 * Handlers that turn server packets into client state and UI changes, one ReceiveAction subclass
 * per packet kind. Init looks up manager components by name through UtilManager, InitWnd walks the
 * TopWnd window tree and caches the windows a handler needs, and Do reads the packet. Init and
 * InitWnd must run before Do, because Do first checks the cached references and logs and returns
 * if any is null. Each Do pops fields from SP2Packet in a fixed order, so that order has to match
 * the order the server wrote them in.
 */
using BomberSharedProtocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReceiveActionNickname : ReceiveAction
	{
		/// <summary>
		/// Codes the server sends in the first int of the reply. Do compares against the literals
		/// 1, 2 and 3, which are the Error, WrongSize and Exist positions here.
		/// </summary>
		private enum SubType
		{
			Succeed,
			Error,
			WrongSize,
			Exist
		}

		private UserManager userManager;

		private MessageWnd messageWnd;

		private PlayerInfoWnd playerInfoWnd;

		private BusyWnd busyWnd;

		private LobbyNicknameWnd lobbyNicknameWnd;

		public override void Init()
		{
			this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (this.userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
		}

		/// <summary>
		/// Each lookup returns early on failure, so a missing window leaves it and every later
		/// field null. Do's null check then blocks the whole handler, and the distinct ErrorLog
		/// numbers show which step failed.
		/// </summary>
		public override void InitWnd()
		{
			TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
			if (topWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			this.messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
			if (this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.playerInfoWnd = (topWnd.Find(WndType.PlayerInfo) as PlayerInfoWnd);
			if (this.playerInfoWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			this.lobbyNicknameWnd = (topWnd.Find(WndType.LobbyNickname) as LobbyNicknameWnd);
			if (this.lobbyNicknameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(6);
				return;
			}
			this.busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
			if (this.busyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(7);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.userManager == null || this.messageWnd == null || this.playerInfoWnd == null || this.busyWnd == null || this.lobbyNicknameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			// The busy indicator is hidden before the result code is read, so it is cleared
			// whichever branch runs.
			this.busyWnd.Hide();
			int num = respond.PopInt();
			if (num == 1)
			{
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do01), MessageWnd.Type.Ok, null,null);
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
			else if (num == 2)
			{
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do02), MessageWnd.Type.Ok, null, null);
				MonoSingleton<CLog>.Instance.ErrorLog(3);
			}
			else if (num == 3)
			{
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do03), MessageWnd.Type.Ok, null, null);
			}
			else
			{
				string text = string.Empty;
				respond.PopString(out text);
				// The name is stored for the local account first, then shown in the player info
				// label, and only then is the nickname entry window closed.
				this.userManager.SetName(this.userManager.MyAccount, text);
				this.playerInfoWnd.SetLabel(text);
				this.lobbyNicknameWnd.Hide();

			    // The nation int comes after the name string, so it can only be read after
			    // PopString has consumed the name.
			    int nation = respond.PopInt();
			    this.userManager.SetNation(this.userManager.MyAccount, nation);

				Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0f, success => {
				});
			}
		}
	}

public class ReceiveActionNoticeWealth : ReceiveAction
	{
		private NoticeWealthWnd noticeWealthWnd;

		/// <summary>
		/// The notice window is a child of the lobby window, not of TopWnd directly, so the lobby
		/// has to be resolved first.
		/// </summary>
		public override void InitWnd()
		{
			TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
			if (topWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			LobbyWnd lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
			if (lobbyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.noticeWealthWnd = (lobbyWnd.FindChild(WndType.NoticeWealth) as NoticeWealthWnd);
			if (this.noticeWealthWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.noticeWealthWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			// Packet layout is the message string followed by an int type, and both are passed
			// unchanged to the notice window.
			string message;
			respond.PopString(out message);
			int type = respond.PopInt();
			this.noticeWealthWnd.Show(message, type);
		}
	}

public class ReceiveActionPackOpen : ReceiveAction
	{
		private UserManager userManager;

		private BusyWnd busyWnd;

		private MessageWnd messageWnd;

		private PackOpenWnd packOpenWnd;

		private PlayerFragmentWnd shopPlayerFragmentWnd;

		private PlayerFragmentWnd lobbyPlayerFragmentWnd;

		private PlayerFragmentWnd questPlayerFragmentWnd;

		public override void Init()
		{
			this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (this.userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
		}

		/// <summary>
		/// This builds a chain of lookups: the shop, lobby and quest windows are only located to
		/// reach their PlayerFragment child. The three fragment displays are refreshed together in
		/// Do.
		/// </summary>
		public override void InitWnd()
		{
			TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
			if (topWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			this.busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
			if (this.busyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
			if (this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			this.packOpenWnd = (topWnd.Find(WndType.PackOpen) as PackOpenWnd);
			if (this.packOpenWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(4);
				return;
			}
			ShopWnd shopWnd = topWnd.Find(WndType.Shop) as ShopWnd;
			if (shopWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(5);
				return;
			}
			this.shopPlayerFragmentWnd = (shopWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd);
			if (this.shopPlayerFragmentWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(6);
				return;
			}
			LobbyWnd lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
			if (lobbyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(7);
				return;
			}
			this.lobbyPlayerFragmentWnd = (lobbyWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd);
			if (this.lobbyPlayerFragmentWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(8);
				return;
			}
			QuestWnd questWnd = topWnd.Find(WndType.Quest) as QuestWnd;
			if (questWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(9);
				return;
			}
			this.questPlayerFragmentWnd = (questWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd);
			if (this.lobbyPlayerFragmentWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(10);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.userManager == null || this.shopPlayerFragmentWnd == null || this.lobbyPlayerFragmentWnd == null || this.busyWnd == null || this.packOpenWnd == null || this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			this.busyWnd.Hide();
			// Packet layout is the pack maximum, the new fragment total, the effect type, a card
			// count, and then that many card type ints. Max and the effect type are set on the
			// window before any card is loaded.
			this.packOpenWnd.Max = respond.PopInt();
			int fragment = respond.PopInt();
			int effectType = respond.PopInt();
			int num = respond.PopInt();
			this.packOpenWnd.SetEffectType(effectType);
			// With a count of 0 or less, no card is loaded and no card event is logged, but the
			// fragment update below still runs.
			for (int i = 0; i < num; i++)
			{
				Identifier.Type type = (Identifier.Type)respond.PopInt();
				this.packOpenWnd.LoadCard(type, true);
				this.packOpenWnd.CheckShow();
				// One analytics event is logged per card received, keyed by the card type name.
				MonoSingleton<GA>.Instance.LogEvent("Card", "Pack", type.ToString(), 0L);
			}
			// The previous fragment total is read before SetFragment overwrites it, because the
			// gain logged below is the difference between the two.
			int fragment2 = this.userManager.Player.GetFragment(this.userManager.MyAccount);
			this.userManager.Player.SetFragment(this.userManager.MyAccount, fragment);
			// The fragment displays in the lobby, shop and quest windows are refreshed after the
			// stored total has been updated.
			this.lobbyPlayerFragmentWnd.SetFragment();
			this.shopPlayerFragmentWnd.SetFragment();
			this.questPlayerFragmentWnd.SetFragment();
			// Only a gain is reported. For example, an old total of 10 and a new total of 25 logs
			// 15, while an equal or lower new total logs nothing.
			int num2 = fragment - fragment2;
			if (num2 > 0)
			{
				MonoSingleton<GA>.Instance.LogEvent("Fragment", "Make", "Pack", (long)num2);
			}
		}
	}
public class ReceiveActionPainSharing : ReceiveAction
	{
		/// <summary>
		/// The number of lookup attempts. With the 0.5 second wait between them, the handler gives
		/// up after roughly 30 seconds.
		/// </summary>
		private const int MaxWaitCount = 60;

		private WeaponManager weaponManager;

		private UnitManager unitManager;

		public override void Init()
		{
			this.weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
			if (this.weaponManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
			if (this.unitManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.weaponManager == null || this.unitManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			List<int> list = new List<int>();
			// Packet layout is an account key, a count, and then that many damaged ids. A count of
			// 0 or less yields an empty list.
			int key = respond.PopInt();
			int num = respond.PopInt();
			for (int i = 0; i < num; i++)
			{
				list.Add(respond.PopInt());
			}
			// The coroutine is started on the unitManager component, so the waiting is driven by
			// that object's Unity coroutine scheduler rather than happening inside Do.
			this.unitManager.StartCoroutine(this.WeaponReFireAfterWait(list, key));
		}

		/// <summary>
		/// Polls the weapon manager for a PainSharing weapon until one exists or MaxWaitCount
		/// attempts have passed. It then hands the damaged ids to that weapon and fires it. If the
		/// weapon never appears, it logs an error and the ids are dropped.
		/// </summary>
		public IEnumerator WeaponReFireAfterWait(List<int> damagedIds, int account)
		{
			WeaponPainSharing weapon = null;
			for (int i = 0; i < MaxWaitCount; i++)
			{
				weapon = (this.weaponManager.FindByType(Weapon.Type.PainSharing) as WeaponPainSharing);
				// The wait only happens while the weapon is still missing, so a weapon found on
				// the first lookup is used in the same frame.
				if (weapon == null)
				{
					yield return new WaitForSeconds(0.5f);
				}
				else{
					break;
				}
			}
			// The loop can exit either by break with a weapon or after the last attempt with null,
			// and this check separates those two outcomes.
			if (weapon == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
			}
			else
			{
				weapon.AddDamagedIds(damagedIds);
				weapon.SetActiveAndFire();
			}
		}
	}

public class ReceiveActionPayload : ReceiveAction
	{
		/// <summary>
		/// Declared values are Succeed and Error. Do tests the first int against the literal 1,
		/// which is the Error position.
		/// </summary>
		private enum SubType
		{
			Succeed,
			Error
		}

		private BusyWnd busyWnd;

		private MessageWnd messageWnd;

		private AndroidManager androidManager;

		public override void Init()
		{
			this.androidManager = MonoSingleton<UtilManager>.Instance.FindComponent<AndroidManager>("AndroidManager");
			if (this.androidManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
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
			this.busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
			if (this.busyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
			if (this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.busyWnd == null || this.messageWnd == null || this.androidManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			int num = respond.PopInt();
			// On the error code, the busy indicator is hidden and an error message is shown
			// immediately. No further fields are read.
			if (num == 1)
			{
				this.busyWnd.Hide();
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPayload_Do), MessageWnd.Type.Ok, null, null);
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			string text;
			int productId = 0;
			// The payload string precedes the product id in the packet, so the string must be
			// popped first.
			respond.PopString(out text);
			productId = respond.PopInt();
			// A zero product id or an empty payload is handled like the server error above: the
			// busy indicator is hidden and the same message is shown.
			if (productId == 0 || string.IsNullOrEmpty(text))
			{
				this.busyWnd.Hide();
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPayload_Do), MessageWnd.Type.Ok, null, null);
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			// The purchase is started through a coroutine on androidManager, and the busy
			// indicator stays up until the coroutine finishes or fails.
			this.androidManager.StartCoroutine(this.DelayedPluginPurchase(productId, text));
		}

		/// <summary>
		/// Waits two seconds, then asks the Android manager to start the purchase with the product
		/// id and payload. On a true result it ends without touching the UI. On false it hides the
		/// busy indicator and shows the payload error message.
		/// </summary>
		private IEnumerator DelayedPluginPurchase(int productId, string payload)
		{
			// The references are checked again because the coroutine runs later, outside Do.
			if (this.androidManager == null || this.busyWnd == null || this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				yield break;
			}
			yield return new WaitForSeconds(2f);
			if (this.androidManager.PluginPurchase(productId, payload))
			{
				yield break;
			}
			this.busyWnd.Hide();
			this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPayload_Do), MessageWnd.Type.Ok, null, null);
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}



public class ReceiveActionPingLevel : ReceiveAction
	{
		private PingLevelWnd pingLevelWnd;

		public override void InitWnd()
		{
			TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
			if (topWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			// The ping window is a child of the game window, so this handler only resolves while
			// the game window exists in the TopWnd tree.
			GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
			if (gameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.pingLevelWnd = (gameWnd.FindChild(WndType.PingLevel) as PingLevelWnd);
			if (this.pingLevelWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.pingLevelWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			// The packet carries a single float ping, which is always displayed as the opponent's
			// value.
			float ping = respond.PopFloat();
			this.pingLevelWnd.Do(ping, PingLevelWnd.Type.Opponent);
		}
	}

public class ReceiveActionPirateCannon : ReceiveAction
	{
		private UnitManager unitManager;

		public override void Init()
		{
			this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
			if (this.unitManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.unitManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			// Packet layout is the acting unit id, the target id and the damage, which are read in
			// that order and forwarded as-is.
			int id = respond.PopInt();
			int targetId = respond.PopInt();
			int damage = respond.PopInt();
			this.WeaponFire(id, targetId, damage);
		}

		/// <summary>
		/// Resolves the unit through the unit manager's Id registry and passes the attack to its
		/// SkillPirateCannon component. A missing unit logs 1 and a unit without the skill logs 2,
		/// and in both cases the attack is dropped.
		/// </summary>
		private void WeaponFire(int id, int targetId, int damage)
		{
			Identifier identifier = this.unitManager.Id.Find(id);
			if (identifier == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			SkillPirateCannon component = identifier.GetComponent<SkillPirateCannon>();
			if (component == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			component.SetAttackAction(targetId, damage);
		}
	}

public class ReceiveActionPlayer : ReceiveAction
	{
		private UserManager userManager;

		private TrainingManager trainingManager;

		public override void Init()
		{
			this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (this.userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			this.trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
			if (this.trainingManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.userManager == null || this.trainingManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
				return;
			}
			// The eight ints arrive in the order gold, gem, trophy, wins, losses, level, exp,
			// fragment, and Player.Set takes them in the same order.
			int gold = respond.PopInt();
			int gem = respond.PopInt();
			int trophy = respond.PopInt();
			int winCount = respond.PopInt();
			int loseCount = respond.PopInt();
			int level = respond.PopInt();
			int exp = respond.PopInt();
			int fragment = respond.PopInt();
			this.userManager.Player.Set(this.userManager.MyAccount, gold, gem, trophy, winCount, loseCount, level, exp, fragment);
			// Storing the player values marks the local account as fully connected.
			this.userManager.SetState(this.userManager.MyAccount, User.State.StateConnectComplete);
			// The training manager's level is kept in step with the player level just received.
			this.trainingManager.Level = level;
		}
	}

public class ReceiveActionPresent : ReceiveAction
	{
		/// <summary>
		/// Cast from the first int of the packet: 0 Add, 1 Delete, 2 Error, 3 ErrorFull. Any other
		/// value matches no branch but still reaches TogglePresentNew.
		/// </summary>
		private enum SubType
		{
			Add,
			Delete,
			Error,
			ErrorFull
		}

		private UserManager userManager;

		private CardInfoManager cardInfoManager;

		private BusyWnd busyWnd;

		private MessageWnd messageWnd;

		private LobbyWnd lobbyWnd;

		private PresentWnd presentWnd;

		private PlayerGoldWnd playerGoldWnd;

		private PlayerGemWnd playerGemWnd;

		private ReportWnd reportWnd;

		private CouponWnd couponWnd;

		public override void Init()
		{
			this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
			if (this.userManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			this.cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
			if (this.cardInfoManager == null)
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
			this.busyWnd = (topWnd.Find(WndType.Busy) as BusyWnd);
			if (this.busyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
				return;
			}
			this.messageWnd = (topWnd.Find(WndType.Message) as MessageWnd);
			if (this.messageWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			this.lobbyWnd = (topWnd.FindChild(WndType.Lobby) as LobbyWnd);
			if (this.lobbyWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(4);
				return;
			}
			this.presentWnd = (topWnd.FindChild(WndType.Present) as PresentWnd);
			if (this.presentWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(5);
				return;
			}
			this.reportWnd = (topWnd.FindChild(WndType.Report) as ReportWnd);
			if (this.reportWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(6);
				return;
			}
			this.playerGoldWnd = (this.lobbyWnd.FindChild(WndType.PlayerGold) as PlayerGoldWnd);
			if (this.playerGoldWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(8);
				return;
			}
			this.playerGemWnd = (this.lobbyWnd.FindChild(WndType.PlayerGem) as PlayerGemWnd);
			if (this.playerGemWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(9);
				return;
			}
			this.couponWnd = (this.lobbyWnd.FindChild(WndType.Coupon) as CouponWnd);
			if (this.couponWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(10);
				return;
			}
		}

		public override void Do(SP2Packet respond)
		{
			if (this.userManager == null || this.busyWnd == null || this.messageWnd == null || this.lobbyWnd == null || this.presentWnd == null || this.playerGoldWnd == null || this.playerGemWnd == null || this.reportWnd == null || this.couponWnd == null || this.cardInfoManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(1);
				return;
			}
			// The busy indicator is hidden only if it is showing, since present packets can arrive
			// without a pending request.
			if (this.busyWnd.IsShow())
			{
				this.busyWnd.Hide();
			}
			ReceiveActionPresent.SubType subType = (ReceiveActionPresent.SubType)respond.PopInt();
			if (subType == ReceiveActionPresent.SubType.Add)
			{
				this.Add(respond);
			}
			else if (subType == ReceiveActionPresent.SubType.Delete)
			{
				this.Delete(respond);
			}
			else if (subType == ReceiveActionPresent.SubType.Error)
			{
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPresent_Do01), MessageWnd.Type.Ok, null,null);
			}
			else if (subType == ReceiveActionPresent.SubType.ErrorFull)
			{
				this.messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPresent_Do02), MessageWnd.Type.Ok, null, null);
			}
			// Runs after every subtype, so the lobby's new-present marker always reflects the
			// stored list after this packet.
			this.TogglePresentNew();
		}

		/// <summary>
		/// Each entry is an id, name, type, item code, count and a day value, followed by year,
		/// month, day, hour and minute for its last time.
		/// </summary>
		private void Add(SP2Packet respond)
		{
			int num = respond.PopInt();
			for (int i = 0; i < num; i++)
			{
				int num2 = respond.PopInt();
				string itemName = "";
				respond.PopString(out itemName);
				int num3 = respond.PopInt();
				int itemCode = respond.PopInt();
				int count = respond.PopInt();
				int day = respond.PopInt();
				int year = respond.PopInt();
				int month = respond.PopInt();
				int day2 = respond.PopInt();
				int hour = respond.PopInt();
				int minute = respond.PopInt();
				// Seconds are fixed at 0. DateTime's constructor throws if any of the five values
				// is out of range, which stops the rest of the packet from being processed.
				DateTime lastTime = new DateTime(year, month, day2, hour, minute, 0);
				// A failed store add logs and returns straight away. Later entries are not read,
				// and the present window is not refreshed.
				if (!this.userManager.Present.Add(this.userManager.MyAccount, num2, itemName, num3, itemCode, count, day, lastTime))
				{
					MonoSingleton<CLog>.Instance.ErrorLog();
					return;
				}
				// While the coupon window is open, each added present is also shown in the report
				// window.
				if (this.couponWnd.IsShow())
				{
					this.reportWnd.Do((PresentData.Type)num3, itemCode, count, MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionPresent_Do03));
				}
			}
			// An open present window is refreshed by hiding and showing it again. A closed window
			// is left alone.
			if (!this.presentWnd.IsShow())
			{
				return;
			}
			this.presentWnd.Hide();
			this.presentWnd.Show();
		}

		/// <summary>
		/// Packet layout is a count followed by that many present ids. Each id is removed from the
		/// stored list, and from the open present window as well.
		/// </summary>
		private void Delete(SP2Packet respond)
		{
			int num = respond.PopInt();
			for (int i = 0; i < num; i++)
			{
				int num2 = respond.PopInt();
				this.userManager.Present.Remove(this.userManager.MyAccount, num2);
				if (this.presentWnd.IsShow())
				{
					this.presentWnd.Remove(num2);
				}
			}
		}

		/// <summary>
		/// Turns the lobby's new-present marker on when the local account has at least one present.
		/// A null or empty list turns it off.
		/// </summary>
		private void TogglePresentNew()
		{
			IList<PresentData> datas = this.userManager.Present.GetDatas(this.userManager.MyAccount);
			if (datas == null || datas.Count == 0)
			{
				this.lobbyWnd.PresentNew(false);
				return;
			}
			this.lobbyWnd.PresentNew(true);
		}
	}
