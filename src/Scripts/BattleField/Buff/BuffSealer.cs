/*
 * Seals a unit: while the buff lasts it cannot be targeted and does not fire back, and a skill
 * effect is shown on it. OnInit finds EffectManager and sets collideType to NotFireBack, OnFire
 * creates the effect, and Clear switches it off.
 */
using UnityEngine;

//----------------------------------------
// シーラー
// 説明：
// 動けないし、攻撃することもできない
// 攻撃されても反撃できない
// 
//----------------------------------------
public class BuffSealer : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Effect          effect = null;
    /// <summary>
    /// Found in OnInit; OnFire uses it without a null check, so OnInit must run first.
    /// </summary>
    private EffectManager   effectManager = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffSealer() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Sealer;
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

        // 攻撃されても反撃できない
        collideType = CollideType.NotFireBack;
	}

    //----------------------------------------
   	// 引数の設定
   	//----------------------------------------
   	protected override void SetArguments() {
   	}

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        // No format arguments are passed, so the template is used as is, apart from doubled
        // braces.
        return string.Format(TextManager.Instance.GetValue(TextType.BuffSealer_GetExplanation));
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        // エフェクト
		effect = effectManager.Create(Effect.Type.SealerSkill01, transform);
		// If creation fails the buff still runs without a visual, and Clear then has nothing to
		// switch off.
		if (effect == null) {
			CLog.Instance.ErrorLog();
			return;
		}
	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        if (effect != null) {
			effect.Alive = false;
		}
	}

    //----------------------------------------
    // 攻撃されることができるか？
    //----------------------------------------
    public override bool IsCanAttacked(SelectType selectType) {
        // Returns false for every selectType.
        return false;
    }
}
