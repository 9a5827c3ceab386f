/*
 * Applies a poison made of delayed hits from a caster to this unit. OnInit caches the unit's
 * Ability and Identifier plus the scene's effect, weapon and play-log managers, and SetArguments
 * reads the caster from argument 0. OnFire queues all the hits at once as suspended weapon fires
 * and keeps their ids in fireIds. OnActionTurn releases the oldest queued hit on turns where live
 * is a multiple of the TurnIndex value, and Clear ends the effect and each queued weapon it can
 * still find.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------
// 毒グモ
// 説明：
// １ターンの間、毎ターン敵にダメージを与える
// 
//----------------------------------------
public class BuffPoisoner : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
	// 配列添え字
	enum ValueIndex {
		/// <summary>
		/// Spacing of hits in turns; it divides live both to count hits in OnFire and to pick
		/// firing turns in OnActionTurn.
		/// </summary>
		TurnIndex = 0,	// 発動ターン
	}

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private Ability     ability = null;
    private Identifier  identifier = null;
    private Identifier  identifierCaster = null;
	private Effect 		effect = null;

    private EffectManager   effectManager = null;
    private WeaponManager   weaponManager = null;
    private PlayLogger	 	playLogger = null;

    /// <summary>
    /// Ids of suspended fires, oldest first; ReFire consumes them from the front.
    /// </summary>
    private List<int> fireIds = new List<int>();

	//----------------------------------------
	// プロパティ
	//----------------------------------------
	// なし

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
	public BuffPoisoner() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.Poisoner;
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

        identifier = GetComponent<Identifier>();
        if (identifier == null) {
            CLog.Instance.ErrorLog(2);
            return;
        }

        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) {
            CLog.Instance.ErrorLog(3);
			return;
		}

        weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
        if (weaponManager == null) {
            CLog.Instance.ErrorLog(4);
			return;
		}

        playLogger = UtilManager.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null) {
            CLog.Instance.ErrorLog(5);
			return;
		}
	}

    //----------------------------------------
   	// 引数の設定
   	//----------------------------------------
   	protected override void SetArguments() {
        // Argument 0 is cast directly to Identifier; a null value leaves identifierCaster null and
        // makes OnFire stop early.
        identifierCaster = (Identifier)GetArgument(0);
        if (identifierCaster == null) {
			CLog.Instance.ErrorLog();
			return;
		}
   	}

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        return string.Format(TextManager.Instance.GetValue(TextType.BuffPoisoner_GetExplanation), GetValue((int)ValueIndex.TurnIndex));
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
        if (effectManager == null || weaponManager == null || identifierCaster == null || identifier == null || playLogger == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

		effect = effectManager.Create(Effect.Type.PoisonerSkill02, transform);
		if (effect == null) {
			CLog.Instance.ErrorLog(2);
			return;
		}

		// Cleared so a repeated OnFire does not keep ids from an earlier queue.
		fireIds.Clear();
        // Integer division: with live 6 and TurnIndex 2 this queues 3 hits; with live 5 it queues
        // 2, dropping the remainder.
        int num = live / GetValue((int)ValueIndex.TurnIndex);   // 攻撃回数
		for (int i = 0; i < num; ++i) {
            // Each hit is fired from the caster at this unit in Suspend state, and the damage
            // returned is logged now, not when ReFire later releases it.
            WeaponManager.ReturnValue retVal = weaponManager.Fire(
                identifierCaster, identifier,
                Weapon.Kind.SkillExplosion01,
                int.MaxValue,
                null,
                WeaponManager.FireState.Suspend);

            playLogger.LogAttack(identifier, retVal.damage);

			fireIds.Add(retVal.fireId);
		}
	}

    //----------------------------------------
    // アクション再開
    //----------------------------------------
    protected override void OnActionTurn() {
        // Only turns where live is an exact multiple of TurnIndex release a hit: with TurnIndex 2,
        // live values 4 and 2 fire, while 3 and 1 do not.
        if (live % GetValue((int)ValueIndex.TurnIndex) != 0) {
            return;
        }

        ReFire();
    }

    //----------------------------------------
   	// 再発射
   	//----------------------------------------
   	private void ReFire() {
        if (weaponManager == null || identifier == null) {
            CLog.Instance.ErrorLog();
            return;
        }

        // Once every queued hit has been released, further firing turns do nothing.
        if (fireIds.Count == 0) {
            return;
		}

        weaponManager.ReFire(fireIds[0], identifier, identifier);

        // Removing the front id after refiring means each queued hit is released only once.
        fireIds.RemoveAt(0);
   	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        // Without weaponManager, Clear returns before even switching off the effect.
        if (weaponManager == null) {
			return;
		}

        if (effect != null) {
			effect.Alive = false;
		}

		// The loop below stops at the first id WeaponManager can no longer find, so weapons queued
		// after it are not cleared.
		if (fireIds.Count == 0) {
			return;
		}

		foreach(int fireId in fireIds) {
			Weapon weapon = weaponManager.Find(fireId);
			if (weapon == null) {
				CLog.Instance.ErrorLog();
				return;
			}

			weapon.ClearLive();
		}
	}
}
