/*
 * Lets a unit swap places with its shadow when hit. OnInit caches the unit's Identifier, the game
 * window and several scene managers, SetArguments takes the requesting Identifier from argument 0,
 * and TargetMapIndex supplies the shadow's map index. On the hit that IsEndAttacked says ends the
 * buff, Collide stops any running move, swaps the unit with the target map index and moves its
 * transform and field label there. OnUpdate ends the buff as soon as BuffManager reports that the
 * unit can no longer be pushed, and Clear removes the item left at the target index.
 */
using UnityEngine;

//----------------------------------------
// 影分身
// 説明：
// 追加ターンを行っている間、攻撃前に入れ替え先の
// 影分身に変わる
// ユーザーにセットされる
//----------------------------------------
public class BuffShadowNinja : Buff
{
    //----------------------------------------
    // メンバ変数（仕様）
    //----------------------------------------
    // なし

    //----------------------------------------
    // メンバ変数
    //----------------------------------------
    private int							targetMapIndex;// 戦闘後に戻す先
    private Identifier                  identifier = null;
    private Identifier                  identifierCaster = null;
    private GameWnd                     gameWnd = null;
    private Effect                      effect = null;
    private EffectManager               effectManager = null;
    private MapManager                  mapManager = null;
    private ItemManager                 itemManager = null;
    private BuffManager                 buffManager = null;

	//----------------------------------------
	// プロパティ
	//----------------------------------------
    public int TargetMapIndex {
        // Must be set before Collide or Clear use it; it is the index used both for the swap and
        // for finding the shadow item.
        set { targetMapIndex = value; }
    }

	//----------------------------------------
	// メソッド（Unity独自）
	//----------------------------------------
    public BuffShadowNinja() {
    }

	//----------------------------------------
	// 種別の設定
	//----------------------------------------
	protected override void SetType() {
		type = Type.ShadowNinja;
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

        TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            CLog.Instance.ErrorLog(2);
            return;
        }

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

        mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null) {
            CLog.Instance.ErrorLog(5);
			return;
		}

        itemManager = UtilManager.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null) {
            CLog.Instance.ErrorLog(6);
			return;
		}

        buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) {
            CLog.Instance.ErrorLog(7);
			return;
		}

        // 攻撃されても反撃しない
        collideType = CollideType.NotFireBack;
	}

    //----------------------------------------
   	// 引数の設定
   	//----------------------------------------
   	protected override void SetArguments() {
        // Argument 0 is cast to Identifier; null is logged and left in place.
        identifierCaster = (Identifier)GetArgument(0);  // 分身バフを要求する奴
        if (identifierCaster == null) {
			CLog.Instance.ErrorLog();
			return;
		}
   	}

    //----------------------------------------
    // バフ衝突
    //----------------------------------------
    public override CollideType Collide(int idAttacker, int damage, int fireBackCount, Weapon.Kind kind) {
        // The hit effect is created on every hit, before it is decided whether the swap happens.
        CreateEffect();

        // 影分身の持続時間を減らす
        if (IsEndAttacked(idAttacker, damage, fireBackCount, kind) == false) {
            // Until IsEndAttacked returns true, the unit stays put and reports the NotFireBack set
            // in OnInit.
            return collideType;
        }

        // Ends any move in progress, and its move animation, before the swap.
        CheckMoveAction();

        // 移動する
        MoveToShadow();

        // The swap happens once; the buff then ends.
        ClearLive();

        return collideType;
    }

    //----------------------------------------
    // 説明を取得
    //----------------------------------------
    public override string GetExplanation() {
        return TextManager.Instance.GetValue(TextType.BuffShadowNinja_GetExplanation);
    }

	//----------------------------------------
	// バフ開始
	//----------------------------------------
	protected override void OnFire() {
	}

    //----------------------------------------
   	// 更新
   	//----------------------------------------
	protected override void OnUpdate() {
        if (buffManager == null || identifier == null) {
            CLog.Instance.ErrorLog();
            return;
        }

        // 押されるバフを所持しているか？
        if (buffManager.IsCanPush(identifier.Id) == true) {
            // While the unit can still be pushed the buff stays; otherwise it ends on this update.
            return;
        }

        ClearLive();
    }

    //----------------------------------------
   	// 移動の終了
   	//----------------------------------------
   	private void CheckMoveAction() {
        // Read from the identifier's GameObject; when no move is active nothing is stopped.
        MoveAction moveAction = identifier.GetComponent<MoveAction>();
        if (moveAction == null) {
            CLog.Instance.ErrorLog();
            return;
        }

        if (moveAction.IsAction() == false) {
            return;
        }

        moveAction.Finished();

        AnimatorUnit animatorUnit = identifier.GetComponent<AnimatorUnit>();
        if (animatorUnit == null) {
            CLog.Instance.ErrorLog();
            return;
        }

        // Turns the move animation flag off to match the finished action.
        animatorUnit.SetAnimation(AnimatorUnit.Parameter.Move, false);
   	}

    //----------------------------------------
    // エフェクトの作成
    //----------------------------------------
    private void CreateEffect() {
		// Each hit overwrites the previous effect reference, so earlier effects are not tracked.
		effect = effectManager.Create(Effect.Type.ShadowNinjaSkill02, transform);
		if (effect == null) {
			CLog.Instance.ErrorLog();
			return;
		}
    }

    //----------------------------------------
    // 影分身へ移動する
    //----------------------------------------
    private void MoveToShadow() {
        // All three are needed; unitManager is inherited and not assigned in this class.
        if (unitManager == null || identifier == null || mapManager == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        // 影分身と位置交換する
        if (unitManager.MapIndex.Change(identifier.MapIndex, targetMapIndex) == false) {
            // A failed swap stops here, before the transform or label move.
            CLog.Instance.ErrorLog(2);
			return;
        }

        // 影分身は死亡、または戦闘開始の影響で
        // 見つからない場合があるので処理を終了する
        Identifier target = mapManager.FindIdentifier(targetMapIndex);
        if (target == null) {
            // This runs after the index swap has already happened, so the map data has changed
            // even though the transform does not move.
            CLog.Instance.ErrorLog(3);
			return;
		}

        // 出発地点を更新する
        identifier.UpdateDepartureMapIndex();

        // 影分身と位置交換する
        // 影分身が死亡した場合、表示する位置は忍者の初期値となる
        identifier.gameObject.transform.position = target.gameObject.transform.position;
        // The field label follows the new transform position.
        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.gameObject.transform.position);
   	}

    //----------------------------------------
   	// バフ終了
   	//----------------------------------------
	public override void Clear() {
        if (itemManager == null) {
            CLog.Instance.ErrorLog(1);
			return;
		}

        // 影分身の後始末
        Identifier shadow = itemManager.FindIdentifier(targetMapIndex);
        if (shadow == null) {
            // Finding no shadow identifier at the index is not logged; Clear simply returns.
            return;
        }
        Item item = shadow.GetComponent<Item>();
        if (item == null) {
			CLog.Instance.ErrorLog(2);
			return;
		}

        // Ends the shadow item itself, not only this buff.
        item.ClearLive();
	}

    //----------------------------------------
    // 武器により移動するか？
    //----------------------------------------
    public override bool IsMoveByWeapon() {
        // While the buff is active, weapons do not move this unit.
        return false;
    }
}
