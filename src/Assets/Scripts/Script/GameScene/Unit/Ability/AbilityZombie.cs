/*
 * Explains the zombie using another card's numbers. It looks up the zombie infectee ability
 * through the card info manager, then formats a localized text with that ability's attack and max
 * health.
 */
using System;
using UnityEngine;

public class AbilityZombie : Ability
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


    /// <summary>
    /// Resets the acting list to attack then move, both at high priority.
    /// </summary>
    protected override void OnInitActing()
    {
        acting.Clear();

        acting.Add(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
        acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
    }

    public override string GetExplanation()
    {
        // If either lookup fails, an error is logged and the explanation is an empty string, so
        // the text never shows partial numbers.
        if (null == cardInfoManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return String.Empty;
        }

        Ability ability = cardInfoManager.GetAbility(Identifier.Type.ZombieInfectee);

        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return String.Empty;
        }

        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityZombie_GetExplanationTextType), 
                             ability.Attack, ability.MaxHealth);
    }
}
