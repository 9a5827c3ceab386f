/*
 * Small card variant that fills its title, mana and illustration through the inherited label and
 * sprite setters. OnInit only fetches the duplication sprite and label children by name. Unit and
 * magic versions differ only in the title argument: units pass the item's object name, while magic
 * cards pass the title label's enum name.
 */
using UnityEngine;

public class MyCardItemSmall : CardItemSmall
{
    protected override void OnInit()
    {
        sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameDuplication, transform);
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDuplication, transform);
    }

    #region 유닛 오브젝트
    /// <summary>
    /// With no label setter an error is logged and nothing is set.
    /// </summary>
    public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardLabelSetter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        cardLabelSetter.SetTitleLabel(GetLabel(item, CardItem.Label.LabelTitle.ToString()), item.name, identifier, ability);
        cardLabelSetter.SetManaLabel(GetLabel(item, CardItem.Label.LabelMana.ToString()), identifier, ability);
    }
    #endregion
    #region 마법 오브젝트
    public override void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardLabelSetter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Passes the LabelTitle enum name rather than item.name as the title argument.
        cardLabelSetter.SetTitleLabel(GetLabel(item, CardItem.Label.LabelTitle.ToString()), CardItem.Label.LabelTitle.ToString(), identifier, ability);
        cardLabelSetter.SetManaLabel(GetLabel(item, CardItem.Label.LabelMana.ToString()), identifier, ability);
    }
    #endregion 마법 오브젝트

    #region 유닛 오브젝트
    /// <summary>
    /// Unlike the label methods, a missing sprite setter returns without logging. The illustration
    /// comes from the ability's Illustration and IllustrationSpriteName.
    /// </summary>
    public override void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardSpriteSetter == null)
        {
            return;
        }
        cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, CardItem.Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
    }
    #endregion 유닛 오브젝트
    #region 마법 오브젝트
    /// <summary>
    /// Same body as SetSpriteUnit, but protected where the unit version is public.
    /// </summary>
    protected override void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardSpriteSetter == null)
        {
            return;
        }
        cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, CardItem.Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
    }
    #endregion 마법 오브젝트
}
