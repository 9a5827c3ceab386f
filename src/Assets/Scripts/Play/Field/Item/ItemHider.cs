/*
 * A hiding spot placed on a tile. A unit that stops on it while a server record is present gets
 * BuffItemHider sourced from this item, an effect on the unit and the item's acquire animation.
 * Unlike the other items, it does not clear its live here, so it keeps its turn count and stays on
 * the tile.
 */
using UnityEngine;

//***********************************************************
// ItemHider
// 하이더가 스킬로 놓는 은신처 (SkillHider). 아군 유닛이 타일에 들어오면 숨는다
// (BuffItemHider: 은신처의 남은 턴을 따르고, 유닛이 타일을 떠나면 풀린다).
// 은신처는 남은 턴 동안 남아 있다 (AcquireTypeSuccessNotRemove).
//***********************************************************
public class ItemHider : Item
{
	private AnimatorItem animatorItem = null;
	private BuffManager buffManager = null;
	private EffectManager effectManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemHider;
	}

	protected override void OnInit(int theOwnerId)
	{
		animatorItem = GetComponent<AnimatorItem>();
		if (animatorItem == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (buffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
	}

	protected override bool OnAcquire()
	{
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }

		// 버프는 유닛이 선 자리를 기억하므로 이동이 끝난 뒤에 숨는다.
		ActionManager actionManager = identifierReceiver.GetComponent<ActionManager>();
		// Returning false before Remove keeps both the server record and the queued trigger entry,
		// so CheckAcquire retries on each FixedUpdate until the unit stops moving.
		if (actionManager != null && actionManager.IsAction(ActionType.Move) == true) { return false; }

		itemAcquireManager.Remove(identifier.MapIndex);

		if (animatorItem == null || buffManager == null || effectManager == null || playLogger == null) { return false; }

		// Passing the item as the source ties the buff to this item rather than to the unit.
		buffManager.Add<BuffItemHider>(identifier, identifierReceiver.gameObject, true);

		effectManager.Create(Effect.Type.ItemHider, identifierReceiver.transform);
		animatorItem.SetAnimation(AnimatorItem.Parameter.Acquire);
		playLogger.LogItem(identifier);

		return true;
	}
}
