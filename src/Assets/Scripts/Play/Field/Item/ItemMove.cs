//***********************************************************
// ItemMove
// 스테이지가 놓는 이동력 아이템. 타일에 들어온 유닛이 먹으면 이동력 버프(BuffItemMove)를 얻는다.
//***********************************************************
public class ItemMove : Item
{
	private BuffManager buffManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemMove;
	}

	protected override void OnInit(int theOwnerId)
	{
		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (buffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	protected override bool OnAcquire()
	{
		// The acquire manager must still hold this tile, and its entry is taken out before the
		// buff is granted, so one entry yields one acquisition.
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }
		itemAcquireManager.Remove(identifier.MapIndex);

		if (buffManager == null || playLogger == null) { return false; }

		// Gives BuffItemMove to the receiving unit. The item then logs itself and calls ClearLive
		// before reporting success.
		buffManager.Add<BuffItemMove>(identifierReceiver, identifierReceiver.gameObject, true);
		playLogger.LogItem(identifier);

		ClearLive();

		return true;
	}
}
