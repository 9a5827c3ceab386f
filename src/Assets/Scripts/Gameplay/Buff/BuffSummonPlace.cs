/*
 * Keeps a summon-place skill open while its unit stays in place. OnInit stores the unit's
 * identifier, ability and skill, the map, user, effect and buff managers, and the unit's starting
 * position. OnFire takes the skill's explosion offsets around the unit's map cell. Each cell that
 * is on the map and holds no unit is registered as an entrance for the unit's team and gets an
 * effect aimed at it. OnUpdate ends the buff and cancels the skill when the unit moves or has an
 * IceQueen buff, and ends it without cancelling when the unit leaves the field. Clear ends the
 * effects, sets the skill back to fire and recomputes entrances.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffSummonPlace : Buff
{
	private Identifier identifier;
	private Vector3 position = Vector3.zero;
	private Ability ability;
	private SkillSummonPlace skill;
	/// <summary>
	/// Map indexes that OnFire registered as entrances; Clear empties the list.
	/// </summary>
	private List<int> indexes = new List<int>();	
	private Effect effectSkillIdle;
	private List<Effect> effects = new List<Effect>();
	private EffectManager effectManager;
	private MapManager mapManager;
	private UserManager userManager;
	private BuffManager buffManager;

	public BuffSummonPlace()
	{
	}
	
	protected override void SetType()
	{
		type = Type.SummonPlace;
	}
	
	protected override void OnInit()
	{
		identifier = GetComponent<Identifier>();
		if(identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		ability = identifier.GetComponent<Ability>();
		if(ability == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if(effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}
		
		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if(buffManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
		
		skill = GetComponent<SkillSummonPlace>();
		if(skill == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(7);
			return;
		}
		
		// Starting point for IsMove: the unit counts as moved once it is 0.7 or more away from
		// this point on x or on z.
		position = transform.position;
	}
	
	protected override void SetArguments()
	{
	}
	
	public override string GetExplanation()
	{
		return MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffSummonPlace_GetExplanation);
	}
	
	protected override void OnFire()
	{
		if(ability == null || unitManager == null || mapManager == null || effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		IList<Coordinate> list = ability.GetSkillExplosionCoordinates();
		if(list == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		effectSkillIdle = effectManager.Create(Effect.Type.SummonPlaceSkillIdle, transform, null, true, true);
		if(effectSkillIdle == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		effects.Clear();

		Coordinate targetCenterCoordinate = new Coordinate();
		targetCenterCoordinate.SetCoordinate(identifier.MapIndex);
		foreach(Coordinate coordinate in list) {
			// Each offset is applied to the unit's own map cell, and cells outside the map are
			// skipped before an index is computed.
			if(MapManager.IsOutMap(coordinate.PlusX(targetCenterCoordinate.X), coordinate.PlusY(targetCenterCoordinate.Y)) == true) {
				continue;
			}
			
			int index = coordinate.PlusMapIndex(targetCenterCoordinate);
			// Cells that already hold a unit are not offered as entrances.
			Identifier identifierUnit = unitManager.MapIndex.Find(index);
			if(identifierUnit != null) {
				continue;
			}
			
			indexes.Add(index);
			mapManager.TheEnteranceComputer.AddEntranceIndex(identifier.TheTeam, index);
			AddEffects(index);
		}
	}
	
	private void AddEffects(int mapIndex)
	{
		if(mapManager == null || effectManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		Identifier identifierPlace = mapManager.FindIdentifier(mapIndex);
		if(identifierPlace == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		// The closest of the four anchor points, EffectSkill01 to EffectSkill04 under Object, to
		// the target cell is chosen. With distances 2.5, 1.2, 3.0 and 1.2, the second one is
		// picked, because an equal distance does not replace the current best.
		float minDistance = 100.0f;
		Transform effectPointTransform = null;
		
		for(int i = 1; i < 5; ++i) {
			string point = "Object/EffectSkill0" + i;
			Transform pointTransform = transform.Find(point);
			// If any anchor is missing, the whole search stops, and this cell gets no effect.
			if(pointTransform == null) {
				MonoSingleton<CLog>.Instance.ErrorLog(3);
				return;
			}
			
			float distance = Vector3.Distance(pointTransform.position, identifierPlace.transform.position);
			if(distance >= minDistance) {
				continue;
			}
			
			minDistance = distance;
			effectPointTransform = pointTransform;
		}

		Effect effect = effectManager.Create(Effect.Type.SummonPlaceSkill, effectPointTransform, identifierPlace.transform, true, true);
		if(effect == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		effects.Add(effect);
	}
	
	protected override void OnUpdate()
	{
		if(IsMove() == true) {
			ClearLive();
			SkillCancel();
			return;
		}
		
		// An IceQueen buff on the same unit ends this buff and cancels the skill, just as moving
		// does.
		if(buffManager.IsHaveType(identifier, Buff.Type.IceQueen) == true) {
			ClearLive();
			SkillCancel();
			return;
		}
		
		// Leaving the field ends the buff but does not cancel the skill.
		if(identifier.TheState != Identifier.State.Field) {
			ClearLive();
			return;
		}
	}
	
	private bool IsMove()
	{
		if(Mathf.Abs(position.x - transform.position.x) >= 0.7f) {
			return true;
		}
		if(Mathf.Abs(position.z - transform.position.z) >= 0.7f) {
			return true;
		}

		return false;
	}
	
	private void SkillCancel()
	{
		if(skill == null) {
			return;
		}
		
		skill.OnActionCancel();
	}
	
	protected override void OnActionTurn()
	{
		// The skill is cancelled only on the turn when live has reached zero; earlier turns leave
		// it running.
		if(live != 0) {
			return;
		}
		
		SkillCancel();
	}
	
	public override void Clear()
	{
		// On an inactive object all cleanup is skipped, so the effects and the entrance list stay
		// as they are.
		if(gameObject.activeInHierarchy == false) {
			return;
		}
		
		if(skill == null || mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		foreach(Effect effect in effects) {
			effect.Alive = false;
		}
		
		effects.Clear();
		
		if(effectSkillIdle != null) {
			effectSkillIdle.Alive = false;
		}
		
		// Entrances are recomputed through the map manager; the indexes added in OnFire are not
		// removed one at a time, only the local list is emptied.
		skill.SetStateFire();
		mapManager.TheEnteranceComputer.ComputeEntrances();
		
		indexes.Clear();
	}
	
	public override bool IsCanMove()
	{
		return false;
	}
}
