/*
 * Shows a server announcement in the report window, built from a localized format string and four
 * ints read from the packet.
 */
using UnityEngine;

public class ReceiveActionAnnouncement : ReceiveAction
{
    private ReportWnd reportWnd = null;

    public override void InitWnd()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        reportWnd = topWnd.FindChild(WndType.Report) as ReportWnd;
        if (reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (reportWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The read order is year, month, day, then number, and the packet must supply all four.
        int year = respond.PopInt();
        int month = respond.PopInt();
        int day = respond.PopInt();
        int newNumber = respond.PopInt();

        // Each int is formatted with "00", so 7 becomes "07". 60f is passed as the second
        // argument.
        reportWnd.Do(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionAnnouncement_Do),
            year.ToString("00"), month.ToString("00"), day.ToString("00"), newNumber.ToString("00")), 60f);
    }
}
