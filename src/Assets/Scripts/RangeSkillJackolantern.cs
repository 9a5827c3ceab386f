/*
 * Blocks the skill entirely when the caster's grave count is 0 or less, or its hand count is
 * already MaxHandCard (7) or more. Both counts are read from the QuantityInfoWnd labels, using the
 * opponent labels for Opponent-team casters and the "My" labels for any other team. When
 * globalInactive holds, every tile reports GraveEmptyOrHandFull. Example: grave 3 with hand 6
 * allows the skill; hand 7 blocks it.
 */
using System;
using UnityEngine;

public class RangeSkillJackolantern : RangeSkill
{
    private const int MaxHandCard = 7;

    // 무덤의 카드를 손으로 가져온다: 무덤이 비었거나 손이 가득 차면 쓸 수 없다.
    protected override bool IsGlobalInactive()
    {
        QuantityInfoWnd quantityInfoWnd = gameWnd.TheQuantityInfoWnd;
        if (quantityInfoWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return true;
        }

        QuantityInfoWnd.Label labelGrave = QuantityInfoWnd.Label.LabelMyGrave;
        QuantityInfoWnd.Label labelHand = QuantityInfoWnd.Label.LabelMyHand;
        if (identifier.TheTeam == Identifier.Team.Opponent)
        {
            labelGrave = QuantityInfoWnd.Label.LabelOpponentGrave;
            labelHand = QuantityInfoWnd.Label.LabelOpponentHand;
        }

        if (quantityInfoWnd.GetLabelNumber(labelGrave) <= 0)
        {
            return true;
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
            return Range.InactiveType.GraveEmptyOrHandFull;
        }

        return Range.InactiveType.Not;
    }
}
