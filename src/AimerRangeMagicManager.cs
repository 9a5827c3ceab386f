/*
 * Specializes the range manager for a magic aimer by registering only the magic range and the
 * magic explosion range. Activation lights both tile mark sets and then places skill indicators.
 * Indicator candidates come from the ability's magic coordinates, offset from a fixed map index. A
 * candidate is kept only when the magic range marks its tile and at least one explosion tile
 * around it is marked and not skipped. The base Init must have run, since it calls this AddRanges
 * and sets mapManager, ability and gameWnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class AimerRangeMagicManager : AimerRangeManager {
	private const int MagicIndicateMapIndex = 21;

	protected override void AddRanges( Aimer aimer ) {
		// 범위를 추가한다.
		ranges.Clear();
		// GetComponent yields null when the component is absent; the base Init then drops such
		// entries, which is why Active checks each key before use.
		ranges.Add(Identifier.Type.MarkMagic, aimer.GetComponent<RangeMagic>());
		ranges.Add(Identifier.Type.MarkMagicExplosion, aimer.GetComponent<RangeMagicExplosion>());
	}
	public override bool Active() {
		if(mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}
		
		// 완료 되어 있지 못한 타일 마크를 끈다.
		mapManager.TheMapMarker.InactiveAllMarks();

		// 마법 타일 마크를 활성화한다.
		if(!ranges.ContainsKey( Identifier.Type.MarkMagic )) return false;
		// A missing range makes Active return false before any indicator is placed, and the magic
		// range is lit before the explosion range.
		ranges[Identifier.Type.MarkMagic].Active();
		// 마법 폭발 타일 마크를 활성화한다.
		if(!ranges.ContainsKey( Identifier.Type.MarkMagicExplosion )) return false;
		ranges[Identifier.Type.MarkMagicExplosion].Active();

		ActiveMagicIndicator();
		return true;
	}
	
	// 마법 타일 인디케이터를 활성화한다.
	private void ActiveMagicIndicator() {
		if(gameWnd == null) return;
		
		// If an indicator is already showing, this call only clears the indicators and shows none.
		if(gameWnd.TheSelectedIndicatorWnd.IsActiveIndicate() ) {
			gameWnd.TheSelectedIndicatorWnd.InActiveSkillIndicators();
			return;
		}
		
		IList<Coordinate> magicCoordinates = ability.GetMagicCoordinates();
		if(magicCoordinates == null) return;
		Coordinate coordinate = new Coordinate();
		// The offsets are applied to the constant MagicIndicateMapIndex, not to the unit's own map
		// index as in the base class.
		coordinate.SetCoordinate( MagicIndicateMapIndex );
		foreach(Coordinate mapCoordinate in magicCoordinates) {
			// Offsets that fall outside the map are skipped before PlusMapIndex is called, so only
			// in-map indices reach the range checks.
			if( MapManager.IsOutMap(mapCoordinate.PlusX(coordinate.X), mapCoordinate.PlusY(coordinate.Y)) ) continue;
			int mapIndex = mapCoordinate.PlusMapIndex(coordinate);
			// Direct indexing relies on Active having already confirmed the MarkMagic key before
			// calling this method.
			if(!ranges[Identifier.Type.MarkMagic].IsActiveMark( mapIndex )) continue;
			if(!IsInRangeExplosion(mapIndex)) continue;
			
			gameWnd.TheSelectedIndicatorWnd.ActiveSkillIndicator( mapIndex );
		}
	}
	
	// 폭발 범위 안에 있는지 체크한다.
	private bool IsInRangeExplosion( int mapIndex ) {
		// Mirrors the base class check, but uses the magic explosion coordinates and range; a null
		// list or no qualifying tile gives false.
		IList<Coordinate> magicCoordinates = ability.GetMagicExplosionCoordinates();
		if(magicCoordinates == null) return false;
		Coordinate coordinate = new Coordinate();
		coordinate.SetCoordinate( mapIndex );
		foreach(Coordinate mapCoordinate in magicCoordinates) {
			if( MapManager.IsOutMap(mapCoordinate.PlusX(coordinate.X), mapCoordinate.PlusY(coordinate.Y)) ) continue;
			int mapIndexExplosion = mapCoordinate.PlusMapIndex(coordinate);
			// IsSkip receives both the candidate centre and the explosion tile, so skipping can
			// depend on their pairing.
			if(ranges[Identifier.Type.MarkMagicExplosion].IsSkip(mapIndex, mapIndexExplosion)) continue;
			if(!ranges[Identifier.Type.MarkMagicExplosion].IsActiveMark( mapIndexExplosion )) continue;
			
			return true;
		}
		return false;
	}
}
