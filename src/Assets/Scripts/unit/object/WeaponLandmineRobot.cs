/*
 * Uses the inherited archer flight unchanged; only its weapon type differs.
 */
using UnityEngine;

public class WeaponLandmineRobot : WeaponArcher
{
    // 무기타입을 세팅한다.
    protected override void SetType()
    {
        type = Type.LandmineRobot;
    }
}
