/*
 * Shows a countdown to local midnight in a label. Init finds the label under the given transform
 * and draws it once. The owning window then calls OnUpdate every frame, and the text is redrawn
 * only when at least one second of Time.time has passed since the last draw.
 */
using UnityEngine;
using System.Text;

public class LabelTimer
{
    private float lapse;
    private UILabel label;
    private StringBuilder stringBuilder = new StringBuilder();

    public void Init(string childName, Transform theTransform)
    {
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(childName, theTransform);
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        SetTime();
    }

    private void SetTime()
    {
        if (label == null)
        {
            return;
        }

        lapse = Time.time;
        // For example, at 21:30:15 the span to tomorrow's 00:00 is 2:29:45. Only its Hours,
        // Minutes and Seconds parts are fed to the localized format string.
        System.TimeSpan timeDiff = System.DateTime.Today.AddDays(1).Subtract(System.DateTime.Now);

        stringBuilder.Length = 0;
        stringBuilder.AppendFormat(MonoSingleton<TextManager>.Instance.GetValue(TextType.LabelTimer_SetTimer01), timeDiff.Hours, timeDiff.Minutes, timeDiff.Seconds);

        label.text = stringBuilder.ToString();
    }

    public void OnUpdate()
    {
        // 1초 단위로 현재시간을 갱신한다.
        if (Time.time - lapse < 1f)
        {
            return;
        }
        SetTime();
    }
}
