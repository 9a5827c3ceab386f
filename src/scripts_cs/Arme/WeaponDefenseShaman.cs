/*
 * Archer projectile behaviour reused unchanged, tagged only as the DefenseShaman weapon type.
 */
using UnityEngine;

public class WeaponDefenseShaman : WeaponArcher
{
	protected override void SetType()
	{
		type = Type.DefenseShaman;
	}
}
