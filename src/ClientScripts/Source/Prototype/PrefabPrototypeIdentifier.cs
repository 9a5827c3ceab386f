/*
 * Prefab table keyed by Identifier.Type. Loading runs InitPrefab on each prefab's Identifier and
 * files the prefab under TheType, using None for a null component.
 */
using UnityEngine;

public class PrefabPrototypeIdentifier : PrefabPrototype<Identifier.Type, Identifier>
{
    public PrefabPrototypeIdentifier() { }

    protected override void Init(Identifier component)
    {
        if (null == component)
            return;

        component.InitPrefab();
    }

    protected override Identifier.Type GetType(Identifier component)
    {
        if (null == component)
            return Identifier.Type.None;

        return component.TheType;
    }
}
