/*
 * Shields a unit: it cannot be targeted, and any hit that still reaches it only plays an effect
 * and reports NotFireBack. Collide never calls IsEndAttacked or ClearLive, so hits alone do not
 * end this buff. OnFire shows the shield effect and Clear switches it off.
 */
using UnityEngine;

//----------------------------------------
// シールド
// 説明：
// ダメージを０にする
// 
//----------------------------------------
public class BuffShield : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
	// なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
	private Effect 			effect = null;
    private EffectManager 	effectManager = null;

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffShield() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Shield;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        // Assigns the inherited unitManager field from the scene.
        unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) {
            CLog.Instance.ErrorLog(2);
			return;
		}

        // 攻撃されても反撃しない
        collideType = CollideType.NotFireBack;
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
        // Without EffectManager the hit reports None.
        if (effectManager == null) {
            CLog.Instance.ErrorLog();
            return CollideType.None;
        }

        // Damage is not handled here; the hit only triggers an effect and returns the NotFireBack
        // set in OnInit.
        effectManager.Create(Effect.Type.PeltastSkill, transform);

        return collideType;
    }

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        return TextManager.Instance.GetValue(TextType.BuffShield_GetExplanation);
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
		// effectManager is used without a null check, so OnInit must have found it.
		effect = effectManager.Create(Effect.Type.Shield, transform);
        if (effect == null) {
            CLog.Instance.ErrorLog();
			return;
		}
	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // Only the shield effect is undone.
        if (effect != null) {
			effect.Alive = false;
		}
	}

    //----------------------------------------
    // 攻撃されることができるか？
    //----------------------------------------
    public override bool IsCanAttacked(SelectType selectType) {
        // Every selectType is refused.
        return false;
    }
}
