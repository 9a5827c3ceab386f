/*
 * Identifier subclass whose SetType override sets type to MarkMagicExplosion and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMagicExplosion : Identifier
{
    public IdentifierMarkMagicExplosion()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMagicExplosion;
        this.kind = Identifier.Kind.ETC;
    }
}
