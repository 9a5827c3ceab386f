/*
 * Boots the client: Awake sets screen and frame-rate options, then Init opens the log and brings
 * up the game's managers one by one. Each manager is looked up through UtilManager with its
 * TagManager tag and then initialised, in a fixed order. If a lookup returns null, Init logs that
 * step's own numbered error and returns, so the managers after it stay uninitialised and the Title
 * stage is never entered. Only when every step succeeds does Init record the bundle version and
 * switch the StageManager to the Title stage. On quit the log is closed and the GA session
 * stopped.
 */
using UnityEngine;
using System;


public class Main : MonoBehaviour
{
	/// <summary>
	/// Inspector-set flag exposed through LoadAssetBundle; nothing in this class reads it, so any
	/// effect comes from the code that reads the property.
	/// </summary>
	[SerializeField]
	private	bool	loadAssetBundle;
	public	bool	LoadAssetBundle
	{
		set { loadAssetBundle	= value; }
		get { return loadAssetBundle; }
	}
	[SerializeField]
	private	bool	connectMyserver;
	public	bool	ConnectMyserver
	{
		set { connectMyserver	= value; }
		get { return connectMyserver; }
	}

	/// <summary>
	/// One packet store, created with the component and passed to ReceiveActionManager in Init.
	/// TheReceivePackets returns this same field, so other code and ReceiveActionManager work on
	/// one shared object.
	/// </summary>
	private	ReceivePackets	receivePackets	= new ReceivePackets();
	public	ReceivePackets	TheReceivePackets
	{
		get { return receivePackets; }
	}

	void Awake()
	{
		// Keeps the device screen from dimming while the game runs.
		Screen.sleepTimeout		= SleepTimeout.NeverSleep;
		// Unity ignores targetFrameRate while vSyncCount is non-zero, so vsync is turned off first
		// to let the 60 fps cap below take effect.
		QualitySettings.vSyncCount	= 0;
		Application.targetFrameRate	= 60;
		// Init runs from Awake, so this whole chain finishes before Start is called on the scene's
		// components.
		Init();
	}

