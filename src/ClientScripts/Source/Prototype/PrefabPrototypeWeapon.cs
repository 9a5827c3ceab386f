/*
 * Prefab table keyed by Weapon.Type. Loading runs each prefab's Weapon.Init and files the prefab
 * under TheType, using None for a null component.
 */
using UnityEngine;

public class PrefabPrototypeWeapon : PrefabPrototype<Weapon.Type, Weapon>
{
    public PrefabPrototypeWeapon() { }

    protected override void Init(Weapon component)
    {
        if (null == component)
            return;

        component.Init();
    }

    protected override Weapon.Type GetType(Weapon component)
    {
        if (null == component)
            return Weapon.Type.None;

        return component.TheType;
    }
}
