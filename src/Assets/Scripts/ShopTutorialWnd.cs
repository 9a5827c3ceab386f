/*
 * Runs the shop tutorial overlay as a state machine that OnUpdate polls every frame. OnInit looks
 * up the panels, the sibling pack list and its pop-up, the pack-open window under TopWnd, and the
 * user and tutorial-stage managers. OnShow hides the parent's NPC effect, spawns its own, opens
 * the speech panel on the first dialogue and marks the first pack item as free, then enters the
 * first state. Each state handler returns early until its condition holds, then rebuilds the mask,
 * block, indicator, notice and button guides through the shared TutorialSetter and moves to the
 * next state, ending at None. Clicks on the speech button advance the dialogue.
 */
using UnityEngine;

public class ShopTutorialWnd : Wnd
{
    // ボタン名
    // -------- //
    // ＰＵＳＨ //	
	// -------- //
    private const string ButtonNameSpeech = "ButtonSpeech";

    // オブジェクト名
    // -------------------- //
    // ＰＵＳＨ_ドキュメント //	
	// -------------------- //
	private const string GameObjectNameBack = "ButtonBack";									// 戻るボタン
    private const string GameObjectNamePanelSpeech = "PanelSpeech";                         // 吹き出しパネル
	private const string GameObjectNamePanelBack = "PanelBack";							    // 黒パネル
	private const string GameObjectNamePanelMask = "PanelMask";							    // マスクパネル
	private const string GameObjectNamePanel = "Panel";									    // パネル
	private const string GameObjectNameShopNPC = "ShopNPC";									// ショップＮＰＣ
	private const string GameObjectNamePanelNPC = "PanelNPC";								// ＮＰＣパネル
	private const string GameObjectNameButtonOk = "ButtonOk";									// ＯＫボタン

	/// <summary>
	/// Looked up under the first pack item (price and free) and under the pack pop-up
	/// (explanation), not under this window.
	/// </summary>
	private const string GameObjectNameFree = "LabelFree";									// 無料
	private const string GameObjectNamePrice = "LabelPrice";									// 値段
	private const string GameObjectNameLabelExplanation = "LabelExplanation";				// 説明

    // プレハブタイプ
    private enum PrefabType
    {
        /// <summary>
        /// Each value is cast to int and passed to GetPrefab, so reordering members changes which
        /// prefab a step receives.
        /// </summary>
        Mask = 0,
        Indicator,
        Notice,
        Block,
        Button
    }

    // ＳＴＡＴＥ
    private enum State
    {
		/// <summary>
		/// Listed in the order the steps run; OnUpdate dispatches on the current value, and None
		/// makes it do nothing.
		/// </summary>
		None = 0,
		ProcessUpdaterEnd01,
		ProcessTouchItem,
		ProcessTouchOK,
		ProcessStartPackOpen,
		ProcessEndPackOpen,
		ProcessUpdaterEnd02
    }

	// 状態
	private State state;

	// ウィンドウ
	private LobbyTrainingLabelUpdater updater;

    // ゲームオブジェクト（取得）	
	private UIPanel panel;
	private UIPanel panelSpeech;
	private UIPanel panelBack;
	private UIPanel panelMask;
	private UIPanel panelNPC;
	/// <summary>
	/// The parent window's own NPC effect, deactivated in OnShow and reactivated only when the
	/// final step completes.
	/// </summary>
	private Effect effectParent;
    /// <summary>
    /// This window's NPC effect; DestroyEffect marks it not alive before each new Create overwrites
    /// the reference.
    /// </summary>
    private Effect effectNPC;
	private EffectManager effectManager;
	private ShopPackWnd packWnd;
	private ShopPackPopUpWnd popUpWnd;
	private PackOpenWnd packOpenWnd;
	private UserManager userManager;
	private TutorialStageManager tutorialStageManager;

	// チュートリアルセッター
	private TutorialSetter setter = new TutorialSetter();
	
	// タイプセット
	public override void SetType() { wndType = WndType.ShopTutorial; }
	
