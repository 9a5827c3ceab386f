/*
 * Identifier subclass whose SetType override sets type to MarkAttackExplosion and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttackExplosion : Identifier
{
    public IdentifierMarkAttackExplosion()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttackExplosion;
        this.kind = Identifier.Kind.ETC;
    }
}
