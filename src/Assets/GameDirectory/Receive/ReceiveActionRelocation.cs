/*
 * Applies a relocation result from the server. Do pops the caster's unit id, a count and that many
 * map indexes, and converts each index with MapIndexChanger.FakeMapIndex. It then passes the list
 * straight away, without waiting a frame, to the caster's MagicRelocation component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionRelocation : ReceiveAction
{
	protected UnitManager unitManager;

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	public override void Do(SP2Packet respond)
	{
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		List<int> list = new List<int>();
		int item = respond.PopInt();
		int num = respond.PopInt();
		for (int i = 0; i < num; i++)
		{
			// Example: a count of 3 pops three integers, and each is converted before it is added
			// to the list.
			list.Add(MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt()));
		}
		Identifier identifier = unitManager.Id.Find(item);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		MagicRelocation component = identifier.GetComponent<MagicRelocation>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
		}
		else
		{
			component.SetIdsAndMapIndexes(list);
		}
	}
}
