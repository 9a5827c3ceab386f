/*
 * Behaves exactly as WeaponArcher and only reports Type.ArcherSkill.
 */
using System;

public class WeaponArcherSkill : WeaponArcher {

    protected override void SetType() {
        type = Type.ArcherSkill;
    }
}
