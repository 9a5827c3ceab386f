using UnityEngine;

//***********************************************************
// AIRangeShower
// AI 가 고른 행동을 상대 유닛 범위 표시 (OpponentUnitRangeShower) 로 보여 준다:
// 유닛 선택, 스킬/공격 전환, 타일 선택. 사람 상대가 ClientTellUnitRange 로 알려 주는 것과 같다.
//***********************************************************
public class AIRangeShower
{
	private UnitManager unitManager = null;
	private OpponentUnitRangeShower opponentUnitRangeShower = null;

	public AIRangeShower()
	{
	}

	public void Init()
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
		if (opponentUnitRangeShower == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
	}

	// 필드 유닛의 행동이면 그 유닛을 고른다.
	public void SelectUnit(AIConduct aiConduct)
	{
		if (IsFieldUnitConduct(aiConduct) == false) { return; }

		opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.SelectUnit, aiConduct.Id);
	}

	// 스킬이면 스킬 범위로, 아니면 공격 범위로 바꾼다.
	public void DoSkill(AIConduct aiConduct)
	{
		if (IsFieldUnitConduct(aiConduct) == false) { return; }

		int toggle = 0;
		if (aiConduct.PacketId == ClientPacketID.ClientSkill) { toggle = 1; }

		opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.Skill, toggle);
	}

	// 고른 타일을 누른다.
	public void DoTile(AIConduct aiConduct)
	{
		if (IsFieldUnitConduct(aiConduct) == false) { return; }

		int mapIndex = aiConduct.Value1;
		if (aiConduct.PacketId == ClientPacketID.ClientAttack)
		{
			Identifier target = unitManager.Id.Find(aiConduct.Value1);
			if (target == null) { return; }
			mapIndex = target.MapIndex;
		}

		opponentUnitRangeShower.Do(SendActionTellUnitRange.Type.SelectTile, mapIndex);
	}

	private bool IsFieldUnitConduct(AIConduct aiConduct)
	{
		if (aiConduct == null || unitManager == null || opponentUnitRangeShower == null) { return false; }

		if (aiConduct.PacketId != ClientPacketID.ClientMove &&
			aiConduct.PacketId != ClientPacketID.ClientAttack &&
			aiConduct.PacketId != ClientPacketID.ClientSkill)
		{
			return false;
		}

		Identifier identifier = unitManager.Id.Find(aiConduct.Id);
		if (identifier == null || identifier.TheState != Identifier.State.Field) { return false; }

		return true;
	}
}
