/*
 * Passes the range the opponent is currently viewing to the OpponentUnitRangeShower. Init looks
 * that shower up once and Do checks it before use. Do reads a range type and one value from the
 * message.
 */
using UnityEngine;

public class ReceiveActionTellUnitRange : ReceiveAction {
	private OpponentUnitRangeShower opponentUnitRangeShower;

	//-------------------------------------------------------------------------------------------------------

	public ReceiveActionTellUnitRange() { }

	//-------------------------------------------------------------------------------------------------------

	public override void Init()
	{
		this.opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
		if (this.opponentUnitRangeShower == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
	}

	//-------------------------------------------------------------------------------------------------------

	// 상대가 보고 있는 범위 : 종류(SendActionTellUnitRange.Type), 값(유닛 아이디 / 스킬 토글 / 맵 인덱스)
	public override void Do(SP2Packet respond)
	{
		if (this.opponentUnitRangeShower == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

		SendActionTellUnitRange.Type type = (SendActionTellUnitRange.Type)respond.PopInt();
		int value = respond.PopInt();

		// Only a SelectTile value is a map index, so only that value goes through MapIndexChanger.
		// Unit ids and skill toggles are passed on unchanged.
		if (type == SendActionTellUnitRange.Type.SelectTile)
		{
			value = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(value);
		}

		this.opponentUnitRangeShower.Do(type, value);
	}
}
