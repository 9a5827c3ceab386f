/*
 * Shows a short notice on the leader screen and fades it with two TweenAlpha components that play
 * one after the other. OnInit must run first: it finds the label under the notice panel, maps the
 * label's TweenAlpha components by position to Start and Finish, and hooks Start's completion so
 * that Finish plays next. SetNoticeLabel and NotChangeLeader set the text and start that chain,
 * while OffNoticeTween hides the label and disables both tweens.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderNoticeSetter : MonoBehaviour
{
    private enum TweenAlphaName
    {
        Start,
        Finish,
        MAX
    };

    private const string PanelLeaderNoticeName = "PanelLeaderNotice";
    private const string LabelLeaderNoticeName = "LabelLeaderNotice";
    private const string LabelColorName = "[AEC3FFFF]";

    private UILabel labelNotice;
    /// <summary>
    /// Keyed by position in GetComponents order: index 0 becomes Start and index 1 becomes Finish,
    /// so the component order on the label decides which fade runs first.
    /// </summary>
    private Dictionary<TweenAlphaName, TweenAlpha> tweenAlpha = new Dictionary<TweenAlphaName, TweenAlpha>();

    public void OnInit()
    {
        UIPanel panel = UtilManager.Instance.GetChild<UIPanel>(PanelLeaderNoticeName, transform);
        if(panel == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        labelNotice = UtilManager.Instance.GetChild<UILabel>(LabelLeaderNoticeName, panel.transform);
        if(labelNotice == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        tweenAlpha.Clear();
        // MAX is only a count, so the loop covers Start and Finish.
        for (int i = 0; i < (int)TweenAlphaName.MAX; ++i)
        {
            TweenAlpha[] alpha = labelNotice.GetComponents<TweenAlpha>();
            if(alpha[i] == null)
            {
                CLog.Instance.ErrorLog(3);
                return;
            }
            tweenAlpha.Add((TweenAlphaName)i, alpha[i]);
        }

        // Only Start gets a completion callback, so the chain runs Start and then Finish, and
        // stops there.
        tweenAlpha[TweenAlphaName.Start].SetOnFinished(FinishedTweenAlpha);
    }

    private void FinishedTweenAlpha()
    {
        if(tweenAlpha.ContainsKey(TweenAlphaName.Finish) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        PlayTweenAlpha(TweenAlphaName.Finish);
    }

    private void PlayTweenAlpha(TweenAlphaName name)
    {
        if(tweenAlpha.ContainsKey(name) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Enabled explicitly because OffNoticeTween disables the tweens; ResetToBeginning rewinds
        // them so a repeated notice fades from the start again.
        tweenAlpha[name].enabled = true;
        tweenAlpha[name].ResetToBeginning();
        tweenAlpha[name].PlayForward();
    }

    public void SetNoticeLabel(LeaderItem item)
    {
        if(item == null || labelNotice == null || tweenAlpha.ContainsKey(TweenAlphaName.Start) == false)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // The localized format string receives LabelColorName as argument 0 and the leader's label
        // text as argument 1.
        labelNotice.text = string.Format(TextManager.Instance.GetValue(TextType.LeaderNoticeSetter_SetNoticeLabel), LabelColorName, item.LabelText);

        PlayTweenAlpha(TweenAlphaName.Start);
    }

    public void NotChangeLeader()
    {
        labelNotice.text = TextManager.Instance.GetValue(TextType.LeaderNoticeSetter_NotChangeLeader);

        PlayTweenAlpha(TweenAlphaName.Start);
    }

    public void OffNoticeTween()
    {
        // Zero alpha hides the label at once instead of waiting for a fade.
        labelNotice.alpha = 0;

        var enumerator = tweenAlpha.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.enabled = false;
        }
    }
}
