/*
 * Makes a unit strike back when hit by a normal attack. Collide lets the base Buff's IsEndAttacked
 * decide whether the hit counts, filters to weapon kinds Normal01 through Normal10, checks that
 * the attacker's Ability reports attack coordinates, and then fires one immediate Normal01 shot
 * from this unit at the attacker through WeaponManager. Collide returns the inherited collideType
 * unchanged on every path except a missing EffectManager. OnFire shows a persistent effect that
 * Clear switches off.
 */
using UnityEngine;

//----------------------------------------
// お返し
// 説明：
// このキャラクターがダメージを受けた時、
// 攻撃したキャラクターにダメージを与える。
// 
//----------------------------------------
public class BuffRepay : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
	// なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Identifier      identifier = null;
	private Effect 			effect = null;

    private EffectManager   effectManager = null;
    private WeaponManager   weaponManager = null;
    private PlayLogger 		playLogger = null;

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
    public BuffRepay() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Repay;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            CLog.Instance.ErrorLog(2);
			return;
		}

        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) {
            CLog.Instance.ErrorLog(3);
			return;
		}

        playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) {
            CLog.Instance.ErrorLog(4);
			return;
		}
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
        if (effectManager == null) {
            CLog.Instance.ErrorLog();
            return CollideType.None;
        }

        // When IsEndAttacked returns false, no retaliation happens for this hit.
        if (IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) {
            return collideType;
        }

        // Compares enum values, so it relies on the normal kinds being declared one after another
        // from Normal01 to Normal10; any other kind skips retaliation.
        if (kind < Weapon.Kind.Normal01 || kind > Weapon.Kind.Normal10) {
            return collideType;
        }

        // The attacker's range check runs only after the kind filter has passed.
        if (IsCanAttackRange(idAttacker) == false) {
            return collideType;
        }

        WeaponFire(idAttacker);

        // The damage effect plays only when the retaliation path was taken.
        effectManager.Create(Effect.Type.RepayDamaged, transform);

        return collideType;
    }

    //----------------------------------------
   	// 射程範囲内にいるか？
   	//----------------------------------------
   	private bool IsCanAttackRange(int idAttacker) {
        // unitManager is an inherited field; this class never assigns it.
        if (unitManager == null) {
            CLog.Instance.ErrorLog(1);
			return false;
        }
        
        Ability ability = unitManager.FindAbility(idAttacker);
		if (ability == null) {
			CLog.Instance.ErrorLog(2);
			return false;
		}

		// A null coordinate set from the attacker's Ability is treated as out of range, so no shot
		// is fired back.
		if (ability.GetAttackCoordinates() == null) {
			return false;
		}

		return true;
	}

    //----------------------------------------
   	// 発射
   	//----------------------------------------
   	private void WeaponFire(int idAttacker) {
        if (unitManager == null || weaponManager == null || identifier == null || playLogger == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        // Resolves the attacker id to its Identifier so the shot has a target.
        Identifier idFrom = unitManager.Id.Find(idAttacker);
		if (idFrom == null) {
			CLog.Instance.ErrorLog(2);
			return;
		}

        // One Normal01 shot, with 1 as its fourth argument, fired immediately from this unit at
        // the attacker.
        WeaponManager.ReturnValue retVal = weaponManager.Fire(
        	identifier,
            idFrom,
            Weapon.Kind.Normal01,
            1,
            null,
            WeaponManager.FireState.Immediate);
        // Logs the returned damage under this unit as the attacker.
        playLogger.LogAttack(identifier, retVal.damage);
    }

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        // string.Format with no arguments still parses the template, so literal braces in the text
        // must be written doubled.
        return string.Format(TextManager.Instance.GetValue(TextType.BuffRepay_GetExplanation));
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        if (effectManager == null) {
			return;
		}

		effect = effectManager.Create(Effect.Type.Repay, transform);
		if (effect == null) {
			CLog.Instance.ErrorLog();
			return;
		}
	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // Only the effect from OnFire is undone; nothing on the attacker is touched.
        if (effect != null) {
			effect.Alive = false;
		}
	}
}
