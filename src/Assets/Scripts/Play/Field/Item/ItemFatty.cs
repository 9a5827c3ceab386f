/*
 * A thrown snack item. SetMoveInfo moves it back to a throw position, and OnUpdate flies it along
 * an arc to the tile it was placed on, snapping to the tile position on landing. When a unit on
 * the tile picks it up while a server record is present, it plays an effect, raises health by the
 * XML value, updates the field and judgement labels, syncs the unit to the server, logs the pickup
 * and ends its life.
 */
using UnityEngine;

//***********************************************************
// ItemFatty
// 뚱보가 던진 간식 (WeaponFatty). 뚱보 위치에서 타일로 날아와 놓이고,
// 타일에 들어온 유닛이 먹으면 체력이 오른다.
//***********************************************************
public class ItemFatty : Item
{
	private const float Speed = 10.0f;

	private enum State
	{
		None,
		ProcessMove,
	}

	/// <summary>
	/// Indexes into the item's XML values; HealthUp is entry 0.
	/// </summary>
	private enum ValueIndex
	{
		HealthUp,
	}

	private State state = State.None;
	private ArcMover arcMover = new ArcMover();

	private GameWnd gameWnd = null;
	private UnitManager unitManager = null;
	private EffectManager effectManager = null;
	private PlayLogger playLogger = null;

	protected override void SetType()
	{
		identifier.TheType = Identifier.Type.ItemFatty;
	}

	protected override void OnInit(int theOwnerId)
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
		if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

		effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
		if (effectManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

		playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
		if (playLogger == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
	}

	// 던진 위치에서 타일까지 날아간다.
	public void SetMoveInfo(Vector3 startPosition)
	{
		// The item was already placed at its tile, so the current position becomes the landing
		// point before the object is moved to the throw start.
		Vector3 destPosition = transform.position;

		transform.position = startPosition;
		arcMover.SetInfo(transform, destPosition, Speed, false);

		state = State.ProcessMove;
	}

	protected override void OnUpdate()
	{
		if (state == State.ProcessMove)
		{
			OnProcessMove();
		}
	}

	private void OnProcessMove()
	{
		// While ArcMover.Update returns true the flight goes on. Once it returns false, the item
		// snaps to the MapManager tile position and leaves ProcessMove.
		if (arcMover.Update() == true) { return; }

		transform.position = MapManager.GetPosition(identifier.MapIndex);
		state = State.None;
	}

	protected override bool OnAcquire()
	{
		if (itemAcquireManager == null || identifier == null || identifierReceiver == null) { return false; }

		if (itemAcquireManager.Have(identifier.MapIndex) == false) { return false; }
		itemAcquireManager.Remove(identifier.MapIndex);

		if (unitManager == null || gameWnd == null || effectManager == null || playLogger == null) { return false; }

		Ability ability = unitManager.FindAbility(identifierReceiver.Id);
		if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return false; }

		effectManager.Create(Effect.Type.ItemFatty, identifierReceiver.transform);

		int healthUp = GetValue((int)ValueIndex.HealthUp);
		// The cap is raised by the whole bonus when the bonus would overflow it. With current 8,
		// max 10 and bonus 5, 13 is over 10, so max becomes 15. With current 3, the total is 8 and
		// max stays 10.
		if (ability.CurrentHealth + healthUp > ability.MaxHealth)
		{
			ability.MaxHealth += healthUp;
		}
		ability.AddHealth(healthUp);

		gameWnd.TheFieldUnitWnd.SetLabel(identifierReceiver.Id, ability.CurrentAttack, ability.CurrentHealth);
		gameWnd.TheAttackJudgementWnd.CreateLabel(AttackJudgementWnd.Label.LabelHealth, identifierReceiver.transform.position, healthUp, "@+");

		// Sending the unit's id and map index keeps the server in step after the health change.
		SendSyncUnit(identifierReceiver);
		playLogger.LogItem(identifier);

		ClearLive();

		return true;
	}
}
