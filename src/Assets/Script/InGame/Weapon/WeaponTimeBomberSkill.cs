/*
 * Sends a homing shot from just above the shooter toward a target. On a hit it triggers a
 * follow-up fire of another weapon id on that target, first waiting out an IceQueen buff if the
 * target has one. OnFixedUpdate runs a small state machine: MOVE chases the target, and Collide
 * switches to EXIST_ICE or COLLIDE. Those two states call WeaponManager.ReFire with realFireId and
 * end the shot. If SetFireWeaponId has not supplied an id before the hit, the shot simply ends.
 */
using UnityEngine;

public class WeaponTimeBomberSkill : Weapon
{
	// private
	private const float OffsetY = 0.5f;
	private const float Length  = 3.0f;
	private float positionY;
	private float speed;
	private float lapse;
	private BuffManager         buffManager    = null;
	private WeaponManager       weaponManager  = null;
	private int                 realFireId     = -1;
	private eSub                subState       = eSub.MOVE;
	private Vector3             attackedPosition = Vector3.zero;
	
	#region Overide public methods
	protected override void SetType()
	{
		type = Type.TimeBomberSkill;
	}

	protected override void OnInit()
	{
		buffManager = UtilManager.Instance.FindComponent<BuffManager>("BuffManager");
		if( buffManager == null )
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		weaponManager = UtilManager.Instance.FindComponent<WeaponManager>("WeaponManager");
		if( weaponManager == null )
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		speed = 10.0f;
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

		this.transform.position = new Vector3(
			identifier.transform.position.x,
			identifier.transform.position.y + OffsetY,
			identifier.transform.position.z
		);
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		
		attackedPosition   = identifierAttacked.transform.position;
		attackedPosition.y = this.transform.position.y;
		positionY          = this.transform.position.y;
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( buffManager         == null ) ||
			( identifierAttacked == null ) ||
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			// Setting NONE before ClearLive keeps the dispatch below from running any state on
			// this tick.
			subState = eSub.NONE;
			ClearLive();
		}
		
		if( subState == eSub.MOVE )
			OnProcessMove();
		else if( subState == eSub.EXIST_ICE )
			OnProcessExistIce();
		else if( subState == eSub.COLLIDE )
			OnProcessCollide();
	}

	private void OnProcessMove()
	{
		// The target point is re-read every tick so the shot follows a moving target, always at
		// the fixed height stored in OnFire.
		attackedPosition = identifierAttacked.transform.position;
		attackedPosition.y = positionY;

		this.transform.position = Vector3.MoveTowards(
			this.transform.position,
			attackedPosition, 
			Time.fixedDeltaTime * speed
		);
	}

	private void OnProcessExistIce()
	{
		// Waits Length seconds from the hit; with lapse at 10.0 the check passes from Time.time
		// 13.0 on.
		if( Time.time - lapse < Length )
			return;

		// If the target still has IceQueen after the wait, no follow-up fire happens and the shot
		// just ends.
		if( !buffManager.IsHaveType(
				identifierAttacked,
				Buff.Type.IceQueen
		))
		{
			weaponManager.ReFire(
				realFireId,
				identifierAttacked,
				identifierAttacked
			);
		}

		subState = eSub.NONE;
		ClearLive();
	}
	
	private void OnProcessCollide()
	{
		weaponManager.ReFire(
			realFireId,
			identifierAttacked,
			identifierAttacked
		);
		
		subState = eSub.NONE;
		ClearLive();
	}
	
	public override void Collide()
	{
		if( buffManager == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}

		// 얼음에 걸려졌어? 3초뒤 다시 쏜다.
		if( buffManager.IsHaveType(
				identifierAttacked,
				Buff.Type.IceQueen
		))
		{
			lapse = Time.time;
			subState = eSub.EXIST_ICE;
		}
		else
		{
			// -1 means no follow-up id was set, so the hit ends the shot at once.
			if( realFireId == -1 )
				ClearLive();
			else
				subState = eSub.COLLIDE;
		}
	}

	public void SetFireWeaponId(int theFireId)
	{
		realFireId = theFireId;
	}

	public override bool IsDamagedText()
	{
		return false;
	}
	#endregion Overide public methods

	private enum eSub : int
	{
		NONE,
		MOVE,
		EXIST_ICE,
		COLLIDE
	}
};
