using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entity Level Manager Class
/// </summary>
public class EntityLevelManager
{
    /// <summary>
    /// Level to be computed in the Level Manager.
    /// </summary>
    private List<int> levelpoints;

    /// <summary>
    /// Entity Level Data Before Play Game.
    /// </summary>
    private List<EntityLevelData> prevEntityLevel = new List<EntityLevelData>();

    /// <summary>
    /// Other Classes Variables
    /// </summary>
    private UserManager userManager;
    private XmlEntityLevel xml;

    /// <summary>
    /// To initialize the variables and offsets used.
    /// </summary>
    public void Init()
    {
        AssetBundleLoader assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        xml = assetBundleLoader.LoadXml<XmlEntityLevel>("x/xentitylevel");
        if (xml == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Same list object as xml.accumulationExps, so the insert also changes the loaded data.
        // Afterwards index L holds the cumulative exp at the top of level L, and index L-1 its
        // bottom. Level 1 starts at 0.
        levelpoints = xml.accumulationExps;
        levelpoints.Insert(0, 0);

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if(userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        prevEntityLevel.Clear();
    }

    /// <summary>
    /// Add Entity Level Item.
    /// </summary>
    /// <param name="theParentGameObject"></param>
    /// <param name="thePrefab"></param>
    public void AddEntityLevelItem(GameObject theParentGameObject, GameObject thePrefab)
    {
        if(theParentGameObject == null || thePrefab == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // One card per recorded type from the pre-game snapshot.
        foreach(EntityLevelData entityLevelData in prevEntityLevel)
        {
            AddChild(entityLevelData, theParentGameObject, thePrefab);
        }
    }

    /// <summary>
    /// Add Child Component.
    /// </summary>
    /// <param name="theData"></param>
    /// <param name="theParentGameObject"></param>
    /// <param name="thePrefab"></param>
    private void AddChild(EntityLevelData theData, GameObject theParentGameObject, GameObject thePrefab)
    {
        GameObject item = NGUITools.AddChild(theParentGameObject, thePrefab);
        if(item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        GameEntityLevelCardItemSmall entityLevelItem = item.GetComponent<GameEntityLevelCardItemSmall>();
        if(entityLevelItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The card compares the snapshot (before) with the user's current data (after); without
        // current data, no info is set.
        EntityLevelData userEntityData = userManager.EntityLevel.FindData(userManager.MyAccount, theData.Type);
        if(userEntityData == null)
        {
            // could not find entity Level Data!!
            return;
        }

        // Init must run before Load and SetInfo.
        entityLevelItem.Init();
        entityLevelItem.Load((Identifier.Type)theData.Type, 1);
        entityLevelItem.SetInfo(theData.Level, theData.Exp, userEntityData.Level, userEntityData.Exp);

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(item.transform);
    }
    
    /// <summary>
    /// Compute Gauge.
    /// </summary>
    /// <param name="theLevel"></param>
    /// <param name="thePoint"></param>
    /// <returns></returns>
    public float ComputeGauge(int theLevel, float thePoint)
    {
        // Valid levels are 1 to Count-1; others give 0. Example: [0,100,250], level 2, point 175
        // gives (175-100)/(250-100) = 0.5. Points outside the level give values below 0 or above
        // 1.
        if(theLevel >= levelpoints.Count || theLevel <= 0)
        {
            return 0f;
        }

        int theLevelIndex = 0;
        if(theLevel > 0)
        {
            theLevelIndex = theLevel - 1;
        }

        float theComputedValue = (thePoint - levelpoints[theLevelIndex]) / (levelpoints[theLevel] - levelpoints[theLevelIndex]);
        return theComputedValue;
    }

    /// <summary>
    /// Add Prev Entity Level.
    /// </summary>
    /// <param name="entitylevelData"></param>
    public void AddPrevEntityLevelData(EntityLevelData entitylevelData)
    {
        // Type 0 is never recorded.
        if (entitylevelData.Type == 0)
        {
            return;
        }

        // Only types in the currently selected deck are kept, and only the first snapshot per
        // type. Later duplicates are ignored.
        IDictionary<int, int> types = userManager.Deck.GetTypes(userManager.MyAccount, userManager.Player.GetSelectDeckId(userManager.MyAccount));
        if (types.ContainsKey(entitylevelData.Type))
        {
            EntityLevelData findEntityLevelData = prevEntityLevel.Find(x => x.Type == entitylevelData.Type);
            if (findEntityLevelData == null)
            {
                prevEntityLevel.Add(entitylevelData);
            }
        }
    }

    /// <summary>
    /// Clear the Data.
    /// </summary>
    public void Clear()
    {
        prevEntityLevel.Clear();
    }

    /// <summary>
    /// Find Level Exp.
    /// </summary>
    /// <param name="theLevel"></param>
    /// <returns></returns>
    public int FindLevelExp(int theLevel)
    {
        // Returns the cumulative exp at the top of the level, or 0 outside 1 to Count-1.
        if (theLevel >= levelpoints.Count || theLevel <= 0)
        {
            return 0;
        }
        
        return levelpoints[theLevel];
    }
}
