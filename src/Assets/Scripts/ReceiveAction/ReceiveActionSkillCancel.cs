/*
 * Cancels a unit's skill when the server says so. After a success code it reads a unit id, finds
 * that unit and calls OnActionCancel on its Skill component; error code 1 is only logged.
 */
using UnityEngine;

public class ReceiveActionSkillCancel : ReceiveAction
{
	public enum SubType
	{
		Succeed = 0,
		Error = 1
	}

	private UnitManager unitManager;

	public override void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
		}
	}

	public override void Do(SP2Packet respond)
	{
		int num = respond.PopInt();
		if (num == 1)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		// The unit id follows the code only on success and is looked up by id, not by map index.
		int index = respond.PopInt();
		Identifier identifier = unitManager.Id.Find(index);
		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		Skill component = identifier.GetComponent<Skill>();
		if (component == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
		}
		else
		{
			component.OnActionCancel();
		}
	}
}
