/*
 * Runs one scripted lobby tutorial step, chosen by the player's tutorial stage. OnShow resets the
 * NPC effect and the overlay panel, starts a dialogue sequence on a LobbyTrainingLabelUpdater, and
 * records a State. OnUpdate polls that State every frame, and speech-button clicks move the
 * dialogue forward. When the dialogue reports its end, the polled handler does one of three
 * things: it builds a highlight overlay over a lobby button, it builds a disabled challenge button
 * that unlocks once its scale tween finishes, or it switches to the LobbyTutorialIndicate window.
 * Overlay pieces are cloned as children of the "Panel" UIPanel, which OnShow empties before each
 * run.
 */
using UnityEngine;

public class LobbyTutorialAIWnd : Wnd
{
	// ボタン
	private const string ButtonNameSpeech = "ButtonSpeech";
	private const string ButtonNameGame = "ButtonGame";
	private const string ButtonNameOpenChallenge = "OpenChallenge";
	
	// ゲームオブジェクト
	private const string GameObjectNamePanelSpeech = "PanelSpeech";
	private const string GameObjectNamePanel = "Panel";
	private const string GameObjectNamePanelMask = "PanelMask";
	private const string GameObjectNamePanelBack = "PanelBack";
	private const string GameObjectNamePanelNPC = "NPC";
	private const string GameObjectNameChallenge = "LabelChallenge";
	private const string GameObjectNameOpenChallenge = "LabelOpenChallenge";
	private const string GameObjectNameNotice = "LabelNotice";
	
	/// <summary>
	/// Members are cast to int and passed to GetPrefab, so their order is the prefab index: Mask is
	/// 0 and OpenChallenge is 5. Reordering or inserting members changes which prefab each call
	/// receives.
	/// </summary>
	private enum PrefabType
	{
		Mask,
		Indicator,
		Notice,
		Block,
		Button,
		OpenChallenge,
	}
	
	/// <summary>
	/// OnUpdate runs the one handler that matches the current value each frame. Each handler sets
	/// None once its work is done, except ProcessUpdaterEnd02, which moves on to
	/// ProcessOpenChallenge.
	/// </summary>
	private enum State
	{
		None, // なし
		ProcessUpdaterEnd01, // トレーニングのヒント説明が終わったか処理
		ProcessUpdaterEnd02, // 対戦の説明が終わったか処理
		ProcessOpenChallenge, // 対戦のボタンが開放されたか処理
		ProcessUpdaterEnd03, // トレーニングの導入説明オブジェクトが終わったか処理
	}
	
	private State state; // 状態
	
	/// <summary>
	/// Kept across shows. CreateEffect creates an effect only while this is null, and DestroyEffect
	/// clears Alive but keeps the reference.
	/// </summary>
	private Effect effectNPC; // エフェクト_NPC
	
	private EffectManager effectManager; // エフェクトマネージャ
	
	private UIPanel panelSpeech; // バルーン親パネル
	
	private UIPanel panel; // 親パネル
	private UIPanel panelBack; // フェードパネル
	private UIPanel panelNPC; // NPCパネル
	
	private LobbyWnd lobbyWnd; // LobbyWnd
	/// <summary>
	/// Plays the NPC dialogue. OnClick steps it forward, and the state handlers poll its IsEnd.
	/// </summary>
	private LobbyTrainingLabelUpdater updater; // LobbyTrainingLabelUpdater
	
	private UserManager userManager; // ユーザマネージャ
	/// <summary>
	/// These three are set by OnProcessUpdaterEnd02 and read each frame by OnProcessOpenChallenge.
	/// </summary>
	private UIButton button; // UI_ボタン
	private TweenScale tweenScale; // TweenScale
	private TweenAlpha tweenAlpha; // TweenAlpha
	
	private TouchBlockSetter setter = new TouchBlockSetter(); // TouchBlockSetter
	private TutorialStageManager tutorialStageManager; // チュートリアルステージマネージャ
	
	
	public override void SetType()
	{
		wndType = WndType.LobbyTutorialAI;
	}

	/// <summary>
	/// Dependencies are looked up in a fixed order. The first missing one is logged with its own
	/// code, 1 to 6, and the method returns, so every later field stays null. The panel lookups and
	/// label setup run only when all six lookups succeed.
	/// </summary>
	protected override void OnInit()
	{
		// EffectManager
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// PanelSpeech
		panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);

