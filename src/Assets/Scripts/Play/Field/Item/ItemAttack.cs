//***********************************************************
// ItemAttack
// 스테이지가 놓는 공격력 아이템. 타일에 들어온 유닛이 먹으면 공격력 버프(BuffItemAttack)를 얻는다.
//***********************************************************
public class ItemAttack : Item
{
	private BuffManager buffManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemAttack;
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
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		// Acquiring needs a server record for this tile; removing that record right away means one
		// record grants one pickup.
		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }
		itemAcquireManager.Remove(identifier.MapIndex);

		if (buffManager == null || playLogger == null) { return false; }

		// The receiver is passed as the buff's source as well as its target, unlike ItemEnt and
		// ItemHider, which pass the item.
		buffManager.Add<BuffItemAttack>(identifierReceiver, identifierReceiver.gameObject, true);
		playLogger.LogItem(identifier);

		// Zero live stops this item's updates, after which ItemManager removes it.
		ClearLive();

		return true;
	}
}
