/*
 * Raises a unit's move stat for as long as the buff lasts. OnFire adds the VehicleMove value
 * through Ability.AddMove and Clear subtracts the same value, each followed by SendSyncUnit. While
 * active, the unit can neither attack nor be targeted.
 */
using UnityEngine;

//----------------------------------------
// RC Car
// 説明：
// 移動が２向上する。
// 
//----------------------------------------
public class BuffRobotCar : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
	// 配列添え字
	private enum ValueIndex {
		/// <summary>
		/// Read by GetValue in both OnFire and Clear, so the amount removed matches the amount
		/// added, e.g. +2 on fire and -2 on clear.
		/// </summary>
		VehicleMove = 0,	// 増加する移動力
	}

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Ability ability = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffRobotCar() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.RobotCar;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        // Cached once; both OnFire and Clear return early if it is missing.
        ability = GetComponent<Ability>();
        if (ability == null) {
            CLog.Instance.ErrorLog();
			return;
		}
	}

    //----------------------------------------
   	// 引数の設定
   	//----------------------------------------
   	protected override void SetArguments() {
   	}

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        if (ability == null) {
            CLog.Instance.ErrorLog();
			return;
		}

        ability.AddMove(GetValue((int)ValueIndex.VehicleMove));

        // Sent after the change so the new move value is synchronised.
        SendSyncUnit();
    }

    //----------------------------------------
    // 攻撃できるか？
    //----------------------------------------
    public override bool IsCanAttack() {
        // Unconditional: attacking is refused for as long as the buff is active.
        return false;
    }
    
    //----------------------------------------
    // 攻撃されることができるか？
    //----------------------------------------
    public override bool IsCanAttacked(SelectType selectType) {
        // Ignores selectType and refuses every kind of targeting.
        return false;
    }

    //----------------------------------------
    // バフ終了
    //----------------------------------------
	public override void Clear() {
        // オブジェクトハンドルの無効化が行われているか？
        // かつ、オブジェクトハンドルにアクセスを行った場合のみ、
        // 運転手がギブアップした場合でも移動が増えた状態になるので
        // オブジェクトハンドルの無効の判定を行っている
        if (gameObject.activeInHierarchy == false) {
            return;
        }

        if (ability == null) {
            CLog.Instance.ErrorLog();
			return;
		}

        // The negated value reverses OnFire exactly, as long as GetValue returns the same number.
        ability.AddMove(-GetValue((int)ValueIndex.VehicleMove));

        SendSyncUnit();
	}
}
