/// <summary>
/// Stores a rank record for the local account: Do pops seven integers in the sender's order and
/// passes them unchanged, with MyAccount, to Rank.Set. Init must find the user manager first;
/// otherwise Do logs and returns.
/// </summary>
public class ReceiveActionRank : ReceiveAction
{
	private UserManager userManager;

	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		int num = respond.PopInt();
		int type = respond.PopInt();
		int score = respond.PopInt();
		int num2 = respond.PopInt();
		int num3 = respond.PopInt();
		int tier = respond.PopInt();
		int index = respond.PopInt();
		userManager.Rank.Set(userManager.MyAccount, num, type, score, num2, num3, tier, index);
	}
}
