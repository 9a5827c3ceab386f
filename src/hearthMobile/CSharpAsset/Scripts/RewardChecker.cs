/// <summary>
/// Sends a ClientVisit packet at most once per 3600 seconds of Time.time. Clear makes the next Do
/// send straight away.
/// </summary>
public class RewardChecker
{
	private const float Length = 3600f;

	/// <summary>
	/// Holds the Time.time of the last send; 0 means nothing has been sent yet or Clear was called.
	/// </summary>
	private float lapse;

	public void Do()
	{
		// Example: with lapse at 100, a call at 3699 sees a gap of 3599, which is under 3600, so
		// nothing is sent; a call at 3700 sends. The timestamp is set before the lookup, so a
		// failed lookup still waits a full interval.
		if (lapse == 0f || !(UnityEngine.Time.time - lapse < 3600f))
		{
			lapse = UnityEngine.Time.time;
			SendActionManager sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
			if (sendActionManager == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog();
			}
			else
			{
				sendActionManager.Do(ClientPacketID.ClientVisit);
			}
		}
	}

	public void Clear()
	{
		lapse = 0f;
	}
}
