/*
 * Keeps one hidden template GameObject per Identifier.Type, loaded on demand from an asset bundle,
 * and hands callers active copies of it. Init must run before Load: it resets the neutrality ID
 * counter, finds the AssetBundleLoader, prepares identifierDependence and empties the cache. Load
 * looks in the gameObjects cache through Clone. On a miss it fetches the prefab from the bundle
 * named by identifierDependence.Find, parks it inactive under this transform, caches it and then
 * clones it. Clear destroys the cached templates.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IdentifierManager : MonoBehaviour
{
    // --------------------------------------------------------------
    //  prefabs
    // --------------------------------------------------------------

    [SerializeField]
    private GameObject[] prefabs;

    public GameObject[] Prefabs { get { return prefabs; } }

    // --------------------------------------------------------------
    //  member
    // --------------------------------------------------------------

    private AssetBundleLoader assetBundleLoader;

    /// <summary>
    /// Counts downward: after Init the first GetNextNeutralityId call returns -10000001 and the
    /// next returns -10000002, so these IDs stay below StartNeutrality.
    /// </summary>
    private int idNeutrality = StartNeutrality;

    private const int StartNeutrality = -10000000;

    public void Init()
    {
        idNeutrality = StartNeutrality;

        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        // On failure Init stops here, leaving the dependence table uninitialised and the cache
        // uncleared; Load then returns null for every type through its own loader check.
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        identifierDependence.Init();

        Clear();
    }

    public int GetNextNeutralityId()
    {
        return --idNeutrality;
    }

    // --------------------------------------------------------------
    //  load
    // --------------------------------------------------------------

    public GameObject Load(Identifier.Type theType, bool instantiate = true)
    {
        if (theType == Identifier.Type.None)
        {
            return null;
        }

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        var goInstance = Clone(theType, instantiate);
        if (goInstance != null)
        {
            return goInstance;
        }

        // With instantiate false the call only preloads. An already cached template leaves nothing
        // to do; otherwise the template is loaded and cached below. Either way the final Clone
        // returns null.
        if (instantiate == false)
        {
            if (gameObjects.ContainsKey(theType) == true)
            {
                return null;
            }
        }

        // Reuses one StringBuilder to build the asset name; for example, Type.Mermaid gives
        // "e/Mermaid".
        stringBuilder.Length = 0; stringBuilder.Append("e/"); stringBuilder.Append(theType.ToString());
        var go = assetBundleLoader.LoadGameObject(identifierDependence.Find(theType), stringBuilder.ToString(), true);
        if (go != null)
        {
            // The template is kept inactive under the manager so it stays hidden; copies are
            // switched on in Clone.
            go.transform.parent = transform;
            go.SetActive(false);

            gameObjects.Add(theType, go);
        }

        // If the bundle returned null, nothing was cached, so this Clone returns null and a later
        // Load tries the bundle again.
        return Clone(theType, instantiate);
    }

    private GameObject Clone(Identifier.Type theType, bool instantiate)
    {
        if (instantiate == false)
        {
            return null;
        }

        if (gameObjects.ContainsKey(theType) == false)
        {
            return null;
        }

        // The copy inherits the template's inactive state, hence the SetActive(true) below.
        var go = Instantiate(gameObjects[theType]);
        if (go == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        go.SetActive(true);
        return go;
    }

    // --------------------------------------------------------------
    //  clear
    // --------------------------------------------------------------

    public void Clear()
    {
        foreach (var value in gameObjects)
        {
            // Only cached templates are destroyed; copies already returned by Load are not tracked
            // here and are left alone.
            Destroy(value.Value);
        }
        gameObjects.Clear();
    }

    // --------------------------------------------------------------
    //  dictionary
    // --------------------------------------------------------------

    private Dictionary<Identifier.Type, GameObject> gameObjects = new Dictionary<Identifier.Type, GameObject>();

    // --------------------------------------------------------------
    //  dependence
    // --------------------------------------------------------------

    private IdentifierDependence identifierDependence = new IdentifierDependence();

    // --------------------------------------------------------------
    //  util
    // --------------------------------------------------------------

    private StringBuilder stringBuilder = new StringBuilder();
}
