/*
 * Starts a match from the server's start-card data. Do reads a count, then that many pairs of an
 * integer key and an Identifier.Type, then one more integer, and hands the pairs and that integer
 * to the start-card window. Training games then start the training manager, while other games show
 * the versus window. In both cases a sound chosen by the map type plays.
 */
using System.Collections.Generic;

public class ReceiveActionStartCard : ReceiveAction
{
	private GameWnd gameWnd;

	private TrainingManager trainingManager;

	private MapManager mapManager;

	private StageManager stageManager;

	public override void Init()
	{
		trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
		if (trainingManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if (mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
		}
	}

	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
		}
		else
		{
			gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
			if (gameWnd == null)
			{
				MonoSingleton<CLog>.Instance.ErrorLog(2);
			}
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (gameWnd == null || trainingManager == null || mapManager == null || stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		int index = respond.PopInt();
		Dictionary<int, Identifier.Type> dictionary = new Dictionary<int, Identifier.Type>();
		// A count of zero or less reads no pairs; Dictionary.Add throws on a repeated key, which
		// stops the rest of Do.
		for (int i = 0; i < index; i++)
		{
			int index2 = respond.PopInt();
			Identifier.Type value = (Identifier.Type)respond.PopInt();
			dictionary.Add(index2, value);
		}
		// This integer comes after all the pairs in the packet, so it is read only once the loop
		// ends.
		int num = respond.PopInt();
		gameWnd.TheStartCardWnd.AddInfo(dictionary, num);
		if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
		{
			trainingManager.Play();
		}
		else
		{
			gameWnd.TheVersusWnd.Show();
		}
		// The sound type is 20006 plus the map type's integer value, e.g. map type 2 gives sound
		// type 20008.
		MonoSingleton<SoundManager>.Instance.Play((Sound.Type)(20006 + (int)mapManager.TheMapLoader.MapType), 0);
	}
}
