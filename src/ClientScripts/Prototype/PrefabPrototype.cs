/*
 * Keeps one prefab GameObject per key and makes copies on request. Load rebuilds the table from an
 * array, letting a subclass prepare each prefab's component and supply its key. Clone looks the
 * key up and instantiates it, and returns null when that key was never loaded.
 */
using UnityEngine;
using System.Collections.Generic;

abstract public class PrefabPrototype<TempleteEnum, TempleteComponent> where TempleteComponent : Component
{
    protected Dictionary<TempleteEnum, GameObject> prefabs = new Dictionary<TempleteEnum, GameObject>();

    abstract protected void Init(TempleteComponent component);

    abstract protected TempleteEnum GetType(TempleteComponent component);

    public void Load(GameObject[] thePrefabs)
    {
        // A null array logs and returns before Clear, so the previous table survives.
        if(null == thePrefabs)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        prefabs.Clear();

        for (int i = 0; i < thePrefabs.Length; ++i)
        {
            TempleteComponent component = thePrefabs[i].GetComponent<TempleteComponent>();

            if (component == null)
                continue;

            Init(component);

            // The first prefab for a key wins; a later duplicate is skipped, but Init has already
            // run on it.
            if (prefabs.ContainsKey(GetType(component)))
                continue;

            prefabs.Add(GetType(component), thePrefabs[i]);
        }
    }

    protected GameObject GetPrefab(TempleteEnum theType)
    {
        if (!prefabs.ContainsKey(theType))
            return null;

        return prefabs[theType];
    }

    public GameObject Clone(TempleteEnum theType)
    {
        GameObject prefab = GetPrefab(theType);
        if (prefab == null)
            return null;

        GameObject result = (GameObject)GameObject.Instantiate(prefab);
        return result;
    }

    public void Clear()
    {
        prefabs.Clear();
    }

    public Dictionary<TempleteEnum, GameObject>.Enumerator GetEnumerator()
    {
        return prefabs.GetEnumerator();
    }
}
