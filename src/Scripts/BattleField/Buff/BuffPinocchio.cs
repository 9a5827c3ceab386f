/*
 * Makes a unit absorb hits while showing an aura. OnFire spawns two persistent skill effects,
 * Collide plays a hit effect and defers to the base Buff's IsEndAttacked, and Clear switches the
 * two effects off. collideType starts at CanFireBack in OnInit and is rewritten whenever Collide
 * gets past its EffectManager check: NotFireBack while the buff lasts, CanFireBack on the hit that
 * ends it.
 */
using UnityEngine;

//----------------------------------------
// ピノキオ
// 説明：
// 攻撃を無効化する
// 
//----------------------------------------
public class BuffPinocchio : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
	private Effect effectSkill01 = null;
	/// <summary>
	/// Both effects are created in OnFire and are switched off together in Clear.
	/// </summary>
	private Effect effectSkill02 = null;

    private EffectManager effectManager = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffPinocchio() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Pinocchio;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            CLog.Instance.ErrorLog();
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
        // If OnInit could not find EffectManager, every hit reports None and nothing else happens.
        if (effectManager == null) {
            CLog.Instance.ErrorLog();
            return CollideType.None;
        }

        effectManager.Create(Effect.Type.PeltastSkill, transform);

        // A false result keeps the buff running and blocks the counter for this hit.
        if (IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) {
            collideType = CollideType.NotFireBack;
            return collideType;
        }

        collideType = CollideType.CanFireBack;

        // Reached only on the ending hit, after collideType is already CanFireBack.
        ClearLive();

        return collideType;
    }

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        return TextManager.Instance.GetValue(TextType.BuffPinocchio_GetExplanation);
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        // Uses effectManager without a null check, so it relies on OnInit having found it. If the
        // first effect fails, the second is never created.
        effectSkill01 = effectManager.Create(Effect.Type.PinocchioSkill01, transform);
        if (effectSkill01 == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        effectSkill02 = effectManager.Create(Effect.Type.PinocchioSkill02, transform);
        if (effectSkill02 == null) {
            CLog.Instance.ErrorLog(2);
			return;
		}
	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // Both must exist for either to be turned off; when one is null, neither Alive flag is
        // touched.
        if (effectSkill01 == null || effectSkill02 == null) {
			return;
		}

		effectSkill01.Alive = false;
		effectSkill02.Alive = false;
	}
}
