using UnityEngine;

// 자토이치 : 궁수.
public class SkillZatoichi : SkillArcher
{
    // 타입을 설정한다.
    protected override void SetType()
    {
        // OnFire uses the target, weapon manager and logger from SkillArcher without checking them
        // for null.
        type = Type.Zatoichi;
    }

    // 이름 텍스트 타입을 얻는다.
    public override TextType GetNameTexType()
    {
        return TextType.SkillZatoichi_GetNameTexType;
    }

    // 발사한다.
    protected override void OnFire()
    {
        // 무기 가져다가 쏘기.
        WeaponManager.ReturnValue result = weaponManager.Fire(identifier, identifierTarget, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Immediate);

        // 재생 로그.
        playLogger.LogAttack(identifier, result.damage);

        // 종료 상태.
        state = State.End;
    }
}
