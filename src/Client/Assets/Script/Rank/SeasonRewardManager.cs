using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시즌 보상을 관리하는 클래스
/// </summary>
public class SeasonRewardManager : MonoBehaviour
{
    /// <summary>
    /// 시즌 타입
    /// </summary>
    public enum SeasonType
    {
        SeasonNone = 0,

        Season01 = 1,
        Season02 = 2,

        End
    }

    // 시즌 xml DB
    private Dictionary<SeasonType, XmlSeasonReward> seasonRewards = new Dictionary<SeasonType, XmlSeasonReward>();
    // 티어별 레이팅 표시
    private Dictionary<Rank.Type, int> ratingPoints = new Dictionary<Rank.Type, int>();
    // 랭크별 시즌 이펙트
    private Dictionary<Rank.Type, Effect.Type> rankEffectType = new Dictionary<Rank.Type, Effect.Type>();

    /// <summary>
    /// SeasonRewardManager를 초기화한다.
    /// </summary>
    public void Init()
    {
        // Only the lowest tier of each group has an effect, so callers pass a rank that has gone
        // through CorrectionRank first. Bronze has no entry.
        rankEffectType.Add(Rank.Type.Silver3, Effect.Type.UIGameResultSilver);
        rankEffectType.Add(Rank.Type.Gold3, Effect.Type.UIGameResultGold);
        rankEffectType.Add(Rank.Type.Platinum3, Effect.Type.UIGameResultPlatinum);
        rankEffectType.Add(Rank.Type.Diamond3, Effect.Type.UIGameResultDiamond);
        rankEffectType.Add(Rank.Type.MillenniumStar3, Effect.Type.UIGameResultMillenniumStar);
    }

    /// <summary>
    /// 시즌 보상 XML을 로드한다.
    /// </summary>
    public void LoadXml()
    {
        AssetBundleLoader theAssetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (theAssetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Loads each season from Season01 up to, but not including, End. The file name uses the
        // two-digit season number, so Season02 reads "x/xseasonreward02". A missing file is logged
        // and skipped, and later lookups for that season return null.
        for (SeasonType seasonType = SeasonType.Season01; seasonType < SeasonType.End; seasonType++)
        {
            XmlSeasonReward theXmlSeasonReward = theAssetBundleLoader.LoadXml<XmlSeasonReward>("x/xseasonreward" + (((int)seasonType)).ToString("00"));
            if (theXmlSeasonReward == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                continue;
            }

            seasonRewards.Add(seasonType, theXmlSeasonReward);
        }

        XmlRank theXmlRank = theAssetBundleLoader.LoadXml<XmlRank>("x/r/xrank");
        if (theXmlRank == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The first XML point maps to rank value 1, the next to 2, and so on. This assumes
        // Rank.Type values after None are consecutive and in the same order as the XML list.
        int rankType = 1;

        ratingPoints.Clear();
        // None takes threshold 0, so a point of 0 or less counts as None in CaculationRank.
        ratingPoints.Add(Rank.Type.None, 0);

        foreach (int point in theXmlRank.ratingPoints)
        {
            ratingPoints.Add((Rank.Type)rankType, point);
            rankType++;
        }
    }

    /// <summary>
    /// 시즌 보상 리스트를 가져온다.
    /// </summary>
    /// <param name="seasonType"> 시즌 타입 </param>
    /// <param name="rankType"> 랭크 타입 </param>
    /// <returns> 시즌 보상 리스트 </returns>
    public List<XmlSeasonReward.DisPlay> GetSeasonRewardDisPlays(int seasonType, int rankType)
    {
        if (seasonRewards.ContainsKey((SeasonType)seasonType) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        // Reward entries are keyed by the corrected rank, so every tier in a group shares one
        // list. Gold1, Gold2 and Gold3 all use the Gold3 rewards.
        rankType = CorrectionRank((Rank.Type)rankType);

        XmlSeasonReward.SeasonReward theSeasonReward =
        seasonRewards[((SeasonType)seasonType)].seasonRewards.Find(x => x.rankType == rankType);

        if (theSeasonReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return theSeasonReward.disPlays;
    }

    /// <summary>
    /// 특정 레벨 시즌 보상 데이터를 보정한다.
    /// </summary>
    /// <param name="rankType"> 레벨 </param>
    /// <returns> 보정된 타입 </returns>
    public int CorrectionRank(Rank.Type rankType)
    {
        // Each range treats tier 3 as the lowest enum value and tier 1 as the highest, and
        // collapses the range to tier 3. Ranks outside every range, including Bronze, return None.
        if ((Rank.Type.Silver3 <= rankType) && (rankType <= Rank.Type.Silver1))
        {
            return (int)Rank.Type.Silver3;
        }

        if ((Rank.Type.Gold3 <= rankType) && (rankType <= Rank.Type.Gold1))
        {
            return (int)Rank.Type.Gold3;
        }

        if ((Rank.Type.Platinum3 <= rankType) && (rankType <= Rank.Type.Platinum1))
        {
            return (int)Rank.Type.Platinum3;
        }

        if ((Rank.Type.Diamond3 <= rankType) && (rankType <= Rank.Type.Diamond1))
        {
            return (int)Rank.Type.Diamond3;
        }

        if ((Rank.Type.MillenniumStar3 <= rankType) && (rankType <= Rank.Type.MillenniumStar1))
        {
            return (int)Rank.Type.MillenniumStar3;
        }

        return (int)Rank.Type.None;
    }

    /// <summary>
    /// 최고 포인트로 랭크 타입을 선출한다.
    /// </summary>
    /// <param name="point"> 포인트 </param>
    /// <returns> 랭크 타입 </returns>
    public Rank.Type CaculationRank(int point)
    {
        Rank.Type type = Rank.Type.None;

        // Walks the thresholds in the order they were added, None first. It returns the count of
        // thresholds passed before the first one that is at least the point. With thresholds 0,
        // 100, 200: point 100 gives rank value 1, 150 gives 2, and 250 is capped at 2.
        foreach (var rankPoint in ratingPoints)
        {
            if (point <= rankPoint.Value)
            {
                return type;
            }

            type++;
        }

        // Past every threshold, the last rank is returned. With no thresholds loaded, the result
        // is Bronze3.
        return (ratingPoints.Count > 0) ? type - 1 : Rank.Type.Bronze3;
    }

    /// <summary>
    /// 랭크 타입으로 이펙트를 찾아온다.
    /// </summary>
    /// <param name="type"> 랭크 타입 </param>
    /// <returns> 찾아온 랭크 이펙트 타입 </returns>
    public Effect.Type GetRankEffect(Rank.Type type)
    {
        if (rankEffectType.ContainsKey(type) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return Effect.Type.None;
        }

        return rankEffectType[type];
    }
}
