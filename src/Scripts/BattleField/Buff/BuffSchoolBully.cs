/*
 * Raises a unit's current attack by the Ability's value 0 while the buff is active and keeps the
 * field label in step. OnInit caches the Ability, the game window found through TopWnd and
 * EffectManager. OnFire adds the bonus, refreshes the unit's label text and colour and shows a
 * floating "+" number, and Clear subtracts the bonus and refreshes the label again. The label
 * colour comes from comparing CurrentAttack with the base Attack.
 */
using UnityEngine;

//----------------------------------------
// 逆上カラス
// 説明：
// 攻撃した場合、攻撃力が増加する
// 
//----------------------------------------
public class BuffSchoolBully : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Ability         ability = null;

    private GameWnd         gameWnd = null;
    private EffectManager 	effectManager = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffSchoolBully() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.SchoolBully;
	}

	//----------------------------------------
	// 初期化
	//----------------------------------------
	protected override void OnInit() {
        ability = GetComponent<Ability>();
        if (ability == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // The as-cast yields null if the child is not a GameWnd, which the check below catches.
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) {
            CLog.Instance.ErrorLog(3);
			return;
		}

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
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
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        if (ability == null) {
            CLog.Instance.ErrorLog();
			return string.Empty;
		}

        // The bonus shown comes from the Ability's value 0, the same one OnFire and Clear apply.
        return string.Format(TextManager.Instance.GetValue(TextType.BuffSchoolBully_GetExplanation), ability.GetValue(0));
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        if (effectManager == null || ability == null) {
            CLog.Instance.ErrorLog();
			return;
		}

        effectManager.Create(Effect.Type.AttackUp, transform);

        // Example: Attack 3, CurrentAttack 3 and a bonus of 2 give CurrentAttack 5, so the label
        // turns green; Clear later brings it back to 3 and white.
        ability.CurrentAttack += ability.GetValue(0);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        // Exactly one of the three branches matches: white at base attack, green above it, red
        // below it.
        if (ability.CurrentAttack == ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
        else
        if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        }
        else
        if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }

        // "+"文字を表示する
        gameWnd.TheAttackJudgementWnd.CreateLabel(
            AttackJudgementWnd.Label.LabelAttack,
            transform.position,
            ability.GetValue(0),
            "@+");

        // Synchronises after both the stat and the label have changed.
        SendSyncUnit();
    }

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // Once the object is inactive in the hierarchy, nothing is subtracted and the label is
        // left alone.
        if (gameObject.activeInHierarchy == false) {
            return;
        }

        // Both are needed: Ability for the stat and gameWnd for the label.
        if (ability == null || gameWnd == null) {
            CLog.Instance.ErrorLog();
			return;
		}

        // Subtracts the Ability's value 0 as read now, the same source OnFire added from.
        ability.CurrentAttack -= ability.GetValue(0);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack == ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
        else
        if (ability.CurrentAttack > ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        }
        else
        if (ability.CurrentAttack < ability.Attack) {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }

        SendSyncUnit();
	}
}
