/*
 * Loads the background for the selected map type from an asset bundle, attaches it under the
 * object tagged BackGround, and gives it a lightmap and an animator. Init must run first: it
 * caches the loader and the background, and it reserves one lightmap slot per map type, so each
 * map's lightmap lands at the slot equal to its Type value. Load builds the asset name,
 * instantiates the map, records its animation states and applies the lightmap. Clear destroys
 * everything under the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MapLoader
{
	public enum AnimationState
	{
		Idle,
		Summon
	}

	public enum Type
	{
		MapDarkForest,
		MapVolcano,
		MapGemCave,
		MapSpace,
		MapDesert
	}

	private AssetBundleLoader assetBundleLoader;
	private GameObject backGround;
	private Type mapType;
	private Animator animator;
	private IDictionary<AnimationState, int> animationStates = new Dictionary<AnimationState, int> ();
	private StringBuilder stringBuilder = new StringBuilder ();

	public Type MapType
	{
		get
		{
			return mapType;
		}
		set
		{
			mapType = value;
		}
	}

	public void Init ()
	{
		assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader> ("AssetBundleLoader");
		if (assetBundleLoader == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		backGround = GameObject.FindWithTag ("BackGround");
		if (backGround == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return;
		}
		
		CreateLightmapDatas ();
	}

	private void CreateLightmapDatas()
	{
		// Reserves one slot per Type member (five of them), each starting with no lightmap
		// texture.
		int lightmapCount = System.Enum.GetValues(typeof(MapLoader.Type)).Length;

		LightmapData[] lightmapDatas = new LightmapData[lightmapCount];
		for (int i = 0; i < lightmapCount; i++) {
			lightmapDatas[i] = new LightmapData();
			lightmapDatas[i].lightmapLight = null;
		}

		LightmapSettings.lightmaps = lightmapDatas;
	}

	public void Load()
	{
		if (assetBundleLoader == null || backGround == null) {
			return;
		}

		// The builder is reused across loads, so it is emptied first; for MapVolcano the name
		// becomes "m/MapVolcano".
		stringBuilder.Length = 0;
		stringBuilder.Append ("m/");
		stringBuilder.Append (mapType.ToString());
		GameObject theGameObject = assetBundleLoader.LoadGameObject (null, stringBuilder.ToString (), true);
		if (theGameObject == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}
		
		theGameObject.transform.parent = backGround.transform;
		
		// If the map has no Animator, the load stops here, leaving the object attached but with no
		// animation states and no lightmap.
		animator = theGameObject.GetComponentInChildren<Animator> ();
		if (animator == null) {
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return;
		}
		
		animationStates.Clear ();
		
		foreach (AnimationState state in System.Enum.GetValues(typeof(AnimationState))) {
			// Each state is keyed to the hash of its full path, such as "Base Layer.Summon".
			// PlayAnimation uses this table only to check that a state is known.
			animationStates.Add (state, Animator.StringToHash ("Base Layer." + state.ToString ()));
		}
		
		// The lightmap is fetched by the same asset name as the map and goes into the slot
		// reserved for this Type.
		SetLightMap (theGameObject, (int)mapType, stringBuilder.ToString ());
	}
	
	private void SetLightMap(GameObject theGameObject, int index, string assetName)
	{
		if (theGameObject == null || assetBundleLoader == null) {
			return ;
		}
		
		MeshRenderer renderer = theGameObject.GetComponentInChildren<MeshRenderer> ();
		if (renderer == null) {
			return;
		}
		
		Texture2D lightmap = assetBundleLoader.LoadAssetLightmapTexture (assetName);
		if (lightmap == null) {
			return ;
		}
		
		LightmapData[] lightmapDatas = LightmapSettings.lightmaps;
		if (lightmapDatas.Length < index) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return ;
		}
		
		// The renderer's lightmapIndex points at the slot just filled, tying this map's mesh to
		// its own lightmap and not another map's.
		lightmapDatas [index].lightmapLight = lightmap;
		LightmapSettings.lightmaps = lightmapDatas;
		renderer.lightmapIndex = index;
	}

	public void PlayAnimation(AnimationState theState)
	{
		if (animator == null || !animationStates.ContainsKey (theState)) {
			return;
		}

		// Plays by state name on any layer (-1) from normalized time 0, so a state that is already
		// playing starts over.
		animator.Play(theState.ToString(), -1, 0.0f);
	}

	public void Clear()
	{
		if (backGround == null) {
			return;
		}

		MonoSingleton<UtilManager>.Instance.DestroyChilds (backGround.transform);
	}
}
