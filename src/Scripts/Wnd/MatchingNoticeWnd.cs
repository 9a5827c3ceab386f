/*
 * Window that switches between two child objects, one showing that an opponent is still being
 * looked for and one showing that an opponent was found. OnInit caches both children by name.
 * OnShow puts the window into the searching state. Do shows the window if it is hidden and then
 * switches it to the found state.
 */
using UnityEngine;

/// <summary>
/// AI 대전 중 상대를 계속 찾고 있음을 알리는 창.
/// 상대가 잡히면(ServerReserve) Do()로 찾았음을 보여주고, 결과(ServerResult)에서 닫힌다.
/// </summary>
public class MatchingNoticeWnd : Wnd
{
    private const string GameObjectNameMatching = "Matching";
    private const string GameObjectNameMatched = "Matched";

    private GameObject gameObjectMatching;
    private GameObject gameObjectMatched;

    public override void SetType()
    {
        wndType = WndType.MatchingNotice;
    }

    protected override void OnInit()
    {
        // Each missing child logs its own code (1 for Matching, 2 for Matched) and returns at
        // once. If Matching is missing, Matched is never looked up and both fields stay null.
        Transform matching = transform.FindChild(GameObjectNameMatching);
        if (matching == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        gameObjectMatching = matching.gameObject;

        Transform matched = transform.FindChild(GameObjectNameMatched);
        if (matched == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        gameObjectMatched = matched.gameObject;
    }

    protected override void OnShow()
    {
        SetMatched(false);
    }

    /// <summary>
    /// 상대를 찾았다.
    /// </summary>
    public void Do()
    {
        if (IsShow() == false)
        {
            Show();
        }
        SetMatched(true);
    }

    /// <summary>
    /// Keeps the two children opposite: true shows Matched and hides Matching, false does the
    /// reverse. Does nothing if OnInit could not cache both children.
    /// </summary>
    private void SetMatched(bool matched)
    {
        if (gameObjectMatching == null || gameObjectMatched == null)
        {
            return;
        }
        gameObjectMatching.SetActive(!matched);
        gameObjectMatched.SetActive(matched);
    }
}
