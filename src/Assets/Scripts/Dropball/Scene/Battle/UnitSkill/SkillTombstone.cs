/*
 * Reuses all SkillWall behaviour and changes only the reported skill type to Tombstone.
 */
using System; // DLL System
using System.Collections.Generic; // DLL System.Collections.Generic
using UnityEngine;

public class SkillTombstone : SkillWall
{
    public SkillTombstone()
    {
    }

    protected override void SetType()
    {
        type = Type.Tombstone;
    }
}
