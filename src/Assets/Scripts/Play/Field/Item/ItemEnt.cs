//***********************************************************
// ItemEnt
// 엔트가 스킬로 심는 묘목 (SkillEnt). 상대 유닛이 타일에 들어오면 묘목이 감아
// 묶어 둔다 (BuffEnt). 묘목은 묶은 동안 남아 있고 (AcquireTypeSuccessNotRemove),
// 버프가 풀리면 사라진다.
//***********************************************************
public class ItemEnt : Item
{
	private Buff buffEnt = null;
	/// <summary>
	/// Set once the buff is attached. Until then OnUpdate does nothing, so the sapling keeps its
	/// own live count while it waits for a unit.
	/// </summary>
	private bool bound = false;

	private AnimatorItem animatorItem = null;
	private BuffManager buffManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemEnt;
	}

	protected override void OnInit(int theOwnerId)
	{
		animatorItem = GetComponent<AnimatorItem>();
		if (animatorItem == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
		if (buffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
	}

	protected override bool OnAcquire()
	{
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		// OnAcquire returns false until a server record exists for the tile, so a unit can stay
		// queued in CheckAcquire until the record arrives.
		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }
		itemAcquireManager.Remove(identifier.MapIndex);

		if (animatorItem == null || buffManager == null || playLogger == null) { return false; }

		// 묶는 동안 묘목도 남는다.
		buffEnt = buffManager.Add<BuffEnt>(identifier, identifierReceiver.gameObject, true);
		if (buffEnt == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return false; }
		// The sapling takes the buff's remaining turns as its own, so it starts with the same
		// number of turns as the buff.
		live = buffEnt.Live;
		bound = true;

		animatorItem.SetAnimation(AnimatorItem.Parameter.Acquire);
		playLogger.LogItem(identifier);

		return true;
	}

	// 묶인 유닛이 죽거나 버프가 풀리면 묘목도 사라진다.
	protected override void OnUpdate()
	{
		if (bound == false) { return; }
		// The sapling stays while the buff reference is non-null and the bound unit is still in
		// the Field state. Otherwise zero live ends it.
		if (buffEnt != null && identifierReceiver != null && identifierReceiver.TheState == Identifier.State.Field) { return; }

		ClearLive();
	}

	public override void Clear()
	{
		// Called by ItemManager before removal; ending the buff here frees the unit when the
		// sapling goes first.
		if (buffEnt == null) { return; }

		buffEnt.ClearLive();
	}
}
