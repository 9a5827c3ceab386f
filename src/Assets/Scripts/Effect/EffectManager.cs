/*
 * Loads each effect prefab once from an asset bundle and keeps it inactive under this object as a
 * prototype, keyed by Effect.Type. Create clones a prototype, runs the Effect lifecycle on the
 * clone and records it. LateUpdate destroys instances whose Alive turned false. ClearInstantiate
 * removes instances and Clear also removes prototypes, both keeping entries marked not removable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

//***********************************************************
// EffectManager
// 이펙트 뷰를 번들에서 읽어 (f/effect<종류>, f/uieffect<UI 를 뺀 종류>) 원본으로 두고, 복제해서 만든다.
// removeAble 이 false 인 원본/이펙트는 Clear 에서 지우지 않는다 (로비 이펙트).
//***********************************************************
public class EffectManager : MonoBehaviour
{
	//***********************************************************
	// Enums
	//***********************************************************

	// 게임 오브젝트 레이어 (입력 레이 1057 = Default(0), UI(5), Collider(10))
	public enum Layer
	{
		Collider = 10,
	}

	//***********************************************************
	// class
	//***********************************************************

	private class Prototype
	{
		public GameObject gameObject;
		/// <summary>
		/// Once any load asks for false, it stays false for good; later true requests do not reset
		/// it.
		/// </summary>
		public bool removeAble;

		public Prototype(GameObject theGameObject, bool theRemoveAble)
		{
			gameObject = theGameObject;
			removeAble = theRemoveAble;
		}
	}

	private class Info
	{
		public Effect effect;
		public bool removeAble;

		public Info(Effect theEffect, bool theRemoveAble)
		{
			effect = theEffect;
			removeAble = theRemoveAble;
		}
	}

	//***********************************************************
	// Fields
	//***********************************************************

	private const string BundlePrefix = "f/";
	private const string EffectPrefix = "effect";
	private const string UIEffectPrefix = "uieffect";
	private const string UIName = "UI";

	private AssetBundleLoader assetBundleLoader = null;

	private Dictionary<Effect.Type, Prototype> prototypes = new Dictionary<Effect.Type, Prototype>();
	/// <summary>
	/// Each created effect with its removal flag. Entries whose effect has ended or been destroyed
	/// are dropped by ActionTurn.
	/// </summary>
	private List<Info> infos = new List<Info>();

	/// <summary>
	/// Reused by each BundleName call; its length is reset every time.
	/// </summary>
	private StringBuilder stringBuilder = new StringBuilder();

	//***********************************************************
	// Functions
	//***********************************************************

	public void Init()
	{
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
		if (assetBundleLoader == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	// instantiate 가 false 이면 원본만 읽어 둔다.
	public Effect Create(Effect.Type type, Transform parent, Transform target = null, bool instantiate = true, bool removeAble = true)
	{
		// Rejects None and out-of-range values, including Max.
		if (type == Effect.Type.None || type >= Effect.Type.Max) { return null; }

		// The prototype is loaded even when instantiate is false, so that call only preloads it
		// and returns null.
		GameObject prototype = Load(type, removeAble);
		if (prototype == null) { return null; }

		if (instantiate == false) { return null; }

		// The clone copies the inactive prototype, so it has to be activated before use.
		GameObject theGameObject = Instantiate(prototype) as GameObject;
		if (theGameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return null; }

		theGameObject.SetActive(true);

		// If the prefab has no Effect, the clone is destroyed but the prototype stays cached.
		Effect effect = theGameObject.GetComponent<Effect>();
		if (effect == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(type.ToString());
			Destroy(theGameObject);
			return null;
		}

		// Parent is added before target, matching argument indices 0 and 1 that subclasses read.
		effect.Init();
		effect.AddArgument(parent);
		effect.AddArgument(target);
		effect.Create();

		infos.Add(new Info(effect, removeAble));

		return effect;
	}

	private GameObject Load(Effect.Type type, bool removeAble)
	{
		if (prototypes.ContainsKey(type))
		{
			// A cached prototype is returned at once. A request with false only makes it
			// permanent; a request with true never makes it removable again.
			if (removeAble == false) { prototypes[type].removeAble = false; }
			return prototypes[type].gameObject;
		}

		if (assetBundleLoader == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return null; }

		GameObject theGameObject = assetBundleLoader.LoadGameObject(null, BundleName(type), true);
		if (theGameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(type.ToString()); return null; }

		// Parented under the manager and kept inactive, so the template stays hidden and its
		// clones start inactive.
		theGameObject.transform.parent = transform;
		theGameObject.SetActive(false);

		prototypes.Add(type, new Prototype(theGameObject, removeAble));

		return theGameObject;
	}

	// f/effecthit, f/uieffecttitlelogo01 (AssetBundleLoader 가 소문자로 바꾼다)
	private string BundleName(Effect.Type type)
	{
		// Examples: UITitleLogo01 becomes f/uieffectTitleLogo01, and Hit becomes f/effectHit.
		string name = type.ToString();

		stringBuilder.Length = 0;
		stringBuilder.Append(BundlePrefix);

		if (name.StartsWith(UIName))
		{
			stringBuilder.Append(UIEffectPrefix);
			stringBuilder.Append(name.Substring(UIName.Length));
		}
		else
		{
			stringBuilder.Append(EffectPrefix);
			stringBuilder.Append(name);
		}

		return stringBuilder.ToString();
	}

	// 끝난 이펙트는 곧 지운다: 이펙트가 끝나기를 기다리는 쪽은 이펙트가 없어지기를 본다 (SkillChef).
	void LateUpdate()
	{
		// LateUpdate runs after all Update calls, so an effect that ends during a frame is
		// destroyed in that same frame.
		ActionTurn();
	}

	// 턴이 지날 때 끝난 이펙트를 지운다.
	public void ActionTurn()
	{
		// Walks backwards so RemoveAt does not skip the next entry. Entries whose effect is
		// already null are dropped without a Destroy call.
		for (int i = infos.Count - 1; i >= 0; --i)
		{
			Effect effect = infos[i].effect;
			if (effect != null && effect.Alive == true) { continue; }

			if (effect != null) { Destroy(effect.gameObject); }
			infos.RemoveAt(i);
		}
	}

	// 만든 이펙트만 지운다 (원본은 남는다).
	public void ClearInstantiate()
	{
		for (int i = infos.Count - 1; i >= 0; --i)
		{
			// A non-removable entry is kept only while its effect still exists; null entries are
			// dropped either way.
			if (infos[i].removeAble == false && infos[i].effect != null) { continue; }

			if (infos[i].effect != null) { Destroy(infos[i].effect.gameObject); }
			infos.RemoveAt(i);
		}
	}

	// 만든 이펙트와 원본을 지운다.
	public void Clear()
	{
		ClearInstantiate();

		// Keys are gathered first and removed after the loop, because the dictionary cannot change
		// while it is being enumerated.
		List<Effect.Type> removes = new List<Effect.Type>();
		foreach (KeyValuePair<Effect.Type, Prototype> prototype in prototypes)
		{
			if (prototype.Value.removeAble == false) { continue; }

			Destroy(prototype.Value.gameObject);
			removes.Add(prototype.Key);
		}

		foreach (Effect.Type type in removes)
		{
			prototypes.Remove(type);
		}
	}

	// 자식까지 레이어를 바꾼다.
	public void ChangeLayer(Transform theTransform, int layer)
	{
		// Null input logs an error. Otherwise the root and every descendant get the layer,
		// depth-first through recursion.
		if (theTransform == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		theTransform.gameObject.layer = layer;

		foreach (Transform child in theTransform)
		{
			ChangeLayer(child, layer);
		}
	}
}
