/*
 * Maps a Rank.Type to a rank sprite and a tier digit and applies both to two UI sprites. Init
 * fills the two lookup tables and must run before Do. Do checks its sprites and the key, then
 * writes the sprite names. Each division shares one sprite name, and its three steps get tiers 3,
 * 2 and 1.
 */
using System.Collections.Generic;

using UnityEngine;

public class RankUISetter
{
    /// <summary>
    /// Prefix of the tier sprite name; Do appends the tier number, e.g. tier 2 gives
    /// "CommonTier02".
    /// </summary>
    public const string SpriteNameTier = "CommonTier0";

    private Dictionary<Rank.Type, string> spriteNames =
    new Dictionary<Rank.Type, string>();

    private Dictionary<Rank.Type, int> tiers =
        new Dictionary<Rank.Type, int>();

    public void Init()
    {
        AddSpriteNames();

        AddTiers();
    }
    private void AddSpriteNames()
    {
        // Clearing first lets Init run again without Add throwing on a duplicate key.
        spriteNames.Clear();

        // None is shown like Bronze3: the bronze sprite with tier 3 (see AddTiers).
        spriteNames.Add(Rank.Type.None, "CommonRankBronze");
        spriteNames.Add(Rank.Type.Bronze3, "CommonRankBronze");
        spriteNames.Add(Rank.Type.Bronze2, "CommonRankBronze");
        spriteNames.Add(Rank.Type.Bronze1, "CommonRankBronze");
        spriteNames.Add(Rank.Type.Silver3, "CommonRankSilver");
        spriteNames.Add(Rank.Type.Silver2, "CommonRankSilver");
        spriteNames.Add(Rank.Type.Silver1, "CommonRankSilver");
        spriteNames.Add(Rank.Type.Gold3, "CommonRankGold");
        spriteNames.Add(Rank.Type.Gold2, "CommonRankGold");
        spriteNames.Add(Rank.Type.Gold1, "CommonRankGold");
        spriteNames.Add(Rank.Type.Platinum3, "CommonRankPlatinum");
        spriteNames.Add(Rank.Type.Platinum2, "CommonRankPlatinum");
        spriteNames.Add(Rank.Type.Platinum1, "CommonRankPlatinum");
        spriteNames.Add(Rank.Type.Diamond3, "CommonRankDiamond");
        spriteNames.Add(Rank.Type.Diamond2, "CommonRankDiamond");
        spriteNames.Add(Rank.Type.Diamond1, "CommonRankDiamond");
        spriteNames.Add(Rank.Type.MillenniumStar3, "CommonRankMillenniumStar");
        spriteNames.Add(Rank.Type.MillenniumStar2, "CommonRankMillenniumStar");
        spriteNames.Add(Rank.Type.MillenniumStar1, "CommonRankMillenniumStar");
    }
    private void AddTiers()
    {
        tiers.Clear();

        tiers.Add(Rank.Type.None, 3);
        tiers.Add(Rank.Type.Bronze3, 3);
        tiers.Add(Rank.Type.Bronze2, 2);
        tiers.Add(Rank.Type.Bronze1, 1);
        tiers.Add(Rank.Type.Silver3, 3);
        tiers.Add(Rank.Type.Silver2, 2);
        tiers.Add(Rank.Type.Silver1, 1);
        tiers.Add(Rank.Type.Gold3, 3);
        tiers.Add(Rank.Type.Gold2, 2);
        tiers.Add(Rank.Type.Gold1, 1);
        tiers.Add(Rank.Type.Platinum3, 3);
        tiers.Add(Rank.Type.Platinum2, 2);
        tiers.Add(Rank.Type.Platinum1, 1);
        tiers.Add(Rank.Type.Diamond3, 3);
        tiers.Add(Rank.Type.Diamond2, 2);
        tiers.Add(Rank.Type.Diamond1, 1);
        tiers.Add(Rank.Type.MillenniumStar3, 3);
        tiers.Add(Rank.Type.MillenniumStar2, 2);
        tiers.Add(Rank.Type.MillenniumStar1, 1);
    }

    /// <summary>
    /// Logs code 1 for a null sprite, and 2 or 3 for a type missing from the tables, which is also
    /// the case when Init was never called. In each of these cases nothing is changed.
    /// </summary>
    public void Do(Rank.Type type, UISprite spriteRankType,
        UISprite spriteTier, bool pixelPerfect = true)
    {
        if (spriteRankType == null || spriteTier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }
        if (!spriteNames.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }
        if (!tiers.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        spriteRankType.spriteName = spriteNames[type];
        spriteTier.spriteName = SpriteNameTier + tiers[type].ToString();

        // Only the tier sprite is resized; the rank sprite keeps its current size.
        if (pixelPerfect)
        {
            spriteTier.MakePixelPerfect();
        }
    }
}
