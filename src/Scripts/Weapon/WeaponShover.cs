/*
 * An archer shot that differs from WeaponArcher only in its type.
 */
using UnityEngine;
public class WeaponShover : WeaponArcher
{
	protected override void SetType()
	{
		this.type = Weapon.Type.Shover;
	}
}
