/// <summary>
/// Sends a ClientTellUnitRange packet carrying a range type and an int value for any unit not on
/// the opponent team, and silently skips opponent units. Init must find SendActionManager first.
/// The bool overload sends true as 1 and false as 0.
/// </summary>
public class UnitRangeSender
{
	private SendActionManager sendActionManager;

	//----- method -----

	public UnitRangeSender()
	{
	}

	public void Init()
	{
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if(sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
	}

	public void Do(Identifier identifier, SendActionTellUnitRange.Type type, int value)
	{
		//Error Check
		if(identifier == null || sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		//아군팀이 아니면 처리하지 않음
		if(identifier.TheTeam == Identifier.Team.Opponent)
			return;

		sendActionManager.AddArgument(type);
		sendActionManager.AddArgument(value);
		sendActionManager.Do(ClientPacketID.ClientTellUnitRange);
	}

	public void Do(Identifier identifier, SendActionTellUnitRange.Type type, bool value)
	{
		int theValue = 0;
		if(value == true)
			theValue = 1;
		Do(identifier, type, theValue);
	}
}
