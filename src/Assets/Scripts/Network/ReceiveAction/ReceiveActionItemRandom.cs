/*
 * Applies a buff to a unit when the server reports an item effect. Init caches the unit and buff
 * managers, and Do reads an account and an item type from the packet, looks up that account's unit
 * and adds the buff class that matches the type code.
 */
using UnityEngine;

public class ReceiveActionItemRandom : ReceiveAction
{
	private UnitManager unitManager;
	private BuffManager buffManager;

	public ReceiveActionItemRandom()
	{
	}

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>();
		if (buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (unitManager == null || buffManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		int account = respond.PopInt();
		int type = respond.PopInt();
		// A zero in either field stops the handler before any lookup, so nothing is applied.
		if (account == 0 || type == 0)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		var identifier = unitManager.Id.Find(account);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Only codes 10001, 10002 and 10005 add a buff (attack, health and move); any other
		// nonzero type is read and then ignored without a log entry.
		if (type == 10001)
		{
			buffManager.Add<BuffItemAttack>(identifier, identifier.gameObject, false);
		}
		else if (type == 10002)
		{
			buffManager.Add<BuffItemHealth>(identifier, identifier.gameObject, false);
		}
		else if (type == 10005)
		{
			buffManager.Add<BuffItemMove>(identifier, identifier.gameObject, false);
		}
	}
}
