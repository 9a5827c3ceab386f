/*
 * Fires a shot along an arc from the shooter toward the target's position at fire time. Which of
 * two child mounts it launches from depends on the kind. OnFire places this object on the shooter
 * and hands it to an ArcMover, and OnFixedUpdate steps that mover each tick. The shot ends when
 * the target is gone or dead, or when Collide runs.
 */
using UnityEngine;

public class WeaponSubmarine : Weapon
{
	private const string gameObjectNameRight = "Object/Weapon01";
	private const string gameObjectNameLeft  = "Object/Weapon02";
	private float speed;
	private ArcMover arcMover = new ArcMover();

	#region Overide public methods
	protected override void SetType()
	{
		type = Type.Submarine;
	}

	protected override void OnInit()
	{
		speed = 8.0f;
	}

	protected override void OnFire()
	{
		// Kind Normal02 launches from the Weapon02 child; every other kind uses Weapon01.
		var nameWeapon = WeaponSubmarine.gameObjectNameRight;
		if( kind == Kind.Normal02 )
			nameWeapon = WeaponSubmarine.gameObjectNameLeft;
		
		var findedTransform = identifier.transform.FindChild(nameWeapon);
		if( findedTransform == null )
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		this.transform.eulerAngles = identifier.transform.eulerAngles;
		this.transform.position    = identifier.transform.position;
		
		arcMover.OffSet = findedTransform.localPosition;
		arcMover.SetInfo(this.transform, identifierAttacked.transform.position, speed,  true);
	}
	
	protected override void OnFixedUpdate()
	{
		if(
			( identifierAttacked == null )  || 
			( identifierAttacked.TheState == Identifier.State.Die )
		)
		{
			ClearLive();
			return;
		}
		
		arcMover.Update();
	}
	
	public override void Collide()
	{
		ClearLive();
	}
	#endregion Overide public methods
};