		// LobbyTrainingLabelUpdater
		updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
		if (null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// Init runs before the remaining lookups, so it still runs if TopWnd or a later manager is
		// missing.
		updater.Init();
		
		// TopWnd
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		// LobbyWnd
		lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
		if (null == lobbyWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		// UserManager
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		
		// TutorialStageManager
		tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
		if (null == tutorialStageManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		
		// Panel
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
		panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
		panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
		
		// ラベルのセットアップ
		InitUILabelSetter();
	}
	
	protected override void InitUILabelSetter()
	{
		if (null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// NPC名
		updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
	}
	
	protected override void OnShow()
	{
		// updater is not in this list because it is assigned before userManager. If its lookup
		// failed, OnInit returned early, userManager is still null, and this guard returns.
		if (null == effectManager ||
		    null == panelSpeech ||
		    null == panelBack ||
		    null == panelNPC ||
		    null == panel ||
		    null == userManager)
		{
			return;
		}
		
		// The old effect is retired first, then CreateEffect makes a new one only if no reference
		// is held. Overlay clones left from a previous run are then removed before the panels are
		// shown.
		DestroyEffect(); // エフェクトの破棄
		CreateEffect(); // エフェクト作成
		DestroyPanelChildren(); // PanelSpeechの子を破棄
		
		panelSpeech.gameObject.SetActive(true);
		panelBack.gameObject.SetActive(true);
		panelNPC.gameObject.SetActive(true);
		panel.gameObject.SetActive(true);
		
		// AI02GameBefore starts the hint dialogue and leads to ProcessUpdaterEnd01. AI02GameAfter
		// leads to ProcessUpdaterEnd02, and StoryGameBefore leads to ProcessUpdaterEnd03. For any
		// other stage no dialogue starts and state keeps its previous value.
		if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.AI02GameBefore)
		{
			updater.Do(LobbyTrainingLabelUpdater.Step.InduceAI02GameBefore);
			state = State.ProcessUpdaterEnd01;
		}
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.AI02GameAfter)
		{
			updater.Do(LobbyTrainingLabelUpdater.Step.InduceAI02GameAfter);
			state = State.ProcessUpdaterEnd02;
		}
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryGameBefore)
		{
			updater.Do(LobbyTrainingLabelUpdater.Step.Story01);
			state = State.ProcessUpdaterEnd03;
		}
	}
	
	/// <summary>
	/// エフェクトの破棄
	/// </summary>
	private void DestroyEffect()
	{
		if (null == effectNPC)
		{
			return;
		}
		
		effectNPC.Alive = false;
	}
	
