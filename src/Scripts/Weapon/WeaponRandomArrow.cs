/*
 * An arrow launched from above the shooter's team leader rather than from the shooter. On fire it
 * appears half a unit above the leader, turns to face the target, and flies at speed 15 toward the
 * target's position at height 0.5. It clears itself when the target dies or when it collides.
 */
using UnityEngine;

public class WeaponRandomArrow : Weapon
{
    protected const float OffsetY = 0.5f;

    protected float speed;

    protected Vector3 attackedPosition = Vector3.zero;

    protected UnitManager unitManager;
    protected override void SetType()
    {
        this.type = Weapon.Type.RandomArrow;
    }

    protected override void OnInit()
    {
        this.unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (this.unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        this.speed = 15f;
    }

    protected override void OnFire()
    {
        if (this.unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        // If no unit stands on the leader's cell, the arrow is neither placed nor aimed.
        int leaderMapIndex = MapManager.GetLeaderMapIndex(this.identifier.TheTeam);
        Identifier attacker = this.unitManager.MapIndex.Find(leaderMapIndex);
        if (attacker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        base.transform.position = new Vector3(attacker.transform.position.x,
            attacker.transform.position.y + 0.5f,
            attacker.transform.position.z);
        base.transform.LookAt(identifierAttacked.transform);
        this.attackedPosition = this.identifierAttacked.transform.position;
        // Uses the fixed height 0.5 rather than the target's own height.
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
