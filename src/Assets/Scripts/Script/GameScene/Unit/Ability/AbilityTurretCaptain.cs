/*
 * Explains the captain's ability using another card's numbers. It looks up the turret ability
 * through the card info manager, then fills a localized template with that ability's attack and
 * max health plus this ability's own skill energy.
 */
using System;
using UnityEngine;

public class AbilityTurretCaptain : Ability
{
    private CardInfoManager cardInfoManager;



    protected override void OnInit()
    {
        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");

        if (null == cardInfoManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    public override string GetExplanation()
    {
        if (null == cardInfoManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return String.Empty;
        }

        // These are the turret card's stats, not this unit's own.
        Ability ability = cardInfoManager.GetAbility(Identifier.Type.Turret);

        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return String.Empty;
        }

        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityTurretCaptain_GetExplanationTextType),
                             ability.Attack, ability.MaxHealth, SkillEnergy);
    }
}
