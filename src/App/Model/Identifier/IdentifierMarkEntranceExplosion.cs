/*
 * Identifier subclass whose SetType override sets type to MarkEntranceExplosion and kind to ETC,
 * nothing else.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkEntranceExplosion : Identifier
{
    public IdentifierMarkEntranceExplosion()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkEntranceExplosion;
        this.kind = Identifier.Kind.ETC;
    }
}
