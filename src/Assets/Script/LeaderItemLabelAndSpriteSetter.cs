/*
 * Writes leader item visuals: SetNameLabel puts the identifier's name into a label, and
 * SetRaritySprite builds a sprite name from a fixed prefix plus a rarity name.
 */
using UnityEngine;

/// <summary>
/// カードアイテムのラベル、スプライトの設定
/// </summary>
public class LeaderItemLabelAndSpriteSetter
{
    //レアリティスプライト名
    private const string SpriteNameRarityPrefix = "GameCardRarity";

    /// <summary>
    /// 名前のラベル
    /// </summary>
    public void SetNameLabel(UILabel label, Ability.Rarity rarity, Identifier identifer)
    {
        // If either argument is null, the call logs and leaves the label unchanged.
        if(label == null || identifer == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        label.text = identifer.GetName();
    }

    public void SetRaritySprite(UISprite sprite, Ability.Rarity rarity)
    {
        if (sprite == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        sprite.spriteName = SpriteNameRarityPrefix + Ability.Rarity.Legend.ToString();
    }
}
