/*
 * Blocks every tile with HandFull once the caster's hand count reaches MaxHandCard (7) or more.
 * Opponent-team casters read the opponent hand label and others read the "My" label. A missing
 * QuantityInfoWnd is logged and also blocks. Example: hand 6 allows the skill; hand 7 blocks it.
 */
using System;
using UnityEngine;

public class RangeSkillMerchant : RangeSkill
{
    private const int MaxHandCard = 7;

    // 카드를 손으로 받는다: 손이 가득 차면 쓸 수 없다.
    protected override bool IsGlobalInactive()
    {
        QuantityInfoWnd quantityInfoWnd = gameWnd.TheQuantityInfoWnd;
        if (quantityInfoWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return true;
        }

        QuantityInfoWnd.Label labelHand = QuantityInfoWnd.Label.LabelMyHand;
        if (identifier.TheTeam == Identifier.Team.Opponent)
        {
            labelHand = QuantityInfoWnd.Label.LabelOpponentHand;
        }

        if (quantityInfoWnd.GetLabelNumber(labelHand) >= MaxHandCard)
        {
            return true;
        }

        return false;
    }

    protected override Range.InactiveType CheckInactive(int mapIndex)
    {
        if (globalInactive)
        {
            return Range.InactiveType.HandFull;
        }

        return Range.InactiveType.Not;
    }
}
