/*
 * A return shot whose damage equals the target's current attack, read in OnFireInit. It starts at
 * the shooter's x and z at height 0.5 and flies level at speed 4 toward the target, clearing on
 * hit or when the target dies.
 */
using UnityEngine;

public class WeaponRepay : Weapon
{
    private const float OffsetY = 0.5f;

    private float speed;

    private Vector3 attackedPosition = Vector3.zero;
    protected override void SetType()
    {
        this.type = Weapon.Type.Repay;
    }

    protected override void OnInit()
    {
        this.speed = 4f;
    }

    protected override void OnFireInit()
    {
        Ability component = this.identifierAttacked.GetComponent<Ability>();
        if (component == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // Without an Ability on the target, the damage is left unchanged.
        this.damage = component.CurrentAttack;
    }

    protected override void OnFire()
    {
        base.transform.position = new Vector3(this.identifier.transform.position.x, 0.5f, this.identifier.transform.position.z);
        this.attackedPosition = this.identifierAttacked.transform.position;
        this.attackedPosition.y = 0.5f;
    }

    protected override void OnFixedUpdate()
    {
        if (this.identifierAttacked == null || this.identifierAttacked.TheState == Identifier.State.Die)
        {
            this.ClearLive();
            return;
        }
        base.transform.position = Vector3.MoveTowards(base.transform.position, this.attackedPosition, Time.fixedDeltaTime * this.speed);
    }

    public override void Collide()
    {
        this.ClearLive();
    }
}
