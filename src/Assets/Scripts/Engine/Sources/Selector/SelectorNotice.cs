/*
 * Gatekeeping checks for Selector that answer a question and, when they block, show the reason in
 * the game window's notice box. Init must find the game window first; IsTimeEnd and the blocking
 * branches of the other checks use it.
 */
using UnityEngine;

public class SelectorNotice
{
    private GameWnd gameWnd = null;

    public void Init()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Returns true, with a notice, only while the given Aimer's attack is in progress; a null
    /// Aimer gives false.
    /// </summary>
    public bool IsAimerAttackConducting(Aimer aimer)
    {
        if (aimer == null)
        {
            return false;
        }

        if (!aimer.IsAttackConducting())
        {
            return false;
        }

        gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SelectorNotice_IsAimerAttackConducting));
        return true;
    }

    public bool IsTimeEnd()
    {
        if (!gameWnd.TheTimeWnd.IsEnd())
        {
            return false;
        }

        gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SelectorNotice_IsTimeEnd));
        return true;
    }

    // 실버스의 환영퍼레이드, 뱀파이어 자매상구에게 봉인되었을 때 카드를 들지 못하게 한다
    // add 2016-03-02 어벤져스 침묵, 그 외 스킬쓰는 유닛에도 적용
    public bool CanSkill(Aimer aimer)
    {
        if (aimer == null)
        {
            return false;
        }

        // Any BuffSilence component on the unit blocks the skill, and that buff's own explanation
        // text is shown.
        BuffSilence buffSilence = aimer.GetComponent<BuffSilence>();
        if (buffSilence != null)
        {
            gameWnd.TheNoticeWnd.Do(buffSilence.GetExplanation());
            return false;
        }

        return true;
    }
}
