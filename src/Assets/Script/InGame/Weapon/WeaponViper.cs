/*
 * Flies a straight shot at the target and, on a hit, may add a BuffViper to it from the shooter.
 * Collide skips the buff when fireBackCount is above 0 or the target is a leader. Otherwise it
 * adds the buff with overlap allowed, then calls ClearLive.
 */
using UnityEngine;

public class WeaponViper : Weapon
{
	private float speed;
	private BuffManager buffManager = null;

	private Vector3 attackedPosition = Vector3.zero;

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.Viper;
	}

	protected override void OnInit()
	{
		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if( buffManager == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		speed = 10.0f;
	}

	protected override void OnFire()
	{
		this.transform.position    = identifier.transform.position;
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		
		attackedPosition   = identifierAttacked.transform.position;
		// The target point takes the shot's height so the flight stays level.
		attackedPosition.y = this.transform.position.y;
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null ) ||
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

	public override void Collide()
	{
		if(
			( buffManager == null ) ||
			( identifierAttacked == null ) ||
			( identifier == null )
		)
		{
			// If a manager or either identifier is missing, Collide returns without ClearLive.
			return;
		}
		
		if( this.fireBackCount > 0 )
		{
			ClearLive();
			return;
		}
		
		if( identifierAttacked.IsLeader() )
		{
			ClearLive();
			return;
		}
		
		buffManager.Add<BuffViper>(
			identifier,
			identifierAttacked.gameObject,
			true // overLap
		);
		ClearLive();
	}
	#endregion Overide public methods
};
