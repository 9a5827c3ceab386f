/*
 * Applies the server's map type and card-type list for the coming game. Do sets the map loader's
 * type, passes each id to StageManager as a loading argument, and then starts the GameThird
 * loading step. This continues the staged loading that ReceiveActionJoin runs with GameFirst and
 * GameSecond.
 */
using UnityEngine;

public class ReceiveActionLoadCardTypes : ReceiveAction
{
	private enum SubType
	{
		Succeed,
		SucceedOthers,
		Error,
	}

	private StageManager stageManager;
	private MapManager mapManager;

	public ReceiveActionLoadCardTypes()
	{
	}

	public override void Init()
	{
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if (stageManager == null)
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
	}

	public override void Do(SP2Packet respond)
	{
		if (stageManager == null || mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		var subType = respond.PopInt();
		// Succeed and SucceedOthers are handled the same way; only Error (2) stops before the map
		// type is read.
		if (subType == (int)SubType.Error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		var mapType = respond.PopInt();
		mapManager.TheMapLoader.MapType = (MapLoader.Type)mapType;
		var count = respond.PopInt();
		for (int i = 0; i < count; ++i)
		{
			var value = respond.PopInt();
			stageManager.AddLoadingArgument(value);
		}
		stageManager.Loading(StageManager.LoadingState.GameThird);
	}
}
