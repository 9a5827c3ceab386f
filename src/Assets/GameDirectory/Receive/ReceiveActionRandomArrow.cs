/*
 * Applies a random-arrow hit list sent by the server. Do pops the caster's unit id, a count and
 * that many damaged unit ids, then starts WeaponFire on the unit manager. WeaponFire waits for the
 * end of the frame, finds the caster, and gives the ids to its MagicRandomArrow component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReceiveActionRandomArrow : ReceiveAction
{
	private UnitManager unitManager;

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
			list.Add(respond.PopInt());
		}
		// The coroutine runs on unitManager, so it stops if that object is disabled or destroyed.
		unitManager.StartCoroutine(WeaponFire(list, item));
	}

	public IEnumerator WeaponFire(List<int> damagedIds, int id)
	{
		yield return new WaitForEndOfFrame();
		Identifier identifier = unitManager.Id.Find(id);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			yield break;
		}
		MagicRandomArrow component = identifier.GetComponent<MagicRandomArrow>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			yield break;
		}
		component.SetIds(damagedIds);
	}
}
