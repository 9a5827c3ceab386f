/*
 * Spell aimer whose target-free cast is allowed only while an enemy unit on the field, other than
 * a leader, can be attacked as a target according to the BuffManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AimerMagicBomber : AimerMagic {
    private UnitManager unitManager = null;       // 스크립트 참조
    private BuffManager buffManager = null;       // 스크립트 참조
    /// <summary>
    /// Both managers are resolved before base.OnInit. If either is missing, the method returns
    /// early and the base conduct and range manager are never set up.
    /// </summary>
    protected override void OnInit() {
        unitManager = MonoSingleton<UtilManager>.Instance
			.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        } // 널 체크
        buffManager = MonoSingleton<UtilManager>.Instance
			.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        } // 널 체크
        base.OnInit();
    }
	/// <summary>
	/// Scans every registered identifier and returns true at the first unit that is on the field,
	/// on another team, not a leader and attackable. Otherwise it returns false, including when a
	/// reference is missing.
	/// </summary>
	protected override bool CheckNoneSelect() {
        if (unitManager == null || buffManager == null || identifier == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        } // 널 체크
		Dictionary<int, Identifier>.Enumerator it = unitManager.Id.GetIdentifiers();
        while (it.MoveNext()) {
            Identifier targetIdentifier = it.Current.Value;
            if (targetIdentifier == null) {
                continue;
            } // 널 체크
            if (targetIdentifier.TheState != Identifier.State.Field) {
                continue;
            } // 필드가 아닌 경우
			if (targetIdentifier.TheTeam == identifier.TheTeam) {
				continue;
			} // 적이 아닌 경우
			if (targetIdentifier.IsLeader()) {
				continue;
			} // 지도자인 경우
			if (buffManager.IsCanAttacked(targetIdentifier.Id, SelectType.Target) == false) {
				continue;
			} // 공격이 불가능한 경우
			return true;
		}
		return false;
    }
}
