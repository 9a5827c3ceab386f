/*
 * Loads game objects, audio clips, XML templates, text and lightmap textures from asset bundle
 * files named by a short name. Each public loader turns the short name into a bundle path, opens
 * the bundle synchronously, loads one asset whose name comes from the file name, and records the
 * bundle in a shared list. ClearAssetBundles then unloads every recorded bundle while keeping
 * loaded assets alive, so a successful public load leaves no bundle open. One StringBuilder is
 * reused by every path and name step, so each step must read its string out before the next step
 * resets it.
 */
using System.IO;
using System.Xml;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleLoader : MonoBehaviour
{
	#region 변수

	/// <summary>
	/// Every helper resets this with Length = 0, so a string built here stays valid only until the
	/// next helper runs.
	/// </summary>
	private StringBuilder stringBuilder = new StringBuilder();
	/// <summary>
	/// Bundles opened since the last ClearAssetBundles; loaders add their bundle even when the
	/// asset lookup fails, so the next clear still unloads it.
	/// </summary>
	private List<AssetBundle> assetBundles = new List<AssetBundle>();
	private List<string> shaderNames = new List<string>();
	private Main main;

	#endregion

	#region 함수

	/// <summary>
	/// Finds the Main component by name through UtilManager and logs an error if there is none,
	/// leaving the field null.
	/// </summary>
	public void Init()
	{
		main = UtilManager.Instance.FindComponent<Main>("Main");

		if (null == main)
		{
			CLog.Instance.ErrorLog();
			return;
		}
	}

	/// <summary>
	/// Opens every non-empty dependency bundle first without instantiating anything, so those
	/// bundles are loaded while the main prefab loads. It then instantiates the main prefab and
	/// unloads all opened bundles. It returns null on an empty shortName or when the main load
	/// fails; a failed dependency only logs. delimiter is passed to every load.
	/// </summary>
	public GameObject LoadGameObject(List<string> dependenceShortNames, string shortName, bool delimiter)
	{
		if (string.IsNullOrEmpty(shortName))
		{
			CLog.Instance.ErrorLog();
			return null;
		}

		if (null != dependenceShortNames)
		{
			foreach (string dependenceShortName in dependenceShortNames)
			{
				if (string.IsNullOrEmpty(dependenceShortName) == false)
					LoadAssetGameObject(UtilManager.Instance.GetFileFullName(BundlePath(dependenceShortName)), false, delimiter);
			}
		}

		// The path string is read out of the builder before LoadAssetGameObject resets it.
		GameObject theGameObject = LoadAssetGameObject(UtilManager.Instance.GetFileFullName(BundlePath(shortName)), true, delimiter);
		// Unload(false) keeps the instantiated copy and its assets in memory, so the returned
		// object is still usable after the bundles are released.
		ClearAssetBundles();

		return theGameObject;
	}

	public AudioClip LoadSound(string shortName)
	{
		if (string.IsNullOrEmpty(shortName))
		{
			CLog.Instance.ErrorLog();
			return null;
		}

		AudioClip audioClip = LoadAssetSound(UtilManager.Instance.GetFileFullName(BundlePath(shortName)));
		ClearAssetBundles();
		return audioClip;
	}

	/// <summary>
	/// Loads an AudioClip named after the file name minus its first character; for a full name
	/// ending in 'xbgm.jb' the lookup name is 'bgm'. ErrorLog(2) marks a missing clip, and the
	/// bundle is still recorded in that case.
	/// </summary>
	private AudioClip LoadAssetSound(string fullname)
	{
		AssetBundle assetBundle = AssetBundle.LoadFromFile(fullname);

		if (null == assetBundle)
		{
			CLog.Instance.ErrorLog(fullname);
			return null;
		}

		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));
		stringBuilder.Remove(0, 1);
		AudioClip audioClip = assetBundle.LoadAsset(stringBuilder.ToString(),
				typeof(AudioClip)) as AudioClip;

		if (null == audioClip)
		{
			CLog.Instance.ErrorLog(2);
			assetBundles.Add(assetBundle);
			return null;
		}

		assetBundles.Add(assetBundle);

		return audioClip;
	}

	/// <summary>
	/// Returns the deserialized Templete, or null on an empty name or any failure. For any
	/// non-empty name the bundles are cleared before returning.
	/// </summary>
	public Templete LoadXml<Templete>(string shortName) where Templete : XmlBundle
	{
		if (string.IsNullOrEmpty(shortName))
		{
			CLog.Instance.ErrorLog();
			return null;
		}

		Templete xmlBundle = LoadAssetXml<Templete>(UtilManager.Instance.GetFileFullName(BundlePath(shortName)));
		ClearAssetBundles();
		return xmlBundle;
	}

	/// <summary>
	/// Unload(false) frees each bundle's data but leaves assets already loaded from it alive.
	/// Emptying the list stops a bundle from being unloaded twice.
	/// </summary>
	private void ClearAssetBundles()
	{
		foreach (AssetBundle assetBundle in assetBundles)
		{
			assetBundle.Unload(false);
		}

		assetBundles.Clear();
	}

	/// <summary>
	/// Loads the GameObject named after the file name, with '_' in front when delimiter is true, so
	/// 'hero' becomes '_hero'. With instantiate false it returns null even on success and only
	/// keeps the bundle open as a dependency. After a successful open the bundle is always recorded
	/// for ClearAssetBundles.
	/// </summary>
	private GameObject LoadAssetGameObject(string fullname, bool instantiate, bool delimiter)
	{
		AssetBundle assetBundle = AssetBundle.LoadFromFile(fullname);

		if (null == assetBundle)
		{
			CLog.Instance.ErrorLog(fullname);
			return null;
		}

		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));

		if (delimiter)
		{
			stringBuilder.Insert(0, "_");
		}

		GameObject theGameObject = assetBundle.LoadAsset(stringBuilder.ToString(),
				typeof(GameObject)) as GameObject;
		
		if (null == theGameObject)
		{
			CLog.Instance.ErrorLog(2);
			assetBundles.Add(assetBundle);
			return null;
		}

		if (false == instantiate)
		{
			assetBundles.Add(assetBundle);
			return null;
		}

		// The scene copy made here is what the caller receives. It outlives the bundle's later
		// unload.
		GameObject instance = (GameObject)Instantiate(theGameObject);
		assetBundles.Add(assetBundle);
		
		return instance;
	}

	private string ConvertPrefabResourcePath(string fullname)
	{
		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));
		string result = stringBuilder.ToString();

		if (result.Contains("uieffect"))
		{
			stringBuilder.Insert(0, "Assets/Prefabs/Effect/UI/_");
		}
		else if (result.Contains("effect"))
		{
			stringBuilder.Insert(0, "Assets/Prefabs/Effect/Entity/_");
		}
		else if (result.Contains("atlas"))
		{
			stringBuilder.Insert(0, string.Format("Assets/Atlas/{0}/_", result));
		}
		else if (result.Contains("item") && !result.Contains("elite"))
		{
			stringBuilder.Insert(0, "Assets/Prefabs/Item/_");
		}
		else if (result.Contains("map"))
		{
			stringBuilder.Insert(0, "Assets/Prefabs/Map/_");
		}
        else if (result.Contains("questcompletewnd") || result.Contains("reportwnd") || result.Contains("reservewnd"))
        {
            stringBuilder.Insert(0, "Assets/Prefabs/UI/Common/");
        }
		else if (result.Contains("wnd"))
		{
			stringBuilder.Insert(0, string.Format("Assets/Prefabs/UI/{0}/", result.Replace("wnd", string.Empty)));
		}
		else if (fullname.Contains("/t/"))
		{
			stringBuilder.Insert(0, "Assets/Fonts/");
		}
		else
		{
			Identifier identifier = FindIdentifier(result);
			if (null == identifier || Identifier.Kind.Unit == identifier.TheKind)
			{
				stringBuilder.Insert(0, "Assets/Prefabs/Unit/_");
			}
			else if (Identifier.Kind.Magic == identifier.TheKind)
			{
				stringBuilder.Insert(0, "Assets/Prefabs/Magic/_");
			}
		}

		stringBuilder.Append(".prefab");

		return stringBuilder.ToString();
	}

	private Identifier FindIdentifier(string name)
	{
		foreach (Identifier.Type type in System.Enum.GetValues(typeof(Identifier.Type)))
		{
			if (true == type.ToString().Equals(name, System.StringComparison.OrdinalIgnoreCase))
			{
				CardInfoManager cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");

				if (null == cardInfoManager)
				{
					CLog.Instance.ErrorLog();
					return null;
				}

				return cardInfoManager.GetIdentifier(type);
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null without logging when the bundle will not open. Otherwise it loads a TextAsset
	/// named after the file name minus its first character and hands its bytes to XMLController to
	/// fill a Templete. ErrorLog(2) marks a missing text asset and ErrorLog(3) a null result; the
	/// bundle is recorded in each of these cases.
	/// </summary>
	private Templete LoadAssetXml<Templete>(string fullname) where Templete : XmlBundle
	{
		AssetBundle assetBundle = AssetBundle.LoadFromFile(fullname);
		
		if (null == assetBundle)
		{
			return null;
		}

		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));
		stringBuilder.Remove(0, 1);
		TextAsset textAsset = assetBundle.LoadAsset(stringBuilder.ToString(),
				typeof(TextAsset)) as TextAsset;
		
		if (null == textAsset)
		{
			CLog.Instance.ErrorLog(2);
			assetBundles.Add(assetBundle);
			return null;
		}

		Templete templete = null;
		XMLController.Instance.ReadMemoryXML<Templete>(out templete, textAsset.bytes);

		if (null == templete)
		{
			CLog.Instance.ErrorLog(3);
			assetBundles.Add(assetBundle);
			return null;
		}

		assetBundles.Add(assetBundle);

		return templete;
	}

	private string ConvertXmlResourcePath(string fullname)
	{
		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));
		stringBuilder.Remove(0, 1);

		string result = stringBuilder.ToString();
		string tag = string.Empty;

		if (result.Length > 4)
		{
			tag = result.Substring(0, 4);
		}
		if (true == tag.Equals("buff"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Buff/");
		}
		else if (true == stringBuilder.ToString().Contains("help"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Help/");
		}
		else if (true == tag.Equals("item"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Item/");
		}
		else if (true == stringBuilder.ToString().Equals("try"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Try/");
		}
		else if (true == stringBuilder.ToString().Contains("text"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Text/");
		}
		else if (true == tag.Equals("shop"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Shop/");
		}
        else if (true == fullname.Contains("x/tr/x"))
        {
            stringBuilder.Insert(0, "Assets/Xml/Training/");
        }
		else if (true == stringBuilder.ToString().Contains("rank"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Rank/");
		}
		else if (true == stringBuilder.ToString().Contains("tip"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Tip/");
		}
		else if (true == stringBuilder.ToString().Contains("map"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Map/");
		}
		else if (true == stringBuilder.ToString().Contains("creator"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Creator/");
		}
		else if (true == stringBuilder.ToString().Contains("eventtype"))
		{
			stringBuilder.Insert(0, "Assets/Xml/Event/");
		}
        else if (true == stringBuilder.ToString().Contains("visit"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("level"))
        {
            stringBuilder.Insert(0, "Assets/Xml/Level/");
        }
        else if (true == stringBuilder.ToString().Contains("resell"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("slang"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("fragment"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("questgive"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("intro"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("aimatch"))
        {
            stringBuilder.Insert(0, "Assets/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("config") || true == stringBuilder.ToString().Contains("updatetext"))
        {
            stringBuilder.Insert(0, "Assets/Resources/Xml/");
        }
        else if (true == stringBuilder.ToString().Contains("challenge"))
        {
            stringBuilder.Insert(0, "Assets/Xml/Challenge/");
        }
        else if (true == stringBuilder.ToString().Contains("seasonreward"))
        {
            stringBuilder.Insert(0, "Assets/Xml/SeasonReward/");
        }
		else
		{
			stringBuilder.Insert(0, "Assets/Xml/Entity/");
		}

		stringBuilder.Append(".xml");

		return stringBuilder.ToString();
	}

	private string BundlePath(string shortName)
	{
		stringBuilder.Length = 0;
		stringBuilder.Append("/files/");
		stringBuilder.Append(shortName.ToString().ToLower());
		stringBuilder.Append(".jb");
		return stringBuilder.ToString();
	}

	private void SaveShader(GameObject theGameObject)
	{
		if (null == theGameObject)
		{
			return;
		}

		shaderNames.Clear();

		Renderer[] renderers = theGameObject.GetComponentsInChildren<Renderer>(true);

		for (int index = 0; index < renderers.Length; ++index)
		{
			if (null == renderers[index].sharedMaterials)
			{
				continue;
			}

			for (int index2 = 0; index2 < renderers[index].sharedMaterials.Length; ++index2)
			{
				if (null != renderers[index].sharedMaterials[index2])
				{
					shaderNames.Add(renderers[index].sharedMaterials[index2].shader.name);
				}
			}
		}
	}

	private void RestoreShader(GameObject theGameObject)
	{
		if (null == theGameObject)
		{
			return;
		}

		Renderer[] renderers = theGameObject.GetComponentsInChildren<Renderer>(true);
		int shaderIndex = 0;
		for (int index = 0; index < renderers.Length; ++index)
		{
			if (null == renderers[index].sharedMaterials)
			{
				continue;
			}

			for (int index2 = 0; index2 < renderers[index].sharedMaterials.Length; ++index2)
			{
				if (null != renderers[index].sharedMaterials[index2])
				{
					renderers[index].sharedMaterials[index2].shader = Shader.Find(shaderNames[shaderIndex]);
					++shaderIndex;
				}
			}
		}
	}

	/// <summary>
	/// fullname is passed through BundlePath like the short names elsewhere, and the asset name is
	/// its file name minus the first character. The bundle is recorded before the lookup. A missing
	/// text asset returns without clearing, so that bundle stays in the list until the next call
	/// that clears.
	/// </summary>
	public TextAsset LoadAssetTextXml(string fullname)
	{
		AssetBundle assetBundle = AssetBundle.LoadFromFile(UtilManager.Instance.GetFileFullName(BundlePath(fullname)));
		
		if (null == assetBundle)
		{
			return null;
		}
		assetBundles.Add(assetBundle);

		stringBuilder.Length = 0;
		stringBuilder.Append(Path.GetFileNameWithoutExtension(fullname));
		stringBuilder.Remove(0, 1);
		TextAsset textAsset = assetBundle.LoadAsset(stringBuilder.ToString(),
				typeof(TextAsset)) as TextAsset;
		
		if (null == textAsset)
		{
			CLog.Instance.ErrorLog(2);
			return null;
		}
		ClearAssetBundles();

		return textAsset;
	}

	/// <summary>
	/// Loads a Texture2D named after the part of fileName following its first '/', with 'Lightmap'
	/// appended. The bundle path uses the whole fileName, lowercased, while the asset name keeps
	/// its case.
	/// </summary>
	public Texture2D LoadAssetLightmapTexture(string fileName)
	{
		AssetBundle assetBundle = AssetBundle.LoadFromFile(UtilManager.Instance.GetFileFullName(BundlePath(fileName)));

		if (null == assetBundle)
		{
			return null;
		}

		// For 'map01/stage' this gives 'stage', so the lookup is 'stageLightmap'. With no '/',
		// IndexOf returns -1 and adding 1 keeps the whole name.
		fileName = fileName.Substring(fileName.IndexOf("/") + 1);

		Texture2D lightmapTexture = assetBundle.LoadAsset(fileName + "Lightmap", 
			typeof(Texture2D)) as Texture2D;

		if (null == lightmapTexture)
		{
			CLog.Instance.ErrorLog(2);
			assetBundles.Add(assetBundle);
			return null;
		}

		assetBundles.Add(assetBundle);
		ClearAssetBundles();

		return lightmapTexture;
	}

	/// <summary>
	/// Frees loaded assets that nothing references any more, such as assets left behind after their
	/// bundles were unloaded with Unload(false).
	/// </summary>
	public void Clear()
	{
		Resources.UnloadUnusedAssets();
	}

	#endregion
}
