/*
 * Creates a token announced by the server. Do reads the creator's id and the token's account, id,
 * type, map index and last-token flag. It then finds the creator and passes the token details to
 * whichever creating component the creator has.
 */
using UnityEngine;

public class ReceiveActionToken : ReceiveAction {
	private UnitManager unitManager;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionToken() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 토큰 생성 : 만든 유닛 아이디, 토큰 계정, 토큰 아이디, 토큰 종류, 맵 인덱스, 마지막 토큰 여부
	public override void Do(SP2Packet respond)
	{
		if (this.unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		int ownerId = respond.PopInt();
		int account = respond.PopInt();
		int id = respond.PopInt();
		Identifier.Type type = (Identifier.Type)respond.PopInt();
		int mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
		// Every field is read before the owner lookup, so a failed lookup still consumes the whole
		// message.
		bool lastToken = respond.PopBool();

		Identifier owner = this.unitManager.Id.Find(ownerId);
		if (owner == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		// 유닛은 스킬이, 마법 카드는 마법이 토큰을 만든다.
		Skill skill = owner.GetComponent<Skill>();
		// Skill is checked before Magic, so an owner with both creates the token through its
		// Skill. An owner with neither is logged.
		if (skill != null)
		{
			skill.CreateToken(account, id, type, mapIndex, lastToken);
			return;
		}

		Magic magic = owner.GetComponent<Magic>();
		if (magic != null)
		{
			magic.CreateToken(account, id, type, mapIndex, lastToken);
			return;
		}

		MonoSingleton<CLog>.Instance.ErrorLog(3);
	}
}
