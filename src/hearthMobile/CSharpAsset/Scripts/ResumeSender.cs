/// <summary>
/// On a resumed stage, asks the server to resume with the First subtype and shows a report message.
/// Init must run before Do: it resolves the stage manager, the send-action manager and the report
/// window found through TopWnd.
/// </summary>
public class ResumeSender
{
	private StageManager stageManager;

	private SendActionManager sendActionManager;

	private ReportWnd reportWnd;

	/// <summary>
	/// Stops at the first lookup that fails, logging codes 1 to 4. The fields after it stay null,
	/// so Do only logs an error.
	/// </summary>
	public void Init()
	{
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		reportWnd = (topWnd.Find(WndType.Report) as ReportWnd);
		if (reportWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
		}
	}

	public void Do()
	{
		// Sends nothing unless all three dependencies were found and the stage manager reports
		// Resume.
		if (stageManager == null || sendActionManager == null || reportWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
		else if (stageManager.Resume)
		{
			// The subtype argument is queued before Do sends the ClientResume packet that carries
			// it.
			sendActionManager.AddArgument(SendActionResume.SubType.First);
			sendActionManager.Do(ClientPacketID.ClientResume);
			// The message text comes from TextManager, and 4f is passed as the report window's
			// second argument.
			reportWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.ResumeSender_Do), 4f);
		}
	}
}
