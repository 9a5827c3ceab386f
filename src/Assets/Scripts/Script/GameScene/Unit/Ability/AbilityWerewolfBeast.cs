/*
 * Describes the beast form using the werewolf man ability fetched from the card info manager. It
 * formats a localized text with this ability's first stored value and that ability's attack and
 * max health.
 */
using System;
using UnityEngine;

public class AbilityWerewolfBeast : Ability
{
    private CardInfoManager cardInfoManager;

    private enum ValueIndex
    {
         TurnValue,
    }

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
    /// Starting to act reloads the same high-priority attack-then-move list as OnInitActing.
    /// </summary>
    public override void StartActing()
    {
        OnInitActing();
    }

    protected override void OnInitActing()
    {
        acting.Clear();

        acting.Add(AbilityActing.ActingType.Attack, AbilityActing.PriorityType.High);
        acting.Add(AbilityActing.ActingType.Move, AbilityActing.PriorityType.High);
    }

    public override string GetExplanation()
    {
        // Logs and returns an empty string when the manager or the other form's ability is
        // missing.
        if (null == cardInfoManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return String.Empty;
        }

        Ability ability = cardInfoManager.GetAbility(Identifier.Type.WerewolfMan);

        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return String.Empty;
        }

        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AbilityWerewolfBeast_GetExplanationTextType), 
                             GetValue((int)ValueIndex.TurnValue), ability.Attack, ability.MaxHealth);
    }
}
