/*
 * Applies a server message about a jack-o'-lantern. Init caches the UnitManager once. Do reads the
 * message, finds the jack-o'-lantern unit by id and passes the target's account, id and type to
 * its SkillJackolantern component. Any failed lookup is logged and the message is dropped.
 */
using UnityEngine;

public class ReceiveActionJackolantern : ReceiveAction {
	private UnitManager unitManager;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionJackolantern() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 잭오랜턴 : 잭오랜턴 아이디, 대상 계정, 대상 아이디, 대상 종류
	public override void Do(SP2Packet respond)
	{
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		// All four fields are read before any lookup, in the order jack-o'-lantern id, account,
		// target id, target type, so this order must match the sender's.
		int jackolanternId = respond.PopInt();
		int account = respond.PopInt();
		int id = respond.PopInt();
		Identifier.Type type = (Identifier.Type)respond.PopInt();

		Identifier jackolantern = this.unitManager.Id.Find(jackolanternId);
		if (jackolantern == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		SkillJackolantern skill = jackolantern.GetComponent<SkillJackolantern>();
		if (skill == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		skill.SetInfo(account, id, type);
	}
}
