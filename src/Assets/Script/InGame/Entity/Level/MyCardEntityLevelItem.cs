/*
 * Fills an info box about one entity's level. Init moves the box to a fixed position, writes the
 * entity's explanation from its identifier, then SetEntityLevelData reads the player's level
 * record and shows the level, a level sprite and the exp progress. The exp thresholds come from
 * the EntityLevelWnd reached through TopWnd, GameWnd and ResultWnd, so this box needs that window
 * chain to exist. Each failed lookup logs a numbered error and stops, leaving the remaining labels
 * as they were.
 */
using UnityEngine;

public class MyCardEntityLevelItem : MonoBehaviour
{
    private const string LabelNameEntityLevel = "LabelEntityLevel";
    private const string LabelNameEntityLevelName = "LabelEntityLevelName";
    private const string LabelNameEntityExp = "LabelEntityExp";
    /// <summary>
    /// Path from the box down to the explanation label inside a scroll view grid.
    /// </summary>
    private const string LabelNameExplanation = "Container/ScrollView/Grid/LabelExplanation";
    private const string SpriteNameEntityLevel = "SpriteEntityLevel";
    private const string SpriteNameGameCardSkillLevel01 = "GameCardSkillLevel01";
    private const string SpriteNameGameCardSkillLevel02 = "GameCardSkillLevel02";

    /// <summary>
    /// Local position applied on every Init.
    /// </summary>
    private Vector3 position = new Vector3(400, 153);

    /// <summary>
    /// The type is used for the identifier lookup and, cast to int, for the level record lookup.
    /// </summary>
    public void Init(Identifier.Type theType)
    {
        transform.localPosition = position; // 상자 위치 변경

        CardInfoManager cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Identifier identifier = cardInfoManager.GetIdentifier(theType);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        UILabel labelExplanation = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameExplanation, transform);
        if (labelExplanation == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        labelExplanation.text = identifier.GetExplanation();

        SetEntityLevelData((int)theType);
    }

    /// <summary>
    /// Every window, label and sprite is fetched before any value is written, except the level-name
    /// label, which is filled as soon as it is found.
    /// </summary>
    private void SetEntityLevelData(int theType)
    {
        UserManager userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        ResultWnd resultWnd = gameWnd.FindChild(WndType.Result) as ResultWnd;
        if (resultWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        EntityLevelWnd entityLevelWnd = resultWnd.FindChild(WndType.EntityLevel) as EntityLevelWnd;
        if (entityLevelWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        UILabel labelEntityLevel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameEntityLevel, transform);
        if (labelEntityLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        UILabel labelEntityExp = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameEntityExp, transform);
        if (labelEntityExp == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        UILabel labelEntityLevelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameEntityLevelName, transform);
        if (labelEntityLevelName == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        labelEntityLevelName.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardEntityLevelItem_SetEntityLevelData01);

        UISprite spriteEntityLevel = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameEntityLevel, transform);
        if (spriteEntityLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        // Null means this account has no record for the type yet.
        EntityLevelData data = userManager.EntityLevel.FindData(userManager.MyAccount, theType); // 레벨 데이터

        if (data == null)
        {
            // With no record, the box shows level 1 and 0 exp out of the exp that level 1 needs.
            labelEntityLevel.text = "1";
            spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel01;
            labelEntityExp.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardEntityLevelItem_SetEntityLevelData02), 0, entityLevelWnd.EntityLevelManager.FindLevelExp(1));
        }
        else
        {
            // Exp required for the current level; int.MaxValue is handled as its own case below.
            int levelExp = entityLevelWnd.EntityLevelManager.FindLevelExp(data.Level);

            labelEntityLevel.text = data.Level.ToString();
            // Levels up to 5 use the Level01 sprite, so level 5 shows Level01 and level 6 shows
            // Level02.
            if (data.Level <= 5) // 5레벨까지 Level01
            {
                spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel01;
            }
            else
            {
                spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel02;
            }
            // Both branches pass the same exp and threshold and differ only in which text template
            // formats them.
            if (levelExp != int.MaxValue)
            {
                labelEntityExp.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardEntityLevelItem_SetEntityLevelData02), data.Exp, levelExp);
            }
            else
            {
                labelEntityExp.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardEntityLevelItem_SetEntityLevelData03), data.Exp, levelExp);
            }
        }
    }
}
