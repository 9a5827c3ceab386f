/*
 * Centres the explosive summon on the player's cell and takes its entrance cells from the
 * ability's entrance coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeSummonExplosionMissileBase : RangeSummonExplosion
{
    protected override int GetTargetMapIndex()
    {
        return GetPlayerMapIndex();
    }

    protected override IList<Coordinate> GetCoordinates()
    {
        return ability.GetEntranceCoordinates();
    }
}
