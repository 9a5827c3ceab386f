/*
 * An archer shot that only changes its type and flies at speed 7.
 */
using UnityEngine;
public class WeaponSealer : WeaponArcher
{
	protected override void SetType()
	{
		this.type = Weapon.Type.Sealer;
	}

	protected override void OnInit()
	{
		this.speed = 7f;
	}
}
