/*
 * Identifier subclass whose SetType override sets type to MarkAttackExplosionOff and kind to ETC,
 * nothing else.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttackExplosionOff : Identifier
{
    public IdentifierMarkAttackExplosionOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttackExplosionOff;
        this.kind = Identifier.Kind.ETC;
    }
}
