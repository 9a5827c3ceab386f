using UnityEngine;
using System.Collections.Generic;

// 이순신 : 배치.
public class SkillYiSunSin : Skill
{
    private Ability ability;            // 능력치.
    private UnitManager unitManager;    // 유닛매니져.
    private EffectManager effectManager;// 이펙트매니져.

    // 타입을 설정한다.
    protected override void SetType()
    {
        type = Type.YiSunSin;
    }

    // 초기화 한다.
    protected override void OnInit()
    {
        // 능력치.
        ability = identifier.GetComponent<Ability>();
        // Ability comes from the identifier's object. Without it the skill ends at once.
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            state = State.End;
            return;
        }

        // 유닛매니져를 얻는다.
        unitManager = UtilManager.Instance.FindComponent<UnitManager>(GameDefine.ObjectName.UnitManager);
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 이펙트 매니져를 얻는다.
        effectManager = UtilManager.Instance.FindComponent<EffectManager>(GameDefine.ObjectName.EffectManager);
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillYiSunSin_GetNameTexType;
    }

    // 인자들을 설정한다.
    protected override void SetArguments()
    {
    }

    // 발사한다.
    protected override void OnFire()
    {
        if (ability == null || identifier == null || effectManager == null || unitManager == null || buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 이펙트 생성.
        effectManager.Create(Effect.Type.YiSunSinSkill, transform, null, true, true);

        // 스킬 범위 좌표를 얻는다. 
        IList<Coordinate> coordinates = ability.GetSkillExplosionCoordinates();
        if (coordinates == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            // With no area the skill ends, although the effect has already played.
            state = State.End;
            return;
        }

        // 좌표 처리.
        Coordinate center = new Coordinate();
        // The area is centred on the caster's own cell.
        center.SetCoordinate(identifier.MapIndex);
        foreach (Coordinate element in coordinates)
        {
            // 맵크기 안에 있는지 확인.
            if (MapManager.IsOutMap(element.PlusX(center.X), element.PlusY(center.Y)) == true)
                continue;

            // 맵인덱스를 얻는다.
            int mapIndex = element.PlusMapIndex(center);

            // 인자(타겟)를 얻는다.
            Identifier argumentTarget = unitManager.MapIndex.Find(mapIndex);
            // Only allies are buffed, never the caster or the leader. A unit that already has the
            // IceQueen buff keeps that one instead.
            if (argumentTarget == null)
                continue;

            // 발동자와 타겟이 같은 유닛이면 실패.
            if (argumentTarget.Id == identifier.Id)
                continue;

            // 아군이 아니면 실패.
            if (argumentTarget.TheTeam != identifier.TheTeam)
                continue;

            // 아군 리더는 제외한다.
            if (argumentTarget.IsLeader())
                continue;

            // 빙궁의 여왕 버프 우선.
            if (buffManager.IsHaveType(argumentTarget, Buff.Type.IceQueen) == true)
                continue;

            // 이순신 구역 버프를 적용한다.
            buffManager.Add<BuffYiSunSin>(identifier, argumentTarget.gameObject, true);

            // 움직여있으면, 능력치 이동 정보 초기화.
            if (argumentTarget.Moved() == true)
            {
                // A moved ally loses its Move entry, so it no longer counts as having moved.
                Ability c = argumentTarget.GetComponent<Ability>();
                if (c != null)
                    c.Acting.Remove(AbilityActing.ActingType.Move);
            }
        }

        // 무기 없는 스킬은 종료 상태.
        state = State.End;
    }
}
