/*
 * Keeps a sealing skill going on this unit and ends it when the unit moves, holds an IceQueen buff
 * or leaves the field. OnInit records the unit's Identifier, EffectManager, BuffManager and
 * starting position; OnFire shows two effects; OnUpdate checks the end conditions on each update.
 * Clear ends the linked buff set through TheBuff and switches off both effects. The unit cannot
 * move while this buff is active.
 */
using UnityEngine;

//----------------------------------------
// シーラーの伝導
// 説明：
// ずっと使用していたシーラーのスキル
// 
//----------------------------------------
public class BuffSealerConductor : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Buff                buff = null;
    private Identifier          identifier = null;
    private Effect              effectConnect = null;
    private Effect              effectWand = null;

    private EffectManager       effectManager = null;
    private BuffManager         buffManager = null;

    /// <summary>
    /// Position at OnInit, which IsMove compares against.
    /// </summary>
    private Vector3             position = Vector3.zero;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
    public Buff TheBuff {
        // A write-only link to another buff; Clear calls ClearLive on it so both end together.
        set { buff = value; }
    }

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffSealerConductor() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.SealerConductor;
        identifierType = Identifier.Type.Sealer;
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

        buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) {
            CLog.Instance.ErrorLog(3);
			return;
		}

        position = transform.position;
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
        return TextManager.Instance.GetValue(TextType.BuffSealerConductor_GetExplanation);
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
		effectConnect = effectManager.Create(Effect.Type.SealerSkill02, transform);
		if (effectConnect == null) {
			CLog.Instance.ErrorLog(1);
			return;
		}

		effectWand = effectManager.Create(Effect.Type.SealerSkill03, transform);
		if (effectWand == null) {
			CLog.Instance.ErrorLog(2);
			return;
		}
	}

    //----------------------------------------
    // アクション再開時
    //----------------------------------------
    protected override void OnActionTurn() {
        // The skill is cancelled here only once live has reached 0.
        if (live != 0) {
            return;
        }

        SkillCancel();
    }

    //----------------------------------------
    // 更新
    //----------------------------------------
    protected override void OnUpdate() {
        // 移動したか？
        if (IsMove() == true) {
            // Moving ends both this buff and the skill.
            ClearLive();

            SkillCancel();
            return;
        }

        // スキルを使われたか？
        if (buffManager.IsHaveType(identifier, Buff.Type.IceQueen)) {
            // Holding an IceQueen buff ends this buff and cancels the skill.
            ClearLive();

            SkillCancel();
            return;
        }

        // Leaving the Field state ends the buff but does not call SkillCancel.
        if (identifier.TheState != Identifier.State.Field) {
            ClearLive();
            return;
        }
    }

    //----------------------------------------
    // 移動したか？
    //----------------------------------------
    private bool IsMove() {
        // Only x and z are compared, each against 0.7: a shift of 0.5 in x and 0.6 in z is not a
        // move, while 0.7 in either is. Height changes are ignored.
        if (Mathf.Abs(position.x - transform.position.x) >= 0.7f) {
            return true;
        }
        if (Mathf.Abs(position.z - transform.position.z) >= 0.7f) {
            return true;
        }
        return false;
    }

    //----------------------------------------
    // スキルのキャンセル
    //----------------------------------------
    private void SkillCancel() {
        // Fetched on demand; a missing Skill is logged and nothing is cancelled.
        Skill skill = GetComponent<Skill>();
        if (skill == null) {
            CLog.Instance.ErrorLog();
            return;
        }

        skill.OnActionCancel();
    }

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // The linked buff is ended first, then both effects, each only if it exists.
        if (buff != null) {
            buff.ClearLive();
        }

        if (effectConnect != null) {
			effectConnect.Alive = false;
		}

		if (effectWand != null) {
			effectWand.Alive = false;
		}
	}

    //----------------------------------------
    // 移動することができるか？
    //----------------------------------------
    public override bool IsCanMove() {
        // Returns false unconditionally, so the unit cannot move while this buff is active.
        return false;
    }
}
