/*
 * Displays one reward entry as an icon plus a quantity label. Init finds the sprite and label
 * among this object's children and the atlas manager in the scene, then fills two lookup tables.
 * Set casts the type code to PresentData.Type, runs the sprite setter registered for it, and
 * writes the quantity. Each setter loads an atlas, then sets the sprite name, size and sometimes
 * position. Init must run before Set. If the atlas manager is missing, Init returns before the
 * tables are filled, so every later Set logs error 2 and leaves the icon unchanged.
 */
#region Header

using UnityEngine;
using System.Collections.Generic;

#endregion

public class SeasonRewardItem : MonoBehaviour
{
	#region Variables

	#region private: Defines

	private const string SpriteNameItem = "SpriteItem";
	private const string LabelNameQuantity = "LabelQuantity";
	private const string ContentGoldName = "CommonGold";
	private const string ContentGemName = "CommonGem";
	private const string ContentFragmentName = "CommonFragment";

	#endregion

	#region private: delegates

	// sprite method
	private delegate void MethodDelegateSprite(int subType);

	#endregion

	#region private: objects

	private UISprite spriteItem;
	private UILabel labelQuantity;
	private AtlasManager atlasManager;
	
	/// <summary>
	/// Maps a pack sub-type to a sprite name in the shop atlas; sub-types 2 and 3 share the same
	/// sprite.
	/// </summary>
	private Dictionary<int, string> packNames = new Dictionary<int, string>();
	/// <summary>
	/// Maps each reward type to the method that configures spriteItem; a type with no entry is
	/// logged in SetSpriteItem and the icon is left as it was.
	/// </summary>
	private Dictionary<PresentData.Type, MethodDelegateSprite> spriteMethods = 
		new Dictionary<PresentData.Type, MethodDelegateSprite>();

	#endregion

	#endregion
	
	#region method

	// initialize
	public void Init()
	{
		spriteItem = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameItem, transform);
		labelQuantity = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameQuantity, transform);
		atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
		if(null == atlasManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		AddMethods();
		AddPackNames();
	}

	// add methods
	private void AddMethods()
	{
		// Clearing first lets Init run again without Dictionary.Add throwing on a key that is
		// already present.
		spriteMethods.Clear();
		
		spriteMethods.Add(PresentData.Type.Gem, SetSpriteContentGem);
		spriteMethods.Add(PresentData.Type.Pack, SetSpriteContentPack);
		spriteMethods.Add(PresentData.Type.Fragment, SetSpriteContentFragment);
	}

	// add pack names
	private void AddPackNames()
	{
		// Cleared for the same reason as the sprite table, so a repeated Init does not hit
		// duplicate keys.
		packNames.Clear();
		
		packNames.Add(1, "ShopCardPack01");
		packNames.Add(2, "ShopCardPackPremium01");
		packNames.Add(3, "ShopCardPackPremium01");
	}
	
	// set
	public void Set(int theType, int theSubType, int theQuantity)
	{
		// The int is cast with no range check; a value that maps to no registered type is caught
		// by the ContainsKey test in SetSpriteItem.
		SetSpriteItem((PresentData.Type)theType, theSubType);
		SetLabelQuantity(theQuantity);
	}
	
	// set sprite item
	private void SetSpriteItem(PresentData.Type type, int subType)
	{
		if(null == spriteItem)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		if(false == spriteMethods.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// Only the pack setter reads subType; the gem and fragment setters ignore it.
		spriteMethods[type](subType);
	}

	// set label quantity
	private void SetLabelQuantity(int theQuantity)
	{
		if(null == labelQuantity)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		labelQuantity.text = theQuantity.ToString();
	}
	
	// set sprite content gem
	private void SetSpriteContentGem(int subType)
	{
		// The gem icon uses a fixed 51x60 size and keeps its current position.
		spriteItem.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
		spriteItem.spriteName = ContentGemName;
		spriteItem.SetDimensions(51, 60);
	}
	
	// set sprite content pack
	private void SetSpriteContentPack(int subType)
	{
		// The atlas is assigned before the sub-type check, so an unknown sub-type still switches
		// to the shop atlas but keeps the previous sprite name.
		spriteItem.atlas = LoadAtlas(AtlasManager.AtlasType.ShopAtlas);
		
		if(false == packNames.ContainsKey(subType))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		spriteItem.spriteName = packNames[subType];
		// Pack and fragment icons are raised 10 units, while the gem setter never touches
		// position, so an item reused for a gem keeps whatever offset it had.
		spriteItem.transform.localPosition = Vector3.up * 10f;
		spriteItem.SetDimensions(47, 78);
	}
	
	// set sprite content fragment
	private void SetSpriteContentFragment(int subType)
	{
		spriteItem.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
		spriteItem.spriteName = ContentFragmentName;
		spriteItem.transform.localPosition = Vector3.up * 10f;
		spriteItem.SetDimensions(72, 65);
	}

	// load atlas
	private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
	{
		if(null == atlasManager)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return null;
		}

		GameObject atlasGameObject = atlasManager.Load(type, true);
		if(null == atlasGameObject)
		{
			// A missing atlas object returns null with no log entry, and the caller assigns that
			// null as the sprite's atlas.
			return null;
		}
		
		UIAtlas theAtlas = atlasGameObject.GetComponent<UIAtlas>();
		if(null == theAtlas)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return null;
		}
		
		return theAtlas;
	}
	
	#endregion
}
