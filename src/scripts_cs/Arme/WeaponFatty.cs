/*
 * Thrown Fatty shot that homes in on the target's live position. On hit it may drop an ItemFatty
 * on the attacker's far side. OnInit caches the game window and the unit and item managers, and
 * sets speed 10. OnFire starts the shot at the attacker's Object/Weapon child. Collide ignores the
 * hit while fireBackCount is 1. Otherwise it removes the weapon, creating the item first only if
 * CheckEmptyTile finds a tile that is on the map and free of both units and items.
 */
using UnityEngine;

public class WeaponFatty : Weapon
{
	private float speed;

	protected GameWnd gameWnd;

	// cache
	private UnitManager unitManager;
	private ItemManager itemManager;


	protected override void SetType()
	{
		type = Type.Fatty;
	}
	
	protected override void OnInit()
	{
		TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if(gameWnd == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}


		unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
		if(unitManager == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		itemManager = UtilManager.Instance.FindComponent<ItemManager>("ItemManager");
		if(itemManager == null)
		{
			CLog.Instance.ErrorLog(4);
			return;
		}

		speed = 10;
	}
	
	protected override void OnFire()
	{
		Transform weaponTransform = identifier.transform.FindChild("Object/Weapon");
		if(weaponTransform == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		transform.position = weaponTransform.position;
	}

	protected override void OnFixedUpdate()
	{
		if(identifierAttacked == null || identifierAttacked.TheState == Identifier.State.Die)
		{
			ClearLive();
			return;
		}

		// The target's current position is re-read every step, so the shot follows a moving
		// target.
		transform.position = Vector3.MoveTowards(transform.position, identifierAttacked.transform.position, Time.fixedDeltaTime * speed);
	}

	public override void Collide()
	{
		// fire백 카운트가 1이면 사라지는 것 방지
		if(fireBackCount == 1)
		{
			// Returning here keeps the weapon alive and drops no item.
			return;
		}

		int mapIndex = CheckEmptyTile();
		if(mapIndex == -1)
		{
			ClearLive();
			return;
		}

		CreateItem(mapIndex);

		ClearLive();
	}

	private int CheckEmptyTile()
	{
		int x = 0;
		int y = 0;
		
		// The attacker-minus-target offset is mirrored beyond the attacker. For example, a target
		// at attacker index minus 2×Width gives y = 2, so the tile lies 2 rows past the attacker.
		// An offset that is not a multiple of Width is applied to X as a whole.
		int mapIndexOffset = identifier.MapIndex - identifierAttacked.MapIndex;
		if(mapIndexOffset % MapManager.Width == 0)
		{
			y = mapIndexOffset / MapManager.Width;
		}
		else
		{
			x = mapIndexOffset;
		}

		int _x = MapManager.GetX(identifier.MapIndex) + x;
		int _y = MapManager.GetY(identifier.MapIndex) + y;

		// -1 means no usable tile, and Collide then removes the weapon without an item.
		if(MapManager.IsOutMap(_x, _y) == true)
		{
			return -1;
		}

		int mapIndex = MapManager.GetMapIndex(_x, _y);
		if(unitManager.MapIndex.IsEmpty(mapIndex) == false)
		{
			return -1;
		}

		Identifier itemIdentifier = itemManager.FindIdentifier(mapIndex);
		// A tile that already holds an item is also rejected, so items never stack on one tile.
		if(itemIdentifier != null)
		{
			return -1;
		}

		return mapIndex;
	}

	private void CreateItem(int mapIndex)
	{
		// The item belongs to the attacker's team, and SetMoveInfo is given the attacker's world
		// position.
		ItemFatty itemFatty = itemManager.Create(Identifier.Type.ItemFatty, mapIndex, identifier.TheTeam, -1) as ItemFatty;
		if(itemFatty == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		itemFatty.SetMoveInfo(identifier.transform.position);
	}
}
