/*
 * Holds game-wide constants: gem board and battlefield sizes, layer indices, match length, server
 * endpoints, save and log file paths, a log timestamp format and prefab resource paths. All are
 * const, so they are used through the type name without needing the singleton instance.
 */
using UnityEngine;

public class ConfigManager : MonoSingleton<ConfigManager>
{
	public const int GemBoardWidth = 6;
	public const int GemBoardHeight = 6;
	/// <summary>
	/// 0 and 2 are Unity's built-in Default and Ignore Raycast layer indices.
	/// </summary>
	public const int LayerDefault = 0;
	public const int LayerIgnorRaycast = 2;
	public const int MatchCount = 3;
	public const int BattlefieldWidth = 8;

	public const string FirstDataURL = "http://127.0.0.1:8888/firstdata";
	public const string CreateDataURL = "http://127.0.0.1:8888/createdata";
	public const string DefenseDataURL = "http://127.0.0.1:8888/defensedata";
	public const string SaveDataURL = "http://127.0.0.1:8888/savedata";
	public const string CacheDataURL = "http://127.0.0.1:8888/cachedata";
	/// <summary>
	/// Each short file name starts with a slash, so it can follow a directory path directly.
	/// </summary>
	public const string UserShortFileName = "/save/user.xml";
	public const string PasswordShortFileName = "/save/ph";
	public const string IgnoreNoticeShortFileName = "/save/IgnoreNotice.xml";
	public const string LogShortFileName = "/log/log.txt";
	public const string CustomConfigFileName = "/save/CustomConfig.xml";
	public const string RotationShopFileName = "/save/RotationShop.xml";
	public const string NewCardTypesFileName = "/save/NewCardTypes.xml";
	public const string ClientConfigurationFileName = "/save/ClientConfiguration.xml";
	public const string NoticeFileName = "/save/Notice.xml";
	/// <summary>
	/// The trailing space separates the timestamp from any text written right after it.
	/// </summary>
	public const string DateFormatLog = "yyyy-MM-dd HH:mm:ss ";

	public const string PrefabWoodPath = "Prefabs/Wood";
	public const string PrefabRoadPath = "Prefabs/Road";
	public const string PrefabWallPath = "Prefabs/Wall";
}
