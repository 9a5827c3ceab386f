/*
 * Highlights one lobby button according to the player's tutorial stage. On each show it first
 * empties its "Panel" child. For Quest, Shop, MyCard, ChallengeGameBefore or StoryGameBefore it
 * then clones a dimmed mask, a notice label, an indicator, a full-panel touch block and a proxy
 * button. The proxy is passed, with the matching lobby button's Transform, to TouchBlockSetter.
 * Positions and clip regions are fixed per stage, and for any other stage the panel stays empty.
 */
using UnityEngine;

public class LobbyTutorialIndicateWnd : Wnd
{
	// ゲームオブジェクト
	private const string GameObjectNamePanel = "Panel";
	
	// ボタン
	private const string ButtonNameQuest = "ButtonQuest";
	private const string ButtonNameShop = "ButtonShop";
	private const string ButtonNameMyCard = "ButtonMyCard";
	private const string ButtonNameChallenge = "ButtonChallenge";
	private const string ButtonNameTraining = "ButtonTraining";
	private const string ButtonNameRanking = "ButtonRanking";
	
	/// <summary>
	/// Cast to int for GetPrefab, so the order is the prefab index, from Mask at 0 to Button at 4.
	/// </summary>
	private enum PrefabType
	{
		Mask,
		Indicator,
		Notice,
		Block,
		Button,
	}
	
	private UIPanel panel; // 親パネル
	
	private UserManager userManager; // ユーザマネージャ
	private LobbyWnd lobbyWnd; // LobbyWnd
	
	/// <summary>
	/// A single instance is reused across shows. Each stage branch hands it the new proxy button,
	/// the target lobby button and lobbyWnd.
	/// </summary>
	private TouchBlockSetter setter = new TouchBlockSetter(); // TouchBlockSetter
	
	public override void SetType()
	{
		wndType = WndType.LobbyTutorialIndicate;
	}
	
	/// <summary>
	/// Stops at the first missing dependency and logs code 1, 2 or 3, which leaves panel null, so
	/// OnShow then does nothing.
	/// </summary>
	protected override void OnInit()
	{
		// UserManager
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		// TopWnd
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (null == topWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// LobbyWnd
		lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
		if (null == lobbyWnd)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		// Panel
		panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
	}
	
	protected override void OnShow()
	{
		if (null == userManager ||
		    null == lobbyWnd ||
		    null == panel)
		{
			return;
		}
		
		// Destroys the clones from the previous show; without this, repeated shows would add a
		// second mask, block and button.
		NGUITools.DestroyChildren(panel.transform);
		
		// クエストボタン
		if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Quest)
		{
			// マスク作成
			CreateMask(new Vector2(-110f, -330f), new Vector4(0f, 0f, 300f, 300f));
			
			// お知らせ作成
			CreateNotice(new Vector2(-80f, -188f), TextType.LobbyTutorialIndicateWnd_OnShow01);
			
			// インジゲータ
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-100f, -265f), Vector2.zero);
			
			// ブロック作成
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			
			// ボタン
			setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameQuest), lobbyWnd);
		}
		// ショップボタン
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Shop)
		{
			// マスク作成
			CreateMask(new Vector2(530f, -175f), new Vector4(0f, 0f, 350f, 280f));
			
			// お知らせ作成
			CreateNotice(new Vector2(150f, -195f), TextType.LobbyTutorialIndicateWnd_OnShow02);
			
			// インジゲータ
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(410f, -185f), new Vector3(0f, 180f, -90f));
			
			// ブロック作成
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			
			// ボタン
			setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameShop), lobbyWnd);
		}
		// マイカードボタン
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.MyCard)
		{
			// マスク作成
			CreateMask(new Vector2(330f, -175f), new Vector4(0f, 0f, 350f, 280f));
			
			// お知らせ作成
			CreateNotice(new Vector2(-50f, -195f), TextType.LobbyTutorialIndicateWnd_OnShow03);
			
			// インジゲータ
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(210f, -185f), new Vector3(0f, 180f, -90f));
			
			// ブロック作成
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			
			// ボタン
			setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameMyCard), lobbyWnd);
		}
		// 対戦ボタン
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.ChallengeGameBefore)
		{
			// マスク作成
			CreateMask(new Vector2(530f, -27f), new Vector4(0f, 0f, 350f, 280f));
			
			// お知らせ作成
			CreateNotice(new Vector2(225f, -50f), TextType.LobbyTutorialIndicateWnd_OnShow04);
			
			// インジゲータ
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(480f, -40f), new Vector3(0f, 180f, -90f));
			
			// ブロック作成
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			
			// ボタン
			setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameChallenge), lobbyWnd);
		}
		// トレーニングボタン
		else if (userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.StoryGameBefore)
		{
			// マスク作成
			CreateMask(new Vector2(330f, -27f), new Vector4(0f, 0f, 350f, 280f));
			
			// お知らせ作成
			CreateNotice(new Vector2(25f, -50f), TextType.LobbyTutorialIndicateWnd_OnShow05);
			
			// インジゲータ
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(280f, -40f), new Vector3(0f, 180f, -90f));
			
			// ブロック作成
			CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
			
			// ボタン
			setter.Do(CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Button), Vector2.zero, Vector2.zero), FindButton(ButtonNameTraining), lobbyWnd);
		}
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
		
		// Each step returns silently if the clone, its UIPanel or its sprite is missing. Otherwise
		// the Vector4 becomes the clip region, and only the sprite's alpha changes, to 0.7.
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
		
		// The Notice prefab's TweenScale is removed with Destroy, which Unity applies at the end
		// of the frame. The first UILabel in the clone then gets the localized text.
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
		// Returns null when cloning fails. The Vector2 position becomes localPosition with z 0,
		// and Vector2.zero angles mean no rotation.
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
		// UtilManager then sets fonts and atlases across the clone.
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
		
		// Searches lobbyWnd's transform by name and returns null if lobbyWnd is missing or nothing
		// matches.
		return lobbyWnd.transform.FindChild(theName);
	}
}
