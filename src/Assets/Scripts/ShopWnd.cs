/*
 * Runs the shop screen. Tab toggles switch between the ticket, pack, gem and leader child windows,
 * and the back button closes one open message or pop-up per press before returning to the lobby.
 * OnInit caches the managers, the currency windows, the four toggles keyed by ViewType, and the
 * pop-up, busy and pack-open windows. OnShow opens the pack tab, creates the NPC effect once,
 * refreshes the currencies and shows the tutorial child only at the Shop tutorial stage. The type
 * field remembers the last tab so that MessageAction and ResetShowViewType can restore it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopWnd : Wnd
{
	// ボタン名
	private const string ButtonNameBack = "ButtonBack";								    // 戻るボタン
	private const string ButtonNameTabTicket = "ButtonTabTicket";							// チケット
	private const string ButtonNameTabPack = "ButtonTabPack";								// パック
	private const string ButtonNameTabGem = "ButtonTabGem";									// ジェム
	private const string ButtonNameTabLeader = "ButtonTabLeader";							// リーダー

	// フィールド
	private StageManager stageManager;                      // ステージ
	private PlayerGoldWnd playerGoldWnd;					// プレイヤーゴールド
	private PlayerGemWnd playerGemWnd;						// プレイヤージェム
	private PlayerFragmentWnd playerFragmentWnd;			// プレイヤーフラグメント
    /// <summary>
    /// Must hold all four ViewType keys before SetView or MessageAction runs, because their loops
    /// index each value below MAX directly and a missing key throws.
    /// </summary>
    private Dictionary<ViewType, UIToggle> toggles = new Dictionary<ViewType, UIToggle>();
	/// <summary>
	/// The last tab chosen; it defaults to ShopPack, the zero value of the enum, before any click.
	/// </summary>
	private ViewType type;
	/// <summary>
	/// Created on the first OnShow and kept for later shows, so the effect is not duplicated.
	/// </summary>
	private Effect effectShopNPC;							// ＮＰＣエフェクト
	private PackOpenWnd packOpenWnd;						// パック開封ウィンドウ
	private ShopTicketPopUpWnd ticketPopUpWnd;				// チケット説明ポップアップウィンドウ
	private ShopPackPopUpWnd packPopUpWnd;					// パック説明ポップアップウィンドウ
	private BusyWnd busyWnd;								// ビジーウィンドウ
	private UserManager userManager;						// ユーザー管理

	public override void SetType() { wndType = WndType.Shop; }
	protected override void OnInit()
	{
		// 親ウィンドウのＢＡＣＫボタンを処理
        backButtonName = "backButton";

        // ステージマネージャの取得
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if(stageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		// プレイヤーゴールドウィンドウの取得
		playerGoldWnd = FindChild(WndType.PlayerGold) as PlayerGoldWnd;
		if(playerGoldWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
		
		// プレイヤージェムウィンドウの取得
		playerGemWnd = FindChild(WndType.PlayerGem) as PlayerGemWnd;
		if(playerGemWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
		
		// トグルボタンの取得
		toggles.Clear();
        // The Clear above prevents Dictionary.Add from throwing on duplicate keys if OnInit runs
        // again.
        var ticket = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Panel/ButtonTabTicket", transform);
		if(ticket == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
		toggles.Add(ShopWnd.ViewType.ShopTicket, ticket);
		var pack = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Panel/ButtonTabPack", transform);
		if(pack == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
		toggles.Add(ShopWnd.ViewType.ShopPack, pack);
		var gem = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Panel/ButtonTabGem", transform);
		if(gem == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }
		toggles.Add(ShopWnd.ViewType.ShopGem, gem);
		var leader = MonoSingleton<UtilManager>.Instance.GetChild<UIToggle>("Panel/ButtonTabLeader", transform);
		if(leader == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }
		toggles.Add(ShopWnd.ViewType.ShopLeader, leader);

		// プレイヤーフラグメントウィンドウの取得
		playerFragmentWnd = FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
		if(playerFragmentWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(8); return; }

        // トップウィンドウの取得
        var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(9); return; }
		
		// パック開封ウィンドウの取得
		packOpenWnd = topWnd.FindChild(WndType.PackOpen) as PackOpenWnd;
		if(packOpenWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(10); return; }

		// ショップチケットウィンドウの取得
		ShopTicketWnd ticketWnd = FindChild(WndType.ShopTicket) as ShopTicketWnd;
		if(ticketWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(11); return; }
		
		// ショップチケットポップアップウィンドウの取得
		ticketPopUpWnd = ticketWnd.FindChild(WndType.ShopTicketPopUp) as ShopTicketPopUpWnd;
		if(ticketPopUpWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(12); return; }
		
		// ショップパックウィンドウの取得
		ShopPackWnd packWnd = FindChild(WndType.ShopPack) as ShopPackWnd;
		if(packWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(13); return; }
		
		// ショップパックポップアップウィンドウの取得
		packPopUpWnd = packWnd.FindChild(WndType.ShopPackPopUp) as ShopPackPopUpWnd;
		if(packPopUpWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(14); return; }

		// ビジーウィンドウの取得
		busyWnd = topWnd.FindChild(WndType.Busy) as BusyWnd;
		if(busyWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(15); return; }

		// ユーザーマネージャーの取得
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(16); return; }

        // Reached only when every lookup above succeeded.
        InitUILabelSetter();
	}

    /// <summary>
    /// The setter is initialised first, then path and text pairs are registered, and SetUILabelText
    /// writes them all at the end.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        // テキストセッター初期化
        uiLabelSetter.Init(transform);
        // テキストをラベルにセットしていく
        uiLabelSetter.AddLabelPathAndTextType("LabelShop", TextType.ShopWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonTabPack/LabelPack", TextType.ShopWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonTabLeader/LabelLeader", TextType.ShopSender_ProductTypeName02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonTabGem/LabelGem", TextType.ShopSender_ProductTypeName03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonTabTicket/LabelTicket", TextType.ShopWnd_InitUILabelSetter03);
        uiLabelSetter.SetUILabelText();
    }
	
	// クリック時の処理
	public override void OnClick(string buttonName, GameObject gameObject)
	{
		// 戻るボタンを押した時の処理
        if (buttonName.Equals(ButtonNameBack) || buttonName.Equals(backButtonName))
		{
            // ユーザーマネージャーの取得
			if(userManager == null) { return; }

			// チュートリアル以下の場合は戻る
			if(userManager.Player.GetTutorialStage(userManager.MyAccount) < TutorialStage.TutorialStageType.MyCard) { return; }

			// ビジーウィンドウのチェック
			if(busyWnd != null)
			{
				// The back press is ignored before the MyCard tutorial stage and while the busy or
				// pack-open window is showing; in those cases no sound plays.
				if(busyWnd.IsShow()) { return; }
			}
			
			// パックオープンウィンドウのチェック
			if(packOpenWnd != null)
			{
				if(packOpenWnd.IsShow()) { return; }
			}

			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
	
			// メッセージウィンドウのチェック
			if(messageWnd != null)
			{
				// Each press closes only the first open window among the message, the pack pop-up
				// and the ticket pop-up, and then returns. For example, with both a message and
				// the pack pop-up open, the first press hides the message, the second hides the
				// pop-up and the third goes to the lobby.
				if(messageWnd.IsShow())
				{
					messageWnd.Hide();
					return;
				}
			}

			// ポップアップウィンドウのチェック
			if(packPopUpWnd != null)
			{
				if(packPopUpWnd.IsShow())
				{
					packPopUpWnd.Hide();
					return;
				}
			}
			if(ticketPopUpWnd != null)
			{
				if(ticketPopUpWnd.IsShow())
				{
					ticketPopUpWnd.Hide();
					return;
				}
			}

			// type resets to ShopPack, so the next restore uses the pack tab.
			Change(wndType, WndType.Lobby);
            type = ShopWnd.ViewType.ShopPack;
        }
        // チケットボタン
		else if (buttonName.Equals(ButtonNameTabTicket))
        {
			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			// Each tab click switches the view and records the tab, so MessageAction can reselect
			// it later.
			SetView(ShopWnd.ViewType.ShopTicket);
			type = ShopWnd.ViewType.ShopTicket;
        }
		// パックボタン
		else if (buttonName.Equals(ButtonNameTabPack))
        {
			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			SetView(ShopWnd.ViewType.ShopPack);
			type = ShopWnd.ViewType.ShopPack;
        }
		// ジェムボタン
		else if (buttonName.Equals(ButtonNameTabGem))
        {
			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			SetView(ShopWnd.ViewType.ShopGem);
			type = ShopWnd.ViewType.ShopGem;
        }
		// リーダーボタン
		else if (buttonName.Equals(ButtonNameTabLeader))
        {
			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			SetView(ShopWnd.ViewType.ShopLeader);
			type = ShopWnd.ViewType.ShopLeader;
		}
	}

	// メッセージアクションタイプ
	public enum MessageActionType
	{
		/// <summary>
		/// The only action; MessageAction reacts to OK alone.
		/// </summary>
		OK = 0					// ＯＫ
	}
	
	// ビュータイプ
	public enum ViewType
	{
		/// <summary>
		/// The loops run from ShopPack up to MAX, so new tabs must be added before MAX, and each
		/// needs a toggle.
		/// </summary>
		ShopPack = 0,			// パック
		ShopTicket,				// チケット
		ShopGem,				// ジェム
		ShopLeader,				// リーダー
		MAX						// 最大
	}

	// Messageの処理
	public override void MessageAction (object actionType)
	{
		// The unboxing cast throws for any boxed value other than MessageActionType or its
		// underlying int.
		MessageActionType type = (MessageActionType)actionType;

        // After OK, every toggle is cleared and the saved tab is selected again, which undoes any
        // toggle change the message left behind.
        if (type == MessageActionType.OK)
        {
			// トグルボタンを解除
			for(int i = (int)ViewType.ShopPack; i < (int)ViewType.MAX; ++i) {
				toggles[(ViewType)i].Set(false);
			}
			
			// トグルボタンの選択
			toggles[this.type].Set(true);
		}
	}
	
	// 表示ビューを設定
	public void SetView(ShopWnd.ViewType showType)
	{
		// トグルボタンのチェック
		if(!toggles.ContainsKey(showType)) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		// ショップチケット
		if(showType == ShopWnd.ViewType.ShopTicket)
		{
			// The ticket and gem views also show RefoundNotice, while the pack and leader views
			// hide it. Each branch logs its screen name to GA.
			ShowChild(WndType.ShopTicket);
			ShowChild(WndType.RefoundNotice);
			HideChild(WndType.ShopPack);
			HideChild(WndType.ShopGem);
			HideChild(WndType.ShopLeader);

			// 解析ログを送る
			MonoSingleton<GA>.Instance.LogScreen("ShopTicket");
		}
		// ショップパック
		else if(showType == ShopWnd.ViewType.ShopPack)
		{
			ShowChild(WndType.ShopPack);
			HideChild(WndType.ShopTicket);
			HideChild(WndType.ShopGem);
			HideChild(WndType.ShopLeader);
			HideChild(WndType.RefoundNotice);

			// 解析ログを送る
			MonoSingleton<GA>.Instance.LogScreen("ShopPack");
		}
		// ショップジェム
		else if(showType == ShopWnd.ViewType.ShopGem)
		{
			ShowChild(WndType.ShopGem);
			ShowChild(WndType.RefoundNotice);
			HideChild(WndType.ShopTicket);
			HideChild(WndType.ShopPack);
			HideChild(WndType.ShopLeader);
			
			// 解析ログを送る
			MonoSingleton<GA>.Instance.LogScreen("ShopGem");
		}
		// ショップリーダー
		else if(showType == ShopWnd.ViewType.ShopLeader)
		{
			ShowChild(WndType.ShopLeader);
			HideChild(WndType.ShopGem);
			HideChild(WndType.ShopTicket);
			HideChild(WndType.ShopPack);
			HideChild(WndType.RefoundNotice);
			
			// 解析ログを送る
			MonoSingleton<GA>.Instance.LogScreen("ShopLeader");
		}

		// トグルボタンを解除
		for(int i = (int)ViewType.ShopPack; i < (int)ViewType.MAX; ++i) {
			// Clearing every toggle before setting the chosen one leaves exactly one tab selected.
			toggles[(ViewType)i].Set(false);
		}
		
		// トグルボタンの選択
		toggles[showType].Set(true);
	}

	// 表示時の処理
	protected override void OnShow()
	{
        // If any of these is missing the view is not set and no currency is refreshed.
        if (playerGoldWnd == null || playerGemWnd == null || userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		// ショップ表示
		SetView(ShopWnd.ViewType.ShopPack);

		// ＮＰＣエフェクト生成
		if(effectShopNPC == null)
		{
            // Created under this window only when no effect is held yet.
            var effect = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
            if (effect == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
			effectShopNPC = effect.Create(Effect.Type.UIShopNPC, transform, null, true, true);
		}
		
		// ゴールド更新
		playerGoldWnd.SetGold();
		
		// ジェム更新
		playerGemWnd.SetGem();
		
		// フラグメント更新
		playerFragmentWnd.SetFragment();

        // チュートリアル確認
        if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Shop) {
            // The tutorial child shows only when the stage equals Shop; at any other stage it is
            // hidden.
            ShowChild(WndType.ShopTutorial);
        } else {
            HideChild(WndType.ShopTutorial);
        }
	}

	// 表示ビュータイプ再設定
	public void ResetShowViewType() {
		// Reapplies the remembered tab, which falls back to ShopPack after a back press or before
		// any tab click.
		SetView(type);
	}
}
