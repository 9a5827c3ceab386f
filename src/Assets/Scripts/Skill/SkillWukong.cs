using UnityEngine;
using System.Collections.Generic;

// 손오공 : 창병 2참 스킬.
public class SkillWukong : SkillSpearman
{
    // 타입을 설정한다.
    protected override void SetType()
    {
        type = Type.Wukong;
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillWukong_GetNameTexType;
    }

    // 발사한다.
    protected override void OnFire()
    {
        // null 체크.
        if (ability == null || unitManager == null || weaponManager == null || identifier == null || playLogger == null)
            return;

        // 스킬 범위 좌표를 얻는다. 
        IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 좌표 처리.
        Coordinate center = new Coordinate();
        // The area is centred on the chosen target cell, not on the caster.
        center.SetCoordinate(targetMapIndex);
        // Each enemy in range that passes CheckDirection is hit separately and logged with its own
        // damage. Off-map cells, empty cells and same-team units are skipped.
        foreach (Coordinate element in coordinates)
        {
            // 맵크기 안에 있는지 확인.
            if (MapManager.IsOutMap(element.PlusX(center.X), element.PlusY(center.Y)) == true)
                continue;

            // 맵인덱스를 얻는다.
            int mapIndex = element.PlusMapIndex(center);

            // 인자(타겟)을 얻는다.
            Identifier argumentTarget = unitManager.MapIndex.Find(mapIndex);
            if (argumentTarget == null)
                continue;

            // 팀이 같으면 실패한다.
            if (argumentTarget.TheTeam == identifier.TheTeam)
                continue;

            // 방향이 일치하는지 확인한다.
            if (CheckDirection(mapIndex) == false)
                continue;

            // 무기 가져다가 쏘기.
            WeaponManager.ReturnValue result = weaponManager.Fire(identifier, argumentTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

            // 재생 로그.
            playLogger.LogAttack(identifier, result.damage);
        }

        // 종료 상태.
        state = State.End;
    }
}