	private	void Init()
	{
		// The log is opened before any lookup, so every ErrorLog code raised later in Init is
		// written after the log is open.
		MonoSingleton<CLog>.Instance.Open(
			MonoSingleton<UtilManager>.Instance.GetFileFullName("/log/log.txt"));

		AssetBundleLoader	assetBundleLoader	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>(TagManager.AssetBundleLoader);
		// The pattern repeats for every manager below. A missing component logs a distinct code, 1
		// here and counting up to 33, and returns, which skips every later Init and the final
		// stage change.
		if (null == assetBundleLoader)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		assetBundleLoader.Init();

		GameOptionManager	gameOptionManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>(TagManager.GameOptionManager);
		if (null == gameOptionManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		// Must come before the TextManager calls below, which take their language from this
		// manager's Language value.
		gameOptionManager.Init();

		// 게임수행에 필요한 최소한의 메니저들을 여기서 Init 수행.
		MonoSingleton<TextManager>.Instance.SetLanguage(gameOptionManager.Language);
		// Called after SetLanguage, so it runs with the language just set.
		MonoSingleton<TextManager>.Instance.LoadUpdateText();

		// TextManager and FireBaseManager are reached as MonoSingleton instances rather than by
		// tag lookup, so neither has a null check or an error code.
		MonoSingleton<FireBaseManager>.Instance.OnInit();

		StageManager	stageManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>(TagManager.StageManager);
		if (null == stageManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		stageManager.Init();

		UserManager	userManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>(TagManager.UserManager);
		if (null == userManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		userManager.Init();

		IdentifierManager	identifierManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>(TagManager.IdentifierManager);
		if (null == identifierManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		identifierManager.Init();

		SyncTimer	syncTimer	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<SyncTimer>(TagManager.SyncTimer);
		if (null == syncTimer)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		syncTimer.Init();

		SendActionManager	sendActionManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>(TagManager.SendActionManager);
		if (null == sendActionManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		sendActionManager.Init();

		ReceiveActionManager	receiveActionManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<ReceiveActionManager>(TagManager.ReceiveActionManager);
		if (null == receiveActionManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(8);
			return;
		}
		// The only Init in the chain that takes an argument: the receivePackets field, the same
		// object TheReceivePackets returns.
		receiveActionManager.Init(receivePackets);

		UIUnitMaker		uiUnitMaker		= 
			MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>(TagManager.UIUnitMaker);
		if (null == uiUnitMaker)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(9);
			return;
		}
		uiUnitMaker.Init();

		XmlNoticeManager	xmlNoticeManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlNoticeManager>(TagManager.XmlNoticeManager);
		if (null == xmlNoticeManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(10);
			return;
		}
		xmlNoticeManager.Init();

		Updater		updater		= 
			MonoSingleton<UtilManager>.Instance.FindComponent<Updater>(TagManager.Updater);
		if (null == updater)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(11);
			return;
		}
		updater.Init();

		CardLabelSetter		cardLabelSetter		=
			MonoSingleton<UtilManager>.Instance.FindComponent<CardLabelSetter>(TagManager.CardLabelSetter);
		if (null == cardLabelSetter)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(12);
			return;
		}
		cardLabelSetter.Init();

		CardSpriteSetter	cardSpriteSetter	=
			MonoSingleton<UtilManager>.Instance.FindComponent<CardSpriteSetter>(TagManager.CardSpriteSetter);
		if (null == cardSpriteSetter)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(13);
			return;
		}
		cardSpriteSetter.Init();

		AtlasManager		atlasManager		=
			MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>(TagManager.AtlasManager);
		if (null == atlasManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(14);
			return;
		}
		atlasManager.Init();

		XmlEntityManager	xmlEntityManager	=
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlEntityManager>(TagManager.XmlEntityManager);
		if (null == xmlEntityManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(15);
			return;
		}
		xmlEntityManager.Init();

		XmlBuffManager		xmlBuffManager		= 
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlBuffManager>(TagManager.XmlBuffManager);
		if (null == xmlBuffManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(16);
			return;
		}
		xmlBuffManager.Init();

		XmlItemManager		xmlItemManager      =
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlItemManager>(TagManager.XmlItemManager);
		if (null == xmlItemManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(17);
			return;
		}
		xmlItemManager.Init();

		XmlTipManager		xmlTipManager		= 
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlTipManager>(TagManager.XmlTipManager);
		if(null == xmlTipManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(18);
			return;
		}
		xmlTipManager.Init();

		PreLoader			preLoader			=
			MonoSingleton<UtilManager>.Instance.FindComponent<PreLoader>(TagManager.PreLoader);
		if (null == preLoader)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(19);
			return;
		}
		preLoader.Init();
		
		EffectManager		effectManager		=
			MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>(TagManager.EffectManager);
		if (null == effectManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(20);
			return;
		}
		effectManager.Init();

		TrainingManager		trainingManager		=
			MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>(TagManager.TrainingManager);
		if (null == trainingManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(21);
			return;
		}
		trainingManager.Init();

		// The camera itself is found by tag and logs code 22 if absent. UILegacyBack is then
		// searched on the camera's GameObject and its children, and logs code 23 if absent.
		Camera			cameraUIBack	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<Camera>(TagManager.CameraUIBack);
		if (null == cameraUIBack)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(22);
			return;
		}
		UILegacyBack	uiLegacyBack	= 
			cameraUIBack.GetComponentInChildren<UILegacyBack>();
		if (null == uiLegacyBack)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(23);
			return;
		}
		uiLegacyBack.Init();

		LoadingManager	loadingManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>(TagManager.LoadingManager);
		if (null == loadingManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(24);
			return;
		}
		loadingManager.Init();

		MapManager mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>
																(TagManager.MapManager);
		if (null == mapManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(25);
			return;
		}
		mapManager.Init();

		GoogleLoginManager googleLoginManager = MonoSingleton<UtilManager>.Instance.FindComponent<GoogleLoginManager>
																											(TagManager.GoogleLoginManager);
		if (null == googleLoginManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(26);
			return;
		}
		googleLoginManager.Init();

		UIManager uiManager = MonoSingleton<UtilManager>.Instance.FindComponent<UIManager>(TagManager.UIManager);
		if (null == uiManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(27);
			return;
		}
		uiManager.Init();

		FontManager fontManager = MonoSingleton<UtilManager>.Instance.FindComponent<FontManager>(TagManager.FontManager);
		if (null == fontManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(28);
			return;
		}
		fontManager.Init();

		// The only lookup in Init made without a TagManager tag.
		NoticeManager noticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<NoticeManager>();
		if (null == noticeManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(29);
			return;
		}
		noticeManager.Init();

		ChallengeManager challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>(TagManager.ChallengeManager);
		if (null == challengeManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(30);
			return;
		}
		challengeManager.Init();

		TutorialStageManager tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>(TagManager.TutorialStageManager);
		if (null == tutorialStageManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(31);
			return;
		}
		tutorialStageManager.Init();

		SeasonRewardManager seasonRewardManager = MonoSingleton<UtilManager>.Instance.FindComponent<SeasonRewardManager>(TagManager.SeasonRewardManager);
		if (null == seasonRewardManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(32);
			return;
		}
		seasonRewardManager.Init();

		XmlEventManager	xmlEventManager	= 
			MonoSingleton<UtilManager>.Instance.FindComponent<XmlEventManager>(TagManager.XmlEventManager);
		if (null == xmlEventManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(33);
			return;
		}
		xmlEventManager.Init();

		// Reached only after all 33 checks have passed; the bundle version is given to GA as a
		// literal string.
		MonoSingleton<GA>.Instance.BundleVersion("11770");
		// The last step and the only one that changes stage; reaching it means every manager above
		// was found and initialised.
		stageManager.Change(Stage.Type.Title);
	}

	/// <summary>
	/// Mirrors the start of Init: closes the log opened there and ends the GA session.
	/// </summary>
	void OnApplicationQuit()
	{
		MonoSingleton<CLog>.Instance.Close();
		MonoSingleton<GA>.Instance.StopSession();
	}
}