	// 初期化
	protected override void OnInit()
	{
		// ゲームオブジェクトの取得
		panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
		panelMask = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelMask, transform);		
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
		panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
		panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
		// The updater is searched under the speech panel. Each failed lookup below returns early
		// and leaves the remaining fields null, and the null guards in OnShow and the state
		// handlers then make them do nothing.
		updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
		if(updater == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		// A missing parent returns without logging, so packWnd and everything after it stay null
		// and OnShow exits at its guard.
		if(parentWnd == null) { return; }
		packWnd = parentWnd.FindChild(WndType.ShopPack) as ShopPackWnd;
		if(packWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
		popUpWnd = packWnd.FindChild(WndType.ShopPackPopUp) as ShopPackPopUpWnd;
		if(popUpWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
		packOpenWnd = topWnd.FindChild(WndType.PackOpen) as PackOpenWnd;
		if(packOpenWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(7); return; }
		tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
		if(tutorialStageManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(8); return; }

		// Reached only when every lookup succeeded, so the updater is initialised and named only
		// in a fully wired window.
		updater.Init();
        InitUILabelSetter();
	}

    /// <summary>
    /// Only sets the NPC name on the updater; this window registers no labels with uiLabelSetter.
    /// </summary>
    protected override void InitUILabelSetter()
    {
        if(updater == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
        updater.SetNPCName(TextType.ShopTutorialWnd_InitUILabelSetter);
    }

	// 表示時の処理
	protected override void OnShow()
	{
        // If any of these is missing, showing does nothing and the state is left unchanged.
        if (panelSpeech == null || panelBack == null || effectManager == null || panelNPC == null || panelMask == null || packWnd == null) { return; }

        // パネルの子要素をデストロイ
        DestroyPanelChildren();

		// エフェクトをデストロイ
		DestroyEffect();

		// 親ウィンドウのＮＰＣエフェクトをデストロイ
		DestroyParentWndEffectNPC();

		// ＮＰＣエフェクト生成
        effectNPC = effectManager.Create(Effect.Type.UIShopNPC, panelNPC.transform, null, true, true);
		
		// 吹き出しパネルを表示
        panelSpeech.gameObject.SetActive(true);

		// The dark back panel and the mask panel appear together with the speech panel and stay up
		// until the first dialogue ends.
		panelBack.gameObject.SetActive(true);
        panelMask.gameObject.SetActive(true);

        // 台詞更新
        updater.Do(LobbyTrainingLabelUpdater.Step.Shop01);

		// プロダクトラベルを変更
		ChangeProductLabel(false, true);

		// 状態変更
		state = State.ProcessUpdaterEnd01;
	}

	// パネルの子要素をデストロイ
	private void DestroyPanelChildren()
	{
        // Clears both the guide panel and the mask panel, so each step builds its guides onto
        // empty panels.
        if(panel == null || panelMask == null) { return; }

        // パネルの子要素を全て破壊
		NGUITools.DestroyChildren(panel.transform);
        NGUITools.DestroyChildren(panelMask.transform);
    }

	// エフェクトのデストロイ
	private void DestroyEffect()
	{
		// Marks the effect as not alive rather than destroying it; the stale reference remains
		// until the next Create replaces it.
		if(effectNPC == null) { return; }
		effectNPC.Alive = false;
	}

    // 親ウィンドウのNPCエフェクト
    private void DestroyParentWndEffectNPC()
    {
        // Searches the parent for ShopNPC and stores its effect in effectParent, so the final step
        // can show it again.
        var shopNPC = parentWnd.transform.FindChild(GameObjectNameShopNPC);
        if (shopNPC == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
		effectParent = shopNPC.GetComponentInChildren<Effect>();
		if(effectParent == null) { return; }
        effectParent.gameObject.SetActive(false);
    }

    // プロダクトラベルを変更
	private void ChangeProductLabel(bool activePrice, bool activeFree)
	{
        // インジケーター作成用の最初のアイテムを取得
        var item = packWnd.GetFirstItem();
		// Uses the first pack item, which the tutorial targets. It returns at the first missing
		// label, so a missing price label leaves the free label untouched. OnShow calls this with
		// (false, true), hiding the price and showing the free label with tutorial text; after the
		// pack opens, (true, false) reverses that and leaves the text as it is.
		if (item == null) { return; }
        
        // 値段用のＵＩラベルの表示切替
        var price = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNamePrice, item.transform);
        if (price == null) { return; }
        price.gameObject.SetActive(activePrice);

		// 無料用のＵＩラベルの表示切替
		var free = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameFree, item.transform);
        if (free == null) { return; }
		free.gameObject.SetActive(activeFree);

		// テキストの設定
		if(!activeFree) { return; }
		// The text is written only when the free label is being shown.
		free.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopTutorialWnd_ChangeProductLabel);
	}

    // クリック時の処理
    public override void OnClick(string buttonName, GameObject theGameObject)
	{
        // 吹き出しパネルを押した時の処理
        if (buttonName.Equals(ButtonNameSpeech))
        {
			// サウンド再生
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

			// ウィンドウチェック
            if (updater == null){ return; }
			
            // 台詞を進める
            if (!updater.IsEnd())
            {
                // Once the dialogue has ended, further clicks only play the sound; the state
                // handlers poll IsEnd to move on.
                updater.SetNext();
            }
        }
	}

	// 更新
	protected override void OnUpdate()
	{
		// 台詞が終わり次第、次のウィンドウを表示
		if(state == State.ProcessUpdaterEnd01) { OnProcessUpdaterEnd01(); }
		else if(state == State.ProcessTouchItem) { OnProcessTouchItem(); }
		else if(state == State.ProcessTouchOK) { OnProcessTouchOK(); }
		else if(state == State.ProcessStartPackOpen) { OnProcessStartPackOpen(); }
		else if(state == State.ProcessEndPackOpen) { OnProcessEndPackOpen(); }
		else if(state == State.ProcessUpdaterEnd02) { OnProcessUpdaterEnd02(); }
	}

    /// <summary>
    /// Waits for the first dialogue to finish. It then moves the NPC effect onto the parent window,
    /// hides the speech and back panels, and points the mask, indicator and notice at the first
    /// pack item.
    /// </summary>
    private void OnProcessUpdaterEnd01()
    {
        if (panel == null || panelMask == null || panelSpeech == null || panelBack == null || packWnd == null || parentWnd == null) { return; }
        
		// 更新が終了していない場合は戻る
        if (!updater.IsEnd()) { return; }

		// エフェクトを破棄
		DestroyEffect();

		// ページを破棄
		DestroyPanelChildren();
				
        // ＮＰＣエフェクトを生成
        effectNPC = effectManager.Create(Effect.Type.UIShopNPC, parentWnd.transform, null, true, true);

        // The mask panel stays active here; only the speech and back panels go away.
        panelBack.gameObject.SetActive(false);
        panelSpeech.gameObject.SetActive(false);
		
		// マスクを作成
		setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(-196.0f, -80.0f), new Vector4(0.0f, 0.0f, 450.0f, 650.0f), 0.7f);

		// ブロックを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

		// インジケーターを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-190.0f, 0.0f), Vector3.zero);

		// 吹き出しを作成
		setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(70.0f, 10.0f), TextType.ShopTutorialWnd_OnProcessUpdaterEnd01, true);

