/*
 * Small card item that shows an entity level badge, an experience gauge and a level-up label.
 * OnInit finds the level label, the Up label, the gauge updater and the level sprite, and sets the
 * level-name caption. SetInfo then displays the previous level while storing the new level and
 * experience. ShowLevelUp later swaps in the new level and shows the Up label. The stored level
 * and experience also drive the static sort comparison.
 */
using UnityEngine;

public class GameEntityLevelCardItemSmall : CardItemSmall
{
    private const string SpriteNameSpriteExpGauge       = "SpriteExpGauge";
    private const string LabelNameEntityLevel           = "LabelEntityLevel";
    private const string LabelNameEntityLevelName       = "LabelEntityLevelName";
    private const string LabelNameUp                    = "LabelUp";
    private const string SpriteNameGameCardSkillLevel01 = "GameCardSkillLevel01";
    private const string SpriteNameGameCardSkillLevel02 = "GameCardSkillLevel02";

    private UILabel                 labelEntityLevel        = null;
    private UISprite                spriteEntityLevel       = null;
    private UILabel                 labelUP                 = null;
    private EntityLevelGaugeUpdater gaugeUpdater            = null;
    
    /// <summary>
    /// New level and experience from SetInfo, read by ShowLevelUp and AscendingSort. The experience
    /// is truncated, so 12.7 becomes 12.
    /// </summary>
    private int                     level                   = 0;
    private int                     exp                     = 0;

    protected override void OnInit()
    {
        labelEntityLevel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameEntityLevel, transform);
        if (labelEntityLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        labelUP = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameUp, transform);
        if (labelUP == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        gaugeUpdater = MonoSingleton<UtilManager>.Instance.GetChild<EntityLevelGaugeUpdater>(SpriteNameSpriteExpGauge, transform);
        if (gaugeUpdater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        UILabel theLabelEntityLevelName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameEntityLevelName, transform);
        if (theLabelEntityLevelName == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            
            return;
        }
        
        theLabelEntityLevelName.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.MyCardEntityLevelItem_SetEntityLevelData01);

        // The sprite child is found by the name of a CardItem.Sprite enum value.
        spriteEntityLevel = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(CardItem.Sprite.SpriteEntityLevel.ToString(), transform);
        if (spriteEntityLevel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }

        gaugeUpdater.Init();
    }

    /// <summary>
    /// Must follow OnInit. The label and badge show thePrevLevel, and the gauge updater receives
    /// both the previous and the new values.
    /// </summary>
    public void SetInfo(int thePrevLevel, float thePrevExp, int theLevel, float thExp)
    {
        if (spriteEntityLevel == null
         || labelEntityLevel == null
         || gaugeUpdater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        level = theLevel;
        exp = (int)thExp;

        labelEntityLevel.text = thePrevLevel.ToString();

        // Levels up to 5 use the first badge sprite and higher levels the second: level 5 gives
        // GameCardSkillLevel01, level 6 gives GameCardSkillLevel02.
        if (thePrevLevel <= 5)
        {
            spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel01;
        }
        else
        {
            spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel02;
        }

        gaugeUpdater.SetInfo(thePrevLevel, thePrevExp, theLevel, thExp);
    }

    public void ShowLevelUp()
    {
        if (spriteEntityLevel == null
         || labelEntityLevel == null
         || labelUP == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // The badge changes only when the new level is above 5; otherwise the sprite chosen in
        // SetInfo stays.
        if (level > 5)
        {
            spriteEntityLevel.spriteName = SpriteNameGameCardSkillLevel02;
        }

        labelEntityLevel.text = level.ToString();
        labelUP.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the base class method of the same name. Returning 1 when the first item's level is
    /// lower puts higher levels first. Ties go to the higher exp, then the higher inherited mana,
    /// then ascending order of the card name text. A Transform without this component logs and
    /// compares equal.
    /// </summary>
    public static new int AscendingSort(Transform s1, Transform s2)
    {
        GameEntityLevelCardItemSmall skillCardItemSmall1 = s1.GetComponent<GameEntityLevelCardItemSmall>();
        if (skillCardItemSmall1 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return 0;
        }

        GameEntityLevelCardItemSmall skillCardItemSmall2 = s2.GetComponent<GameEntityLevelCardItemSmall>();
        if (skillCardItemSmall2 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return 0;
        }

        if (skillCardItemSmall1.level < skillCardItemSmall2.level)
        {
            return 1;
        }
        else if (skillCardItemSmall1.level > skillCardItemSmall2.level)
        {
            return -1;
        }

        if (skillCardItemSmall1.exp < skillCardItemSmall2.exp)
        {
            return 1;
        }
        else if (skillCardItemSmall1.exp > skillCardItemSmall2.exp)
        {
            return -1;
        }

        if (skillCardItemSmall1.mana < skillCardItemSmall2.mana)
        {
            return 1;
        }
        else if (skillCardItemSmall1.mana > skillCardItemSmall2.mana)
        {
            return -1;
        }
        else
        {
            if (skillCardItemSmall1.mana == skillCardItemSmall2.mana)
            {
                return string.Compare(skillCardItemSmall1.cardName.ToString(), skillCardItemSmall2.cardName.ToString());
            }
        }

        return 0;
    }
}
