/*
 * Loads UI atlases from asset bundles on demand and caches each loaded object by AtlasType under
 * this object's transform. Init must run first to find the AssetBundleLoader. Load maps an enum
 * value to a bundle path by its numeric range, using the End members as range bounds. Clear
 * destroys and uncaches only the illustration, skill-icon and intro atlases, so the rest stay
 * loaded across calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
    /// <summary>
    /// The numeric values carry meaning. The ranges below IllustrationEnd, SkillIconEnd,
    /// SkillCartoonEnd and UIAtlasEnd choose the path format in Load, and Clear compares against
    /// these same numbers, so any new member must sit inside the right range.
    /// </summary>
    public enum AtlasType
    {
        None = 0,

        Illustration01 = 1,
        Illustration02 = 2,
        Illustration03 = 3,
        Illustration04 = 4,
        Illustration05 = 5,
        Illustration06 = 6,
        Illustration07 = 7,
        Illustration08 = 8,
        Illustration09 = 9,
        Illustration10 = 10,
        Illustration11 = 11,
        Illustration12 = 12,
        Illustration13 = 13,
        Illustration14 = 14,
        Illustration15 = 15,
        Illustration16 = 16,

        Illustration1001 = 1001,

        IllustrationEnd = 2000,

        SkillIcon01 = 2001,
        SkillIcon02 = 2002,
        SkillIcon03 = 2003,

        SkillIconEnd = 3000,

        SkillCartoon01 = 3001,
        SkillCartoon02 = 3002,
        SkillCartoon03 = 3003,
        SkillCartoon04 = 3004,
        SkillCartoon05 = 3005,
        SkillCartoon06 = 3006,
        SkillCartoon07 = 3007,
        SkillCartoon08 = 3008,
        SkillCartoon09 = 3009,
        SkillCartoon10 = 3010,
        SkillCartoon11 = 3011,
        SkillCartoon12 = 3012,
        SkillCartoon13 = 3013,

        SkillCartoonEnd = 4000,

        CommonAtlas = 10001,
        LobbyAtlas = 10002,
        MyCardAtlas = 10003,
        BookAtlas = 10004,
        GameAtlas = 10005,
        ShopAtlas = 10006,
        LeaderAtlas = 10007,
        TrainingAtlas = 10009,
        QuickTipAtlas = 10010,
        
        TipAtlas01 = 11001,
        TipAtlas02 = 11002,
        TipAtlas03 = 11003,
        TipAtlas04 = 11004,

        IntroAtlas01 = 20001,
        IntroAtlas02 = 20002,
        IntroAtlas03 = 20003,
        IntroAtlas04 = 20004,
        IntroAtlas05 = 20005,
        IntroAtlas06 = 20006,

        IntroAtlasEnd = 21000,

        FlagAtlas = 30001,

        UIAtlasEnd = 30002,
    }

    private AssetBundleLoader assetBundleLoader;
    /// <summary>
    /// Reused for every path build; Load resets its Length to 0 before appending.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Cache of loaded atlases. A type is added only after a successful load, so a failed load is
    /// retried on the next call.
    /// </summary>
    private Dictionary<AtlasType, GameObject> gameObjects = new Dictionary<AtlasType, GameObject>();

    //======================================================================
    // 초기화
    //======================================================================

    public void Init()
    {
        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    //======================================================================
    // 불러온다.
    //======================================================================

    public GameObject Load(AtlasType atlasType, bool delimiter)
    {
        if (AtlasType.None == atlasType)
        {
            return null;
        }

        // A cached atlas is returned even if Init never found the loader.
        if (gameObjects.ContainsKey(atlasType))
        {
            return gameObjects[atlasType];
        }

        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        stringBuilder.Length = 0;

        int loadNum = (int) atlasType;

        // Illustrations use the raw number padded to at least two digits. Illustration03 (3) gives
        // "a/illustrationatlas03", while Illustration1001 gives "a/illustrationatlas1001", because
        // the format sets only a minimum width.
        if (loadNum < (int) AtlasType.IllustrationEnd)
        {
            stringBuilder.Append("a/illustrationatlas");
            stringBuilder.AppendFormat("{0:00}", loadNum);
        }
        else if(loadNum < (int) AtlasType.SkillIconEnd)
        {
            stringBuilder.Append("a/skilliconatlas");
            // Subtracts 2000 so that the first icon is numbered 1: SkillIcon02 (2002) becomes 2,
            // giving "a/skilliconatlas02".
            loadNum -= (int)AtlasType.SkillIcon01 - 1;
            stringBuilder.AppendFormat("{0:00}", loadNum);
        }
        else if (loadNum < (int)AtlasType.SkillCartoonEnd)
        {
            stringBuilder.Append("a/skillcartoonatlas");
            // Subtracts 3000 in the same way: SkillCartoon13 (3013) becomes 13, giving
            // "a/skillcartoonatlas13".
            loadNum -= (int)AtlasType.SkillCartoon01 - 1;
            stringBuilder.AppendFormat("{0:00}", loadNum);
        }
        else if (loadNum < (int) AtlasType.UIAtlasEnd)
        {
            // Everything else below UIAtlasEnd uses the member name itself, so CommonAtlas gives
            // "a/CommonAtlas" and FlagAtlas gives "a/FlagAtlas".
            stringBuilder.Append("a/" + atlasType.ToString());
        }

        GameObject load = assetBundleLoader.LoadGameObject(null, stringBuilder.ToString(), delimiter);

        if (load == null)
        {
            return null;
        }

        // Parented under this manager, so destroying the manager's GameObject also destroys every
        // cached atlas.
        load.transform.parent = transform;
        gameObjects.Add(atlasType, load);

        return load;
    }

    //======================================================================
    // 빠져나갈 때 호출
    //======================================================================

    public void Clear()
    {
        // Iterates over a copied key list because entries are removed inside the loop, which would
        // otherwise invalidate the dictionary's enumerator.
        foreach (AtlasType atlasType in gameObjects.Keys.ToList())
        {
            //None은 지우지 않는다.
            if ((int)atlasType < (int)AtlasType.Illustration01)
            {
                continue;
            }

            //일러스트, 스킬 아이콘, 인트로 아틀라스만 지운다.
            if ((int)atlasType > (int)AtlasType.SkillIconEnd)
            {
                // Above SkillIconEnd, only keys from IntroAtlas01 to IntroAtlasEnd are removed, so
                // skill cartoon, common, tip and flag atlases stay cached. For example,
                // SkillCartoon01 (3001) and CommonAtlas (10001) are kept, while IntroAtlas03
                // (20003) is destroyed.
                if ((int)atlasType < (int)AtlasType.IntroAtlas01 || (int)atlasType > (int)AtlasType.IntroAtlasEnd)
                {
                    continue;
                }
            }

            // Destroying the object and removing its key together lets a later Load rebuild the
            // atlas from the bundle.
            Destroy(gameObjects[atlasType]);
            gameObjects.Remove(atlasType);
        }
    }
}
