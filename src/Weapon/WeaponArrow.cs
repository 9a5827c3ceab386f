/*
 * Reuses WeaponRandomArrow's behaviour and only reports Type.Arrow.
 */
using System;

public class WeaponArrow : WeaponRandomArrow {

    protected override void SetType() {
        type = Type.Arrow;
    }
}
