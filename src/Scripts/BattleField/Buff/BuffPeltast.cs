/*
 * Gives a unit a counter buff that reacts to each hit it takes with a skill effect, the skill
 * animation and a fire sound, then asks the base Buff's IsEndAttacked whether this hit ends it.
 * OnInit caches the unit's Ability and the scene EffectManager and starts collideType at
 * CanFireBack. Collide rewrites collideType on each hit that gets past its checks, so the value it
 * returns is also what the shared field holds afterwards.
 */
using UnityEngine;

//----------------------------------------
// ペルタスト
// 説明：
// 敵に攻撃した場合のみ、
// 敵は反撃する
// 
//----------------------------------------
public class BuffPeltast : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Ability ability = null;
    private EffectManager effectManager = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffPeltast() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Peltast;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        // Ability is needed later for the skill sound in Collide; if it is missing, OnInit stops
        // before collideType is set.
        ability = GetComponent<Ability>();
        if (ability == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            CLog.Instance.ErrorLog(2);
			return;
		}

        // 攻撃されたら相手に反撃する
        collideType = CollideType.CanFireBack;
	}

    //----------------------------------------
   	// 引数の設定
   	//----------------------------------------
   	protected override void SetArguments() {
   	}

    //----------------------------------------
    // バフ衝突
    //----------------------------------------
    public override CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind) {
        // If OnInit failed, one of these is null, and the hit then reports None with no effect,
        // animation or sound.
        if (effectManager == null || ability == null) {
            return CollideType.None;
        }

        effectManager.Create(Effect.Type.PeltastSkill, transform);

        // Looked up on every hit rather than cached. Without it, Collide returns NotFireBack
        // before IsEndAttacked runs, so the hit does not count toward ending the buff and
        // collideType is left as it was.
        AnimatorUnit animatorUnit1 = GetComponent<AnimatorUnit>();
        if (animatorUnit1 == null) {
            CLog.Instance.ErrorLog();
            return CollideType.NotFireBack;
        }

        animatorUnit1.SetAnimation(AnimatorUnit.Parameter.Skill);

        // SE
        SoundManager.Instance.Play(ability.GetSoundSkillFire());

        // While IsEndAttacked returns false the defender does not fire back; only the hit for
        // which it returns true yields CanFireBack and reaches ClearLive.
        if (IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) {
            collideType = CollideType.NotFireBack;
            return collideType;
        }

        collideType = CollideType.CanFireBack;

        // Runs after collideType is set to CanFireBack, so this final hit still reports a
        // counterattack.
        ClearLive();

        return collideType;
    }

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        return TextManager.Instance.GetValue(TextType.BuffPeltast_GetExplanation);
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
	}
}
