/*
 * Identifier subclass whose SetType override sets type to MarkMagicExplosionOff and kind to ETC,
 * nothing else.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMagicExplosionOff : Identifier
{
    public IdentifierMarkMagicExplosionOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMagicExplosionOff;
        this.kind = Identifier.Kind.ETC;
    }
}
