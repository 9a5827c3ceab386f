/*
 * Drives the tile range marks for a selected unit. Init gathers components and scene windows, keys
 * the unit's Range components by mark type, drops absent ones, and pairs each position mark with
 * its explosion mark. Active clears the map marks, lights the ranges listed as high priority by
 * the ability's current acting, then their paired explosion ranges, and then shows skill
 * indicators for the own team. Click forwards a tapped tile to every range and reports the
 * resulting conduct, and Inactive clears selection, marks and indicators. Each method guards
 * against the null fields an early Init return leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class AimerRangeManager {
	protected Identifier identifier;
	protected Ability ability;
	protected MapManager mapManager;
	protected GameWnd gameWnd;
	/// <summary>
	/// After Init, this holds only components the unit has, with no null values, so loops call
	/// kv.Value without checks.
	/// </summary>
	protected Dictionary<Identifier.Type, Range> ranges = new Dictionary<Identifier.Type, Range>();
	/// <summary>
	/// Shared buffer refilled through ref by GetHighPriorityMarks in Active, ResetRangeExplosion
	/// and ActiveSkillIndicator.
	/// </summary>
	protected List<Identifier.Type> highPriorityMarks = new List<Identifier.Type>();
	/// <summary>
	/// A position mark not listed here never has an explosion range activated or reset.
	/// </summary>
	protected Dictionary<Identifier.Type, Identifier.Type> explosionMarks = new Dictionary<Identifier.Type, Identifier.Type>();
	protected RangeNotice rangeNotice = new RangeNotice();
	
	/// <summary>
	/// Each missing dependency logs its own code, from 1 to 6, and returns, which leaves later
	/// fields null and ranges empty.
	/// </summary>
	public void Init( Aimer aimer ) {
		if(aimer == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		identifier = aimer.GetComponent<Identifier>();
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		ability = aimer.GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		// The as cast turns a child of another type into null, which takes the error path.
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}

		// 범위를 추가한다.
		AddRanges(aimer);
		// Must follow AddRanges; Click and Inactive iterate ranges and call each value with no
		// null check.
		RemoveNullRanges();

		// 폭발 범위 타일을 추가한다.
		AddExplosionMarks();
		
		// The notice receives the same dictionary after null entries are removed.
		rangeNotice.Init(identifier.TheTeam, ranges);
	}
	
	protected virtual void AddRanges( Aimer aimer ) {
		ranges.Clear();
		
		ranges.Add(Identifier.Type.MarkEntrance, aimer.GetComponent<RangeSummon>());
		ranges.Add(Identifier.Type.MarkMove, aimer.GetComponent<RangeMove>());
		ranges.Add(Identifier.Type.MarkAttack, aimer.GetComponent<RangeAttack>());
		ranges.Add(Identifier.Type.MarkSkill, aimer.GetComponent<RangeSkill>());
		ranges.Add(Identifier.Type.MarkAttackExplosion, aimer.GetComponent<RangeAttackExplosion>());
		ranges.Add(Identifier.Type.MarkSkillExplosion, aimer.GetComponent<RangeSkillExplosion>());
		ranges.Add(Identifier.Type.MarkEntranceExplosion, aimer.GetComponent<RangeSummonExplosion>());
	}
	
	// null이 된 range를 삭제한다.
	protected List<Identifier.Type> removeTypes = new List<Identifier.Type>();
	/// <summary>
	/// Keys are collected first because removing from a Dictionary while enumerating it throws
	/// InvalidOperationException.
	/// </summary>
	private void RemoveNullRanges() {				
		removeTypes.Clear();
		foreach(KeyValuePair<Identifier.Type, Range> kv in ranges) {
			if(kv.Value == null) {
				removeTypes.Add(kv.Key);
			}
		}
		
		foreach(Identifier.Type type in removeTypes) {
			ranges.Remove(type);
		}
	}

	// 타일과 폭발 타일의 연계 관계를 만든다.
	private void AddExplosionMarks() {
		explosionMarks.Clear();
		explosionMarks.Add(Identifier.Type.MarkAttack, Identifier.Type.MarkAttackExplosion);
		explosionMarks.Add(Identifier.Type.MarkSkill, Identifier.Type.MarkSkillExplosion);
		explosionMarks.Add(Identifier.Type.MarkEntrance, Identifier.Type.MarkEntranceExplosion);
	}
	
	public virtual bool Active() {
		if( mapManager == null || ability == null ) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		// With nothing acting, it returns false before clearing, so existing marks stay as they
		// were.
		if(ability.Acting.IsEmpty()) return false;
		
		// 완료 되어 있지 못한 타일 마크를 끈다.
		mapManager.TheMapMarker.InactiveAllMarks();

		ability.Acting.GetHighPriorityMarks(ref highPriorityMarks);
		// 일단 위치에 관한 타일 마크를 활성화한다.
		foreach(Identifier.Type markType in highPriorityMarks) {
			if(!ranges.ContainsKey( markType )) continue;
			
			ranges[markType].Active();
		}

		// 폭발 범위 타일 마크를 활성화한다.
		foreach(Identifier.Type markType in highPriorityMarks) {
			if(!explosionMarks.ContainsKey( markType )) continue;

			Identifier.Type explosionMarkType = explosionMarks[markType];
			if(!ranges.ContainsKey( explosionMarkType )) continue;
			ranges[explosionMarkType].Active();
		}

		ActiveSkillIndicator();
		return true;
	}
	
	/// <summary>
	/// Type.None, a tile with no mark, lowers skill priority and reopens the skill UI. Every range
	/// receives the click, and the last non-None result in enumeration order is returned.
	/// </summary>
	public Conduct.Type Click(Identifier.Type type, int mapIndex) {
		if(ability == null || gameWnd == null || identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return Conduct.Type.None;
		}
		
		rangeNotice.Do(type, mapIndex);
		if(type == Identifier.Type.None) {
			ability.Acting.ToggleSkillAndAttackPriority(false);
			gameWnd.TheSkillWnd.ShowUI(identifier);
		}
		
		// Indicators are cleared on every click, whatever the result.
		gameWnd.TheSelectedIndicatorWnd.InActiveSkillIndicators();

		Conduct.Type conductType = Conduct.Type.None;
		foreach(KeyValuePair<Identifier.Type, Range> kv in ranges) {
			Conduct.Type result = kv.Value.Click(type, mapIndex);
			if(result != Conduct.Type.None) conductType = result;
		}
		return conductType;
	}
	
	public void Inactive() {
		if( mapManager == null || gameWnd == null ) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		// 셀렉 모드를 끈다.
		foreach(KeyValuePair<Identifier.Type, Range> kv in ranges) {
			// Passing None with index -1 is how each range is told to leave select mode.
			kv.Value.Click( Identifier.Type.None, -1 );
		}
		// 마크를 끈다.
		mapManager.TheMapMarker.InactiveAllMarks();
		
		// 선택 마크를 끈다.
		gameWnd.TheSelectedIndicatorWnd.InActiveSkillIndicators();
	}
	
	public bool IsHave(Identifier.Type type) {
		return ranges.ContainsKey(type);
	}

	// 폭발 범위의 타겟 위치를 리셋한다.
	public void ResetRangeExplosion() {
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	
		ability.Acting.GetHighPriorityMarks(ref highPriorityMarks);
		// 폭발 범위 타일의 타겟 위치를 리셋한다.
		foreach(Identifier.Type markType in highPriorityMarks) {
			if(!explosionMarks.ContainsKey( markType )) continue;

			Identifier.Type explosionMarkType = explosionMarks[markType];
			if(!ranges.ContainsKey( explosionMarkType )) continue;
			ranges[explosionMarkType].ResetTargetMapIndex();
		}
	}

	// 스킬 타일 인디케이터를 활성화한다.
	private void ActiveSkillIndicator() {
		if(ability == null || gameWnd == null || identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// Indicators are shown only for the own team's units.
		if(identifier.TheTeam != Identifier.Team.My) return;
		
		// A call made while indicators are showing just clears them.
		if(gameWnd.TheSelectedIndicatorWnd.IsActiveIndicate() ) {
			gameWnd.TheSelectedIndicatorWnd.InActiveSkillIndicators();
			return;
		}
		
		// 우선 순위가 스킬이 아닐 경우 인디케이터를 켜지 않는다.
		ability.Acting.GetHighPriorityMarks(ref highPriorityMarks);
		// If skill is not among the high-priority marks, indicators are cleared and none are
		// shown.
		if(!highPriorityMarks.Exists(x => x == Identifier.Type.MarkSkill)) {
			gameWnd.TheSelectedIndicatorWnd.InActiveSkillIndicators();
			return;
		}
		
		IList<Coordinate> skillCoordinates = ability.GetSkillCoordinates();
		if(skillCoordinates == null) return;
		Coordinate coordinate = new Coordinate();
		// Skill offsets are added to the unit's own map index; offsets landing outside the map are
		// skipped.
		coordinate.SetCoordinate( identifier.MapIndex );
		foreach(Coordinate mapCoordinate in skillCoordinates) {
			if( MapManager.IsOutMap(mapCoordinate.PlusX(coordinate.X), mapCoordinate.PlusY(coordinate.Y)) ) continue;
			int mapIndex = mapCoordinate.PlusMapIndex(coordinate);
			// The key check covers units without a RangeSkill component.
			if(!ranges.ContainsKey(Identifier.Type.MarkSkill) || !ranges[Identifier.Type.MarkSkill].IsActiveMark( mapIndex )) continue;
			if(!IsInRangeExplosion(mapIndex)) continue;
			
			gameWnd.TheSelectedIndicatorWnd.ActiveSkillIndicator( mapIndex );
		}
	}
	
	// 폭발 범위 안에 있는지 체크한다.
	private bool IsInRangeExplosion( int mapIndex ) {
		// Returns true at the first explosion offset around mapIndex that is in the map, not
		// skipped and marked; a missing MarkSkillExplosion range makes every tile continue, giving
		// false.
		IList<Coordinate> skillExplosionCoordinates = ability.GetSkillExplosionCoordinates();
		if(skillExplosionCoordinates == null) return false;
		Coordinate coordinate = new Coordinate();
		coordinate.SetCoordinate( mapIndex );
		foreach(Coordinate mapCoordinate in skillExplosionCoordinates) {
			if( MapManager.IsOutMap(mapCoordinate.PlusX(coordinate.X), mapCoordinate.PlusY(coordinate.Y)) ) continue;
			int mapIndexExplosion = mapCoordinate.PlusMapIndex(coordinate);
			if(!ranges.ContainsKey(Identifier.Type.MarkSkillExplosion) || ranges[Identifier.Type.MarkSkillExplosion].IsSkip(mapIndex, mapIndexExplosion)) continue;
			if(!ranges[Identifier.Type.MarkSkillExplosion].IsActiveMark( mapIndexExplosion )) continue;
			
			return true;
		}
		return false;
	}
}
