/// <summary>
/// Gathers the string tags that code such as Main, NetworkDelayManager and ReconnectManager pass to
/// UtilManager.FindComponent to find scene objects, one constant per object. C# copies const values
/// into the code that uses them, so callers built in other assemblies keep the old string until
/// they are rebuilt. Each value equals its constant's name, except CameraUI3DUnit.
/// </summary>
public class TagManager
{
	public const string AStar					= "AStar";

	public const string MapManager				= "MapManager";

	public const string UnitManager				= "UnitManager";

	public const string UserManager				= "UserManager";

	public const string WeaponManager			= "WeaponManager";

	public const string PlayLogger				= "PlayLogger";

	public const string EffectManager			= "EffectManager";

	public const string IdentifierManager		= "IdentifierManager";

	public const string BuffManager				= "BuffManager";

	public const string CardLabelSetter			= "CardLabelSetter";

	public const string CardSpriteSetter		= "CardSpriteSetter";

	/// <summary>
	/// NetworkDelayManager and ReconnectManager use this tag to reach the window tree in which they
	/// find their windows.
	/// </summary>
	public const string TopWnd					= "TopWnd";

	public const string StageManager			= "StageManager";

	public const string CardInfoManager			= "CardInfoManager";

	public const string UIUnitMaker				= "UIUnitMaker";

	public const string DeckSelector			= "DeckSelector";

	public const string RangeIndicator			= "RangeIndicator";

	public const string ItemManager				= "ItemManager";

	public const string UIRoot					= "UIRoot";

	public const string UICamera				= "UICamera";

	public const string SendActionManager		= "SendActionManager";

	public const string ReceiveActionManager	= "ReceiveActionManager";

	public const string TurnManager				= "TurnManager";

	/// <summary>
	/// ReconnectManager uses this tag to find the Network object that it polls and asks to
	/// reconnect.
	/// </summary>
	public const string Network					= "Network";

	public const string MapIndexReverser		= "MapIndexReverser";

	public const string ArbiterManager			= "ArbiterManager";

	public const string RespawnManager			= "RespawnManager";

	public const string IndependentUpdater		= "IndependentUpdater";

	public const string SyncTimer				= "SyncTimer";

	public const string Selector				= "Selector";

	public const string CameraUI3D				= "CameraUI3D";

	/// <summary>
	/// Main uses this tag to find a camera and then searches under it for UILegacyBack, rather than
	/// finding a manager directly.
	/// </summary>
	public const string CameraUIBack			= "CameraUIBack";

	public const string MarkSelector			= "MarkSelector";

	public const string UnitDieManager			= "UnitDieManager";

	public const string Updater					= "Updater";

	public const string PackSelector			= "PackSelector";

	/// <summary>
	/// The first tag Main resolves; if the lookup fails, the whole start-up sequence in Main stops
	/// there.
	/// </summary>
	public const string AssetBundleLoader		= "AssetBundleLoader";

	public const string AtlasManager			= "AtlasManager";

	public const string XmlEntityManager		= "XmlEntityManager";

	public const string XmlBuffManager			= "XmlBuffManager";

	public const string XmlItemManager			= "XmlItemManager";

	public const string XmlTipManager			= "XmlTipManager";

	public const string PreLoader				= "PreLoader";

	public const string Main					= "Main";

	public const string BackGround				= "BackGround";

	public const string ItemAcquireManager		= "ItemAcquireManager";

	public const string UnitChangeManager		= "UnitChangeManager";

	public const string OpponentUnitRangeShower	= "OpponentUnitRangeShower";

	public const string SoundManager			= "SoundManager";
	
	public const string TrainingManager			= "TrainingManager";

	public const string AIEntityManager			= "AIEntityManager";

	public const string LoadingManager			= "LoadingManager";

	public const string AndroidManager			= "AndroidManager";

	public const string GoogleLoginManager		= "GoogleLoginManager";

	public const string GameOptionManager		= "GameOptionManager";

	public const string UIManager				= "UIManager";

	public const string FontManager				= "FontManager";

	public const string XmlNoticeManager		= "XmlNoticeManager";

	public const string GoogleAnalyticsV4		= "GoogleAnalyticsV4";

	/// <summary>
	/// Main's Init looks up neither ReconnectManager nor NetworkDelayManager, although both have
	/// tags here.
	/// </summary>
	public const string ReconnectManager		= "ReconnectManager";

	/// <summary>
	/// Main finds NoticeManager without passing any tag, so its lookup does not depend on this
	/// value.
	/// </summary>
	public const string NoticeManager			= "NoticeManager";

	public const string FireBaseManager			= "FireBaseManager";

	public const string ChallengeManager = "ChallengeManager";

	/// <summary>
	/// QuestGiveManager does not use this tag itself; it looks up AssetBundleLoader by tag to load
	/// its table.
	/// </summary>
	public const string QuestGiveManager		= "QuestGiveManager";

	/// <summary>
	/// Its value is "UI3DUnit", not the constant's name, so lookups made with this constant search
	/// for that string.
	/// </summary>
	public	const	string	CameraUI3DUnit		= "UI3DUnit";

	public	const	string	UnitSafeCreateManager = "UnitSafeCreateManager";

	public	const	string	LocalNotification	= "LocalNotification";

	public	const	string	NetworkDelayManager	= "NetworkDelayManager";

	public	const	string	SeasonRewardManager = "SeasonRewardManager";

	public	const	string	XmlEventManager = "XmlEventManager";

	public const	string	TutorialStageManager = "TutorialStageManager";
}
