/*
 * Shows the player's name, rank and level, with gauges for progress toward the next rank and level
 * and an effect for gold and diamond-range ranks. OnInit collects the sprites, sliders and
 * managers. OnShow loads the level table once and rebuilds the rank thresholds on every show.
 * SetRank and SetLevel read those thresholds through ComputeGauge, so their gauges only make sense
 * after a show. A click on the rank or the name area changes to the profile view.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PlayerInfoWnd : Wnd 
{
    public enum GaugeType
    {
        Rank = 0,
        Level
    }

    public enum Label 
    {
        LabelName = 0
    }

    const string ButtonNameSpriteRank   = "SpriteRank";
    const string ButtonNameSpriteBack   = "SpriteNameBack";
    const string SpriteNameBack         = "SpriteNameBack";
    const string SpriteNameRankType     = "SpriteRank/SpriteRankType";
    const string SpriteNameTier         = "SpriteRank/SpriteTier";
    const string SpriteNameGauge        = "SpriteRank/SpriteGauge";
    const string SpriteNameLevel        = "SpriteLevel";
    const string LabelNameLevel         = "SpriteLevel/LabelLevel";
    const string SpriteNameLevelGauge   = "SpriteLevel/SpriteGauge";
    const string GameObjectNameRankTable= "PanelRankTable";
    const string XmlName                = "visit";
    const int    MaxWidth               = 118;
    UISprite     spriteRankType         = null;
    UISprite     spriteTier              = null;
    UISlider     slider                 = null; 
    XmlRank      xmlRank                = null;
    AssetBundleLoader assetBundleLoader = null;
    EffectManager    effectManager      = null;
    Effect           effect             = null;
    LabelManager<Label>   labelManager  = new LabelManager<Label>();
    RankUISetter rankUISetter           = new RankUISetter();
    /// <summary>
    /// Maps a rank to the rating needed to reach it; Load fills it with None at 0, then ranks 1, 2
    /// and so on from the table.
    /// </summary>
    Dictionary<Rank.Type, int>  ratingpoints = new Dictionary<Rank.Type, int>();
    /// <summary>
    /// Maps a level to its accumulated experience, starting at level 1; LoadXml fills it once.
    /// </summary>
    Dictionary<int, int>        levelpoints  = new Dictionary<int, int>();
    UISprite                    spriteLevel     = null;     
    UILabel                     labelLevel      = null;      
    UISlider                    levelSlider     = null;    
    ProfileWnd                  profileWnd      = null;
    StringBuilder               stringbulider = new StringBuilder();

    public override void SetType()
    {
        wndType = WndType.PlayerInfo;
    }

    protected override void OnInit()
    {
        backButtonName = "backButton";
        AttachLabels(); 
        rankUISetter.Init();
        spriteRankType      = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameRankType, transform);
        spriteTier          = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTier, transform);
        slider              = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameGauge, transform);
        spriteLevel         = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameLevel, transform);
        labelLevel          = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLevel, transform);
        levelSlider         = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SpriteNameLevelGauge, transform);
        assetBundleLoader   = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (null == assetBundleLoader)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (null == effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The profile window is found through the top window and is the target of OnClick.
        profileWnd = topWnd.Find(WndType.Profile) as ProfileWnd;
        if (null == profileWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
    }

    void AttachLabels()
    {
        Transform spriteNameBackTransform = transform.FindChild(SpriteNameBack);
        if (null == spriteNameBackTransform)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        labelManager.Attach(spriteNameBackTransform);
    }

    /// <summary>
    /// A name of exactly "#" is shown as "?"; any other name is shown unchanged.
    /// </summary>
    public void SetLabel(string name)
    {
        if (name == "#")
        {
            name = "?";
        }

        labelManager.SetLabel(Label.LabelName, name);
    }
        
    /// <summary>
    /// Rejects a type that Load has not registered, so it does nothing before the first show.
    /// Otherwise it sets the rank sprites, then the gauge, then the effect.
    /// </summary>
    public void SetRank(float point, Rank.Type type)
    {
        if (null == spriteRankType || null == spriteTier || null == slider)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (ratingpoints.ContainsKey(type) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        rankUISetter.Do(type, spriteRankType, spriteTier, true);
        slider.value = ComputeGauge(GaugeType.Rank, point, (int)type);
        SetRankEffect(type);
    }
    
    public void SetLevel(float point, int level)
    {
        if (null == spriteLevel || null == levelSlider || null == labelLevel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        stringbulider.Length = 0;
        labelLevel.text = level.ToString();
        levelSlider.value = ComputeGauge(GaugeType.Level, point, level);
    }

    /// <summary>
    /// Returns how far point lies between the previous step's threshold and this step's threshold.
    /// For example, rank thresholds of 100 for type 1 and 300 for type 2, with point 200 and type
    /// 2, give (200-100)/(300-100) = 0.5. Missing thresholds count as 0. For type 0 the previous
    /// step is also 0, so the divisor is zero.
    /// </summary>
    public float ComputeGauge(GaugeType gaugeType, float point, int type)
    {
        int prevType = 0;
        if (type > 0) 
        {
            prevType = type - 1;
        }

        float gauge = 0f;
        if (GaugeType.Rank == gaugeType)
        {
            gauge = (point - RatingPoint(prevType)) / (RatingPoint(type) - RatingPoint(prevType));
        }
        else if (GaugeType.Level == gaugeType) 
        {
            gauge = (point - LevelPoint(prevType)) / (LevelPoint(type) - LevelPoint(prevType));
        }
        return gauge;
    }
    
    /// <summary>
    /// Casts the int back to Rank.Type and returns 0 for any rank not loaded.
    /// </summary>
    int RatingPoint(int theRankType)
    {
        Rank.Type rankType = (Rank.Type)(theRankType);        
        if (ratingpoints.ContainsKey(rankType) == false)
        {
            return 0;
        }
        return ratingpoints[rankType];
    }

    int LevelPoint(int level)
    {
        if (levelpoints.ContainsKey(level) == false)
        {
            return 0;
        }
        return levelpoints[level];
    }

    /// <summary>
    /// Destroys any previous effect first, so repeated calls do not stack effects. The range checks
    /// follow enum order, so Gold3 to Gold1 and Diamond3 to MillenniumStar1 must be declared in
    /// ascending order.
    /// </summary>
    void SetRankEffect(Rank.Type type)
    {
        if (null != effect)
        {
            GameObject.Destroy(effect.gameObject);
        }
        if (Rank.Type.Gold3 <= type && type <= Rank.Type.Gold1)
        {
            effect = effectManager.Create(Effect.Type.UILobbyRankGold, spriteRankType.transform, null, true, true);
        }
        else if (Rank.Type.Diamond3 <= type && type <= Rank.Type.MillenniumStar1)
        {
            effect = effectManager.Create(Effect.Type.UILobbyRankDiamond, spriteRankType.transform, null, true, true);
        }
    }

    protected override void OnShow()
    { 
        LoadXml();
        Load();
    }

    /// <summary>
    /// xmlRank serves as the loaded flag and is assigned last. A failed level-table load therefore
    /// returns early and is tried again on the next show.
    /// </summary>
    protected void LoadXml()
    {
        if (null != xmlRank)
        {
            return;
        }
        if (null == assetBundleLoader)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        XmlLevel xmlLevel = assetBundleLoader.LoadXml<XmlLevel>(XmlNameLevel());
        if (null == xmlLevel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        int level = 1;
        // Table entries are numbered from level 1 in order; entries 0, 100 and 250 become levels
        // 1, 2 and 3.
        foreach (int point in xmlLevel.accumulationExps)
        {
            levelpoints.Add(level++, point);
        }
        xmlRank = assetBundleLoader.LoadXml<XmlRank>(XmlNameRank());
    }

    /// <summary>
    /// Clears and refills the rank map on every show. Entry n of the table maps to the Rank.Type
    /// with value n, so the enum order must match the table order.
    /// </summary>
    protected void Load()
    {
        if (null == xmlRank)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        int rank = 1;
        ratingpoints.Clear();
        ratingpoints.Add(Rank.Type.None, 0);
        foreach (int point in xmlRank.ratingPoints)
        {
            ratingpoints.Add((Rank.Type)rank, point);
            rank++;
        }
    }

    // XmlName
    string XmlNameRank()
    {
        return "x/r/xrank";
    }

    string XmlNameLevel()
    {
        return "x/l/xlevel";
    }

    // OnClick
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // Only the rank sprite and the name background respond; each plays the click sound and
        // changes to the profile view. Without profileWnd nothing happens.
        if(null == profileWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if(string.Equals(buttonName, ButtonNameSpriteRank) || 
           string.Equals(buttonName, ButtonNameSpriteBack))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);
            profileWnd.Change(WndType.Lobby, WndType.Profile);
        }
    }
}
