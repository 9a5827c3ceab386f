/*
 * Fills the lobby profile panel with the player's current rank, best (top) rank and level, each
 * drawn as sprites, a progress slider and text labels. Init must run first: it resolves the
 * managers, finds the sprites and sliders under the given transform, then builds the level and
 * rank threshold tables in LoadXml and initialises rankUISetter. Show reads the player's points,
 * top points, rank and experience from UserManager and passes them to SetRank,
 * SetRankSliderAndLabel and SetLevel, which share those threshold tables. Init stops at the first
 * missing object, so later fields stay null; Show checks the rank widgets before using them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

public class ProfileUISetter
{
    public enum LabelRank
    {
        LabelRank,
        LabelPoint,
    }

    public enum LabelLevel
    {
        LabelLevel,
        LabelPoint,
    }

    private const string SpriteNameLevel = "SpriteLevel";
    private const string SpriteNameRank = "SpriteRank";
    private const string SpriteNameRankTop = "SpriteRankTop";
    private const string SpriteNameRankType = "SpriteRankType";
    private const string SpriteNameTier = "SpriteTier";
    private const string SpriteNameGauge = "SpriteGauge";

    /// <summary>
    /// Reused by SetLevel for the "point/max" text; its length is reset before each use.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    private AssetBundleLoader assetBundleLoader;
    private UserManager userManager;
    
    /// <summary>
    /// Rank thresholds built by LoadXml: None maps to 0, and each XML rating point is keyed by the
    /// next rank value from 1 upward.
    /// </summary>
    private Dictionary<Rank.Type, int> ratingPoints = new Dictionary<Rank.Type, int>();
    /// <summary>
    /// Cumulative experience per level, with a 0 prepended by LoadXml so index 0 is the baseline
    /// and index n is the value SetLevel treats as the upper end of level n's bar.
    /// </summary>
    private List<int> levelpoints;

    private UISprite spriteRankType;
    private UISprite spriteTier;
    
    private UISprite spriteTopRankType;
    private UISprite spriteTopTier;

    private UISlider rankSlider;
    private UISlider levelSlider;
    private UISlider rankTopSlider;

    private LabelManager<LabelRank> labelRankManager = new LabelManager<LabelRank>();
    private LabelManager<LabelRank> labelRankTopManager = new LabelManager<LabelRank>();
    private LabelManager<LabelLevel> labelLevelManager = new LabelManager<LabelLevel>();

    private RankUISetter rankUISetter = new RankUISetter();

    /// <summary>
    /// Resolves in order the two managers, the current-rank sprite with its type sprite, tier
    /// sprite and gauge, then the same three under the top-rank sprite, then the level sprite and
    /// its gauge. Each failure logs its own code and returns, so every field after it stays null
    /// and LoadXml is not run. The same child names are reused under different parents, which is
    /// why each lookup is scoped to its parent sprite's transform.
    /// </summary>
    public void Init(Transform theTransform)
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        UISprite spriteRank = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRank, theTransform);
        if (spriteRank == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // Binds the current-rank labels to this sprite's transform before its children are looked
        // up.
        labelRankManager.Attach(spriteRank.transform);

        spriteRankType = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRankType, spriteRank.transform);
        if (spriteRankType == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        spriteTier = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTier, spriteRank.transform);
        if (spriteTier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        rankSlider = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameGauge, spriteRank.transform);
        if (rankSlider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        UISprite spriteTopRank = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRankTop, theTransform);
        if (spriteTopRank == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        labelRankTopManager.Attach(spriteTopRank.transform);

        spriteTopRankType = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRankType, spriteTopRank.transform);
        if (spriteTopRankType == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        spriteTopTier = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTier, spriteTopRank.transform);
        if (spriteTopTier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        rankTopSlider = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameGauge, spriteTopRank.transform);
        if (rankTopSlider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }

        UISprite spriteLevel = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameLevel, theTransform);
        if (spriteLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }
        labelLevelManager.Attach(spriteLevel.transform);

        levelSlider = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameGauge, spriteLevel.transform);
        if (levelSlider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(12);
            return;
        }

        // The tables are loaded only after every widget was found.
        LoadXml();
        rankUISetter.Init();
    }

    /// <summary>
    /// Each missing source logs and returns; if the rank table is missing, levelpoints is already
    /// set but ratingPoints keeps whatever it held before.
    /// </summary>
    private void LoadXml()
    {
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        XmlLevel theXmlLevel = assetBundleLoader.LoadXml<XmlLevel>("x/l/xlevel");
        if (theXmlLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        levelpoints = theXmlLevel.accumulationExps;
        // Prepends 0 so levelpoints[level - 1] and levelpoints[level] bound a level's bar; e.g.
        // XML [100, 250] becomes [0, 100, 250]. Insert acts on the list object held by
        // theXmlLevel, since the list is assigned by reference.
        levelpoints.Insert(0, 0);

        XmlRank theXmlRank = assetBundleLoader.LoadXml<XmlRank>("x/r/xrank");
        if (theXmlRank == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        int index = 1;
        // Cleared first so Add does not throw on a duplicate key when the table is rebuilt.
        ratingPoints.Clear();
        ratingPoints.Add(Rank.Type.None, 0);
        // Keys are cast from 1 upward in XML order, so the Rank.Type values after None must follow
        // the table's order; e.g. points [100, 200] give {None:0, 1:100, 2:200}.
        foreach (int point in theXmlRank.ratingPoints)
        {
            ratingPoints.Add((Rank.Type)index++, point);
        }
    }

    /// <summary>
    /// Requires Init to have found every rank widget; otherwise it logs and draws nothing.
    /// </summary>
    public void Show()
    {
        if (userManager == null || spriteRankType == null || spriteTopRankType == null || spriteTier == null || spriteTopTier == null || rankSlider == null || rankTopSlider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        int point = userManager.Rank.Point(userManager.MyAccount);
        int topPoint = userManager.Rank.TopPoint(userManager.MyAccount);

        Rank.Type rankType = userManager.Rank.Type(userManager.MyAccount);
        // The top rank is derived from the threshold table using the best point total, not read
        // from UserManager.
        Rank.Type rankTopType = CaculationRank(topPoint);

        SetRank(point, rankType, spriteRankType, spriteTier);
        SetRankSliderAndLabel(point, rankType, rankSlider, labelRankManager);

        SetRank(topPoint, rankTopType, spriteTopRankType, spriteTopTier);
        SetRankSliderAndLabel(topPoint, rankTopType, rankTopSlider, labelRankTopManager);

        // Experience and level go straight to SetLevel, which checks levelSlider itself.
        SetLevel(userManager.Level.Exp(userManager.MyAccount), userManager.Level.Level(userManager.MyAccount));
    }

    /// <summary>
    /// Returns the first rank whose threshold is at least point, in the dictionary's enumeration
    /// order. With {None:0, 1:100, 2:200} visited in that order, 0 gives None and 150 gives rank 2.
    /// Above every threshold it returns the rank numbered Count - 1, the highest key LoadXml added;
    /// an empty table gives Bronze3.
    /// </summary>
    private Rank.Type CaculationRank(int point)
    {
        foreach (KeyValuePair<Rank.Type, int> theRating in ratingPoints)
        {
            if (point <= theRating.Value)
            {
                return theRating.Key;                
            }
        }
        return (ratingPoints.Count > 0) ? (Rank.Type)(ratingPoints.Count - 1) : Rank.Type.Bronze3;
    }

    /// <summary>
    /// The sprites depend only on type; rankUISetter draws the rank-type and tier sprites.
    /// </summary>
    private void SetRank(float point, Rank.Type type, UISprite spriteRankType, UISprite spriteTier)
    {
        if (spriteRankType == null || spriteTier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        rankUISetter.Do(type, spriteRankType, spriteTier, true);
    }

    /// <summary>
    /// Fills the gauge with progress from the previous rank's threshold to this rank's threshold,
    /// then writes the point total and a group caption.
    /// </summary>
    private void SetRankSliderAndLabel(float point, Rank.Type type, UISlider rankSlider, LabelManager<LabelRank> labelManager)
    {
        if (ratingPoints.ContainsKey(type) == false || rankSlider == null || labelManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The previous rank is type - 1, or None when type is None; both must have thresholds.
        Rank.Type prototype = Rank.Type.None;
        if (type > Rank.Type.None)
        {
            prototype = type - 1;
        }

        if (ratingPoints.ContainsKey(prototype) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // E.g. previous threshold 100, this threshold 200 and point 150 give (150 - 100) / (200 -
        // 100) = 0.5. point is a float, so this is not integer division.
        rankSlider.value = (point - ratingPoints[prototype]) / (ratingPoints[type] - ratingPoints[prototype]);

        labelManager.SetLabel(LabelRank.LabelPoint, point.ToString());

        // Each branch covers every type up to and including that group's last member in enum
        // order; a type above MillenniumStar1 leaves the caption unchanged.
        if (type <= Rank.Type.Bronze1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice01));
        }
        else if (type <= Rank.Type.Silver1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice02));
        }
        else if (type <= Rank.Type.Gold1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice03));
        }
        else if (type <= Rank.Type.Platinum1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice04));
        }
        else if (type <= Rank.Type.Diamond1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice05));
        }
        else if (type <= Rank.Type.MillenniumStar1)
        {
            labelManager.SetLabel(LabelRank.LabelRank, MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice06));
        }
    }

    /// <summary>
    /// Returns silently when level is past the end of levelpoints. For level 2 with levelpoints [0,
    /// 100, 250] and point 175, the slider gets (175 - 100) / (250 - 100) = 0.5 and the label reads
    /// "175/250".
    /// </summary>
    public void SetLevel(float point, int level)
    {
        if (levelpoints.Count <= level)
        {
            return;
        }

        if (levelSlider == null || labelLevelManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        int prototype = 0;
        if (level > 0)
        {
            prototype = level - 1;
        }

        levelSlider.value = (point - levelpoints[prototype]) / (levelpoints[level] - levelpoints[prototype]);

        // Clears the shared builder so earlier text is not carried into this label.
        stringBuilder.Length = 0;
        labelLevelManager.SetLabel(LabelLevel.LabelLevel, level.ToString());

        // A threshold of int.MaxValue is shown as MAX, e.g. "175/MAX".
        if (levelpoints[level] == int.MaxValue)
        {
            labelLevelManager.SetLabel(LabelLevel.LabelPoint, stringBuilder.AppendFormat("{0}/MAX", point).ToString());
        }
        else
        {
            labelLevelManager.SetLabel(LabelLevel.LabelPoint, stringBuilder.AppendFormat("{0}/{1}", point, levelpoints[level]).ToString());
        }        
    } 
}