		// ボタン
		var item = packWnd.GetFirstItem();
		// If the item or its clicker is missing, the state stays ProcessUpdaterEnd01 and this
		// handler runs again next frame.
		if(item == null) { return; }
		var clicker = item.GetComponent<ButtonClicker>();
		if(clicker == null) { return; }
        // The setter receives the first item's clicker and the pack window, together with the
        // Button prefab and the guide panel.
        setter.CreateButton(clicker, packWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));

		// 状態更新
		state = State.ProcessTouchItem;
    }

    /// <summary>
    /// Waits until the pack pop-up is showing, then moves the guides onto the pop-up's OK button.
    /// </summary>
    private void OnProcessTouchItem()
    {
		if(panel == null || panelMask == null || popUpWnd == null) { return; }

		// ポップアップウィンドウの表示チェック
		if(!popUpWnd.IsShow()) { return; }

		// ページを破棄
		DestroyPanelChildren();

		// マスク
        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(173.0f, -223.0f), new Vector4(0.0f, 0.0f, 300.0f, 150.0f), 0.55f);
	
		// ブロックを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

		// インジケーターを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(180.0f, -170.0f), Vector3.zero);

		// 吹き出しを作成
		setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-70.0f, -150.0f), TextType.ShopTutorialWnd_OnProcessUpdaterEnd01, true);

		// 決定用ボタン
		var ok = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameButtonOk, popUpWnd.transform);
        // Without the OK button the state stays ProcessTouchItem and this step repeats on later
        // frames.
        if (ok == null) { return; }
        setter.CreateButton(ok, popUpWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));

		// メッセージを変更
        var explanation = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelExplanation, popUpWnd.transform);
        if (explanation == null) { return; }
		// Fills the SetPackInfo03 format text with the arguments 1 and 0.
		explanation.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ShopPackPopUpWnd_SetPackInfo03), 1, 0);

		// 状態変更
		state = State.ProcessTouchOK;
    }

    /// <summary>
    /// Waits until the player's free shop reward reads Accept and the card list holds at least 39
    /// entries. With 38 cards it keeps waiting; with 39 it advances the saved tutorial stage and
    /// clears the guides.
    /// </summary>
    private void OnProcessTouchOK()
    {
		if(userManager== null || tutorialStageManager == null) { return; }

		// 無料で受け取っていない場合は戻る
		if(userManager.Free.Shop(userManager.MyAccount) != Free.Type.Accept) { return; }

		// カードのデータを取得
        var datas = userManager.Card.GetDatas(userManager.MyAccount);
        // A null card list keeps the state at ProcessTouchOK, so the check repeats next frame.
        if (datas == null) { return; }

		// カードの枚数を取得
        if (datas.Count < 39) { return; }

        // 次のセーブデータを更新
        tutorialStageManager.UpdateNextStage();

       	// ページを破棄
        DestroyPanelChildren();

		// 状態変更
		state = State.ProcessStartPackOpen;
    }

	/// <summary>
	/// Waits for the pack-open window to appear, then restores the price label and hides the free
	/// label on the first item.
	/// </summary>
	private void OnProcessStartPackOpen()
	{
		// パックオープンウィンドウのチェック
		if(packOpenWnd == null) { return; }
		if(!packOpenWnd.IsShow()) { return; }

		// プロダクトラベルを変更
        ChangeProductLabel(true, false);

		// 状態変更
		state = State.ProcessEndPackOpen;
	}

	/// <summary>
	/// Waits for the pack-open window to close, then brings back the NPC effect under panelNPC and
	/// starts the second dialogue.
	/// </summary>
	private void OnProcessEndPackOpen()
	{
		// ウィンドウのチェック
        if (packOpenWnd == null || panelBack == null || panelSpeech == null) { return; }

		// パックオープンウィンドウのチェック
        if (packOpenWnd.IsShow()) { return; }
		
		// エフェクトを破棄
        DestroyEffect();

		// ＮＰＣエフェクトを生成
        effectNPC = effectManager.Create(Effect.Type.UIShopNPC, panelNPC.transform, null, true, true);

        // These two panels were hidden at the end of the first dialogue and return for the second.
        panelBack.gameObject.SetActive(true);
        panelSpeech.gameObject.SetActive(true);

		// 台詞更新
        updater.Do(LobbyTrainingLabelUpdater.Step.Shop02);

		// 状態変更
		state = State.ProcessUpdaterEnd02;
	}

	/// <summary>
	/// After the second dialogue, restores the parent's NPC effect, hides this window's panels and
	/// builds the final guide around the parent's back button.
	/// </summary>
	private void OnProcessUpdaterEnd02()
	{
        if (panelSpeech == null || panelBack == null || panelNPC == null || panelMask == null || panel == null) { return; }

        // 更新が終了していない場合は戻る
        if (!updater.IsEnd()) { return; }

		// 親ＮＰＣエフェクトを表示
		if(effectParent != null) {
			// effectParent stays null if OnShow found no effect under ShopNPC, and then nothing is
			// restored.
			effectParent.gameObject.SetActive(true);
		}

		// 吹き出しパネルを非表示
        panelSpeech.gameObject.SetActive(false);

		// パネルを非表示
		panelBack.gameObject.SetActive(false);
		// The indicator for this step is rotated by -90 on z, unlike the earlier steps, which pass
		// a zero rotation.
		panelNPC.gameObject.SetActive(false);
		
		// マスク
		setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(-515.0f, 326.0f), new Vector4(0.0f, 0.0f, 400.0f, 120.0f), 0.7f);
        
		// ブロックを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

		// インジケーターを作成
		setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-370.0f, 315.0f), new Vector3(0.0f, 0.0f, -90.0f));

		// 吹き出しを作成
		setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-110.0f, 315.0f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd02, true);

        // ボタンを作成
        var back = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameBack, parentWnd.transform);
        // If the back button is missing the state stays ProcessUpdaterEnd02, and this handler
        // repeats next frame.
        if (back == null) { return; }
        // Setting state to None below stops all further polling of this window.
        setter.CreateButton(back, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));

		// 状態変更
		state = State.None;
	}

}
