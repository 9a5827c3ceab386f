/*
 * Loads NGUI fonts from the asset bundle on demand and caches one UIFont per FontType. Init must
 * run first to find the AssetBundleLoader; until it does, Load logs an error and returns null.
 * Each loaded font object is reparented under this manager. Clear destroys the cached fonts and
 * empties the cache, so the next Load fetches them again.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class FontManager : MonoBehaviour
{
	// FontType
	public enum FontType
	{
		AttackNumber = 0,
		CommonNumber,
		DamageNumber,
		HealthNumber,
		MoveNumber,
		NegativeNumber,
		NanumGothicExtraBold100Bold,
		TmonMonsori100Bold,
		Max
	};

	// Class
	private AssetBundleLoader                assetBundleLoader;
	private StringBuilder                    stringBuilder = new StringBuilder();
	private Dictionary<FontType, UIFont>     fonts         = new Dictionary<FontType, UIFont>();

	public void Init()
	{
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public UIFont Load(FontType fontType)
	{
		if (fonts.ContainsKey(fontType))
		{
			return fonts[fontType];
		}

		if (assetBundleLoader == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return null;
		}

		// The path is "t/" plus the enum name, for example "t/AttackNumber". The builder is reused
		// and emptied on each call.
		stringBuilder.Length = 0;
		stringBuilder.Append("t/");
		stringBuilder.Append(fontType);
		GameObject objectClone = assetBundleLoader.LoadGameObject(null, stringBuilder.ToString(), false);
		if (objectClone == null)
		{
			return null;
		}

		// Parenting the loaded object under this manager groups all loaded fonts under one object.
		objectClone.transform.parent = transform;

		UIFont font = objectClone.GetComponent<UIFont>();
		if (font == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return null;
		}

		// A font is cached only after its UIFont component is found, so a failed load is tried
		// again on the next call.
		fonts.Add(fontType, font);
		return font;
	}

	public void Clear()
	{
		// Destroy is given the UIFont component, not its GameObject.
		foreach (KeyValuePair<FontType, UIFont> font in fonts)
		{
			Destroy(font.Value);
		}

		fonts.Clear();
	}
}