	/// <summary>
	/// エフェクト作成
	/// </summary>
	private void CreateEffect()
	{
		if (null != effectNPC)
		{
			return;
		}
		
		effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform, null, true, true);
	}
	
	/// <summary>
	/// Panelの子供を破棄する
	/// </summary>
	private void DestroyPanelChildren()
	{
		if (null == panel)
		{
			return;
		}
		
		NGUITools.DestroyChildren(panel.transform);
	}
	
	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		// The speech button needs an exact name match, but the challenge branch uses Contains, so
		// any button whose name includes "OpenChallenge" takes it.
		if (buttonName.Equals(ButtonNameSpeech))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
			
			// The click sound plays even after the dialogue has ended. SetNext is called only
			// before the end.
			if (null == updater)
			{
				return;
			}
			
			// 終了じゃなければ次へ
			if (!updater.IsEnd())
			{
				updater.SetNext();
			}
		}
		else if (buttonName.Contains(ButtonNameOpenChallenge))
		{
			// 対戦を挑むボタンをタップしたとき
			
			if (null == tutorialStageManager ||
			    null == userManager)
			{
				return;
			}
			
			// The window hides before the stage advances. The stage passed to Do is read after
			// UpdateNextStage, so it is the new stage.
			Hide();
			
			tutorialStageManager.UpdateNextStage();
			tutorialStageManager.Do(userManager.Player.GetTutorialStage(userManager.MyAccount));
		}
	}
	
	protected override void OnUpdate()
	{
		if (State.ProcessUpdaterEnd01 == state)
		{
			OnProcessUpdaterEnd01();
		}
		else if (State.ProcessUpdaterEnd02 == state)
		{
			OnProcessUpdaterEnd02();
		}
		else if (State.ProcessOpenChallenge == state)
		{
			OnProcessOpenChallenge();
		}
		else if (State.ProcessUpdaterEnd03 == state)
		{
			OnProcessUpdaterEnd03();
		}
	}
	
	/// <summary>
	/// トレーニングのヒント説明が終わったか処理
	/// </summary>
	private void OnProcessUpdaterEnd01()
	{
		if (null == panelSpeech ||
		    null == panelBack ||
		    null == panelNPC)
		{
			return;
		}
		
		// Polled every frame until the dialogue ends. panel itself is not checked here because
		// OnShow sets this state only after confirming panel exists.
		if (!updater.IsEnd())
		{
			return;
		}
		
		DestroyEffect(); // エフェクトの破棄

		panelSpeech.gameObject.SetActive(false);
		panelBack.gameObject.SetActive(false);
		panelNPC.gameObject.SetActive(false);
		
		// マスク作成
		CreateMask(new Vector2(430f, 142f), new Vector4(0f, 0f, 600f, 300f));

		// お知らせ作成
		CreateNotice(new Vector2(-40f, 120f), TextType.LobbyTutorialAIWnd_OnProcessUpdaterEnd01);

		// インジゲータ
		CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(215f, 130f), new Vector3(0f, 180f, -90f));

		// ブロック作成
		CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

		// ボタン
		setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameGame), lobbyWnd);

		// Reset so this overlay is built only once per show.
		state = State.None;
	}

	/// <summary>
	/// マスク作成
	/// </summary>
	/// <param name="thePosition">ポジション</param>
	/// <param name="theSize">サイズ(x=left, y=bottom, z=right, w=top)</param>
	private void CreateMask(Vector2 thePosition, Vector4 theSize)
	{
		if (null == panel)
		{
			return;
		}

		// Each step returns silently if the clone, its UIPanel or its sprite is missing, leaving
		// the rest unset.
		GameObject clone = CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Mask), thePosition, Vector2.zero);
		if (null == clone)
		{
			return;
		}

		UIPanel panelClone = clone.GetComponent<UIPanel>();
		if (null == panelClone)
		{
			return;
		}

		// The position is applied to the clone's transform, and the Vector4 is copied unchanged
		// into its panel clip region. The first child sprite keeps its prefab RGB, and only its
		// alpha becomes 0.7.
		panelClone.baseClipRegion = theSize;

		UISprite sprite = panelClone.GetComponentInChildren<UISprite>();
		if (null == sprite)
		{
			return;
		}

		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.7f);
	}

	/// <summary>
	/// お知らせ作成
	/// </summary>
	private void CreateNotice(Vector2 thePosition, TextType theTextType)
	{
		if (null == panel)
		{
			return;
		}
		
		// The prefab's TweenScale is then removed with Destroy, which Unity applies at the end of
		// the frame. The first UILabel in the clone gets the localized text for theTextType.
		GameObject clone = CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Notice), thePosition, Vector2.zero);
		if (null == clone)
		{
			return;
		}

		// TweenScale
		Destroy(clone.GetComponent<TweenScale>());
		
		// UILabel
		UILabel uiLabel = clone.GetComponentInChildren<UILabel>();
		if (null == uiLabel)
		{
			return;
		}
		
		// テキスト
		uiLabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
	}
	
	/// <summary>
	/// UICreateに自動的に作らせないでタイプから生成して値を設定する
	/// </summary>
	private GameObject CreateByType(GameObject parent, GameObject prefab, Vector2 thePosition, Vector3 theEulerAngles)
	{	
		// Returns null when cloning fails so callers can skip. A Vector2 position becomes
		// localPosition with z 0, and Vector2.zero passed as the angle converts to no rotation.
		GameObject clone = Clone(parent, prefab);
		if (null == clone)
		{
			return null;
		}
		
		// 位置
		clone.transform.localPosition = thePosition;
		
		// 角度
		clone.transform.localEulerAngles = theEulerAngles;
		
		return clone;
	}
	
	/// <summary>
	/// クローンを作成し親のレイヤーに合わせ、フォントの差し替え
	/// </summary>
	/// <returns>The clone.</returns>
	/// <param name="parent">親</param>
	/// <param name="prefab">プレハブ</param>
	private GameObject Clone(GameObject parent, GameObject prefab)
	{		
		// NGUITools.AddChild instantiates the prefab under parent on the parent's layer.
		// UtilManager then sets fonts and atlases across the whole clone.
		GameObject clone = NGUITools.AddChild(parent, prefab);
		if (null == clone)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}
		
		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(clone.transform);
		
		return clone;
	}
	
	/// <summary>
	/// 指定されたボタンのTransformを返す
	/// </summary>
	private Transform FindButton(string theName)
	{
		if (null == lobbyWnd)
		{
			return null;
		}
		
		// Returns null when lobbyWnd is missing or no child matches, and that result goes straight
		// into setter.Do.
		return lobbyWnd.transform.FindChild(theName);
	}

	/// <summary>
	/// 対戦の説明が終わったか処理
	/// </summary>
	private void OnProcessUpdaterEnd02()
	{
		if (null == panelSpeech ||
		    null == panelBack ||
		    null == panelNPC)
		{
			return;
		}
		
		// Same polling as the first handler, but panelBack stays active here and only the speech
		// and NPC panels are hidden.
		if (!updater.IsEnd())
		{
			return;
		}
		
		DestroyEffect(); // エフェクトの破棄
		
		panelSpeech.gameObject.SetActive(false);
		panelNPC.gameObject.SetActive(false);

		// ブロック作成
		CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
		
		// 対戦を挑むボタン作成
		GameObject clone = CreateByType(panel.gameObject, GetPrefab((int)PrefabType.OpenChallenge), Vector2.zero, Vector2.zero);
		if (null == clone)
		{
			return;
		}
		
		// ボタンを無効化
		button = clone.GetComponent<UIButton>();
		if (null == button)
		{
			return;
		}
		
		button.enabled = false;
		
		// TweenScale
		tweenScale = button.GetComponent<TweenScale>();
		if (null == tweenScale)
		{
			return;
		}
		
		SetLabel(GameObjectNameChallenge, clone.transform, TextType.ChallengeWnd_InitUILabelSetter04); // 7対7
		SetLabel(GameObjectNameOpenChallenge, clone.transform, TextType.LobbyTutorialAIWnd_OnProcessUpdaterEnd02); // 対戦
		SetLabel(GameObjectNameNotice, clone.transform, TextType.LobbyTutorialRewardWnd_InitUILabelSetter03); // カードがもらえる
		
		// TweenAlpha
		tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameNotice, clone.transform);
		if (null == tweenAlpha)
		{
			return;
		}
		
		// The "card reward" notice stays hidden until the scale tween completes.
		tweenAlpha.gameObject.SetActive(false);
		
		state = State.ProcessOpenChallenge;
	}
	
	/// <summary>
	/// ラベルを設定
	/// </summary>
	private void SetLabel(string child, Transform theTransform, TextType theTextType)
	{
		// UILabel
		UILabel uiLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, theTransform);
		if (null == uiLabel)
		{
			return;
		}
		
		uiLabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
	}
	
	/// <summary>
	/// 対戦のボタンが開放されたか処理
	/// </summary>
	private void OnProcessOpenChallenge()
	{
		if (null == tweenScale ||
		    null == button ||
		    null == tweenAlpha)
		{
			return;
		}
		
		// 縮み終わってなければ待つ
		if (1.0f != tweenScale.tweenFactor)
		{
			return;
		}
		
		button.enabled = true;
		tweenAlpha.gameObject.SetActive(true);
		state = State.None;
	}
	
	/// <summary>
	/// トレーニングの導入説明オブジェクトが終わったか処理
	/// </summary>
	private void OnProcessUpdaterEnd03()
	{
		if (null == updater)
		{
			return;
		}
		
		if (!updater.IsEnd())
		{
			return;
		}

		DestroyEffect(); // エフェクトの破棄
		
		// Hands off to LobbyTutorialIndicate. For StoryGameBefore, that window then highlights the
		// lobby's training button.
		Change(wndType, WndType.LobbyTutorialIndicate);
		state = State.None;
	}
}
