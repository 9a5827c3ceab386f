//***********************************************************
// ItemLandmineRobot
// 지뢰 로봇이 스킬로 묻는 지뢰 (SkillLandmineRobot). 묻을 때 지뢰 로봇의 무기(Skill01)를
// 걸어 두었다가, 상대 유닛이 타일에 들어오면 그 유닛에게 터뜨리고 사라진다.
//***********************************************************
public class ItemLandmineRobot : Item
{
	/// <summary>
	/// Id of the weapon fired in the Suspend state by OnInit. OnAcquire sets it back to -1 once
	/// that weapon has been handed off.
	/// </summary>
	private int fireId = -1;

	private UnitManager unitManager = null;
	private WeaponManager weaponManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemLandmineRobot;
	}

	protected override void OnInit(int theOwnerId)
	{
		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		weaponManager = MonoSingleton<UtilManager>.Instance.FindComponent<WeaponManager>("WeaponManager");
		if (weaponManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		Identifier theOwner = unitManager.Id.Find(theOwnerId);
		if (theOwner == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		// Fires the owner's Skill01 suspended and with no target, so the weapon exists but waits.
		// OnAcquire later releases it through ReFire.
		WeaponManager.ReturnValue theReturnValue = weaponManager.Fire(theOwner, null, Weapon.Kind.Skill01, int.MaxValue, null, WeaponManager.FireState.Suspend);
		fireId = theReturnValue.fireId;
	}

	protected override bool OnAcquire()
	{
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		// The acquire manager must still list this tile. The entry is removed before the
		// weaponManager and playLogger check below, so it is gone even if that check returns
		// false.
		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }
		itemAcquireManager.Remove(identifier.MapIndex);

		if (weaponManager == null || playLogger == null) { return false; }

		// Releases the waiting weapon from this item onto the unit that stepped in. Then fireId is
		// cleared so Clear will not reclaim a weapon that already went off.
		weaponManager.ReFire(fireId, identifier, identifierReceiver);
		fireId = -1;
		playLogger.LogItem(identifier);

		ClearLive();

		return true;
	}

	// 터지지 않은 지뢰의 무기를 거둔다.
	public override void Clear()
	{
		// Nothing to reclaim if the weapon was already released (fireId -1) or if it can no longer
		// be found.
		if (weaponManager == null || fireId == -1) { return; }

		Weapon theWeapon = weaponManager.Find(fireId);
		if (theWeapon == null) { return; }

		theWeapon.ClearLive();
	}
}
