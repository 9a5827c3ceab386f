/*
 * Flies a shot to a target and, if the BuffManager lets that target be moved by weapons, shoves
 * the target onto the tile at its map index. OnFire enters PROCESS_MOVE, and Collide chooses
 * between ending and ACTION_PREPARE. ACTION_PREPARE looks up the tile once, then PROCESS_PUSH
 * slides the target toward it each tick until it arrives.
 */
using UnityEngine;

public class WeaponTriceratopsSkill : Weapon
{
	private float speed;
	/// <summary>
	/// Defaults to NONE, so OnFixedUpdate does nothing until OnFire sets PROCESS_MOVE.
	/// </summary>
	private eSub subState;
	private Identifier identifierTile;
	private MapManager mapManager   = null;
	private BuffManager buffManager = null;

	private Vector3 attackedPosition = Vector3.zero;


	#region Overide public methods
	protected override void SetType()
	{
		type = Type.TriceratopsSkill;
	}
	
	protected override void OnInit()
	{
		var topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if( topWnd == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		mapManager = UtilManager.Instance.FindComponent<MapManager>("MapManager");
		if( mapManager == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if( buffManager == null )
		{
			CLog.Instance.ErrorLog(3);
			return;
		}
		speed   = 4.0f;
	}

	protected override void OnFire()
	{
		if( 
			( identifier          == null ) ||
			( identifierAttacked == null )
		)
		{
			return;
		}
		
		this.transform.position = identifier.transform.position;
		// The destination is taken once here, so the shot does not follow a target that moves
		// later.
		attackedPosition        = identifierAttacked.transform.position;
		subState                = eSub.PROCESS_MOVE;
	}
	
	protected override void OnFixedUpdate()
	{
		if( subState == eSub.PROCESS_MOVE )
			OnProcessMove();
		else if( subState == eSub.ACTION_PREPARE )
			OnActionPrepare();
		else if( subState == eSub.PROCESS_PUSH )
			OnProcessPush();
	}

	private void OnProcessMove()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			ClearLive();
			return;
		}
		
		this.transform.position = Vector3.MoveTowards(
			this.transform.position,
			attackedPosition, 
			Time.fixedDeltaTime * speed
		);
	}

	private void OnActionPrepare()
	{
		if(
			( identifier == null )         ||
			( identifierAttacked == null ) ||
			( mapManager == null ) 
		)
		{
			// On failure the state stays ACTION_PREPARE, so the lookup is tried again on the next
			// tick.
			CLog.Instance.ErrorLog(1);
			return;
		}
		
		identifierTile = mapManager.FindIdentifier(identifierAttacked.MapIndex);
		if( identifierTile == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		subState = eSub.PROCESS_PUSH;
	}

	private void OnProcessPush()
	{
		if(
			( identifierAttacked == null ) ||
			( identifierTile == null )
		)
		{
			ClearLive();
			return;
		}
	
		var destination = Vector3.MoveTowards(
			identifierAttacked.transform.position,
			identifierTile.transform.position,
			Time.deltaTime * speed
		);
		// Keeps stepping while the next step is not yet at the tile; once it is, the target is
		// snapped exactly onto the tile and the shot ends. With speed 4 and a tile 2 units away,
		// the push takes about half a second.
		if( 
			( !UtilManager.Instance.IsEqual(
				destination,
				identifierTile.transform.position
			))
		)
		{
			identifierAttacked.transform.position = destination;
		}
		else
		{
			identifierAttacked.transform.position = identifierTile.transform.position;
			ClearLive();
		}
	}

	public override void Collide()
	{
		if(
			( buffManager == null ) ||
			( identifierAttacked == null )
		)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		if( !buffManager.IsMoveByWeapon(identifierAttacked.Id) )
		{
			ClearLive();
		}
		else
		{
			subState = eSub.ACTION_PREPARE;
		}
	}
	#endregion Overide public methods

	private enum eSub : int
	{
		NONE,
		PROCESS_MOVE,
		ACTION_PREPARE,
		PROCESS_PUSH
	}
};
