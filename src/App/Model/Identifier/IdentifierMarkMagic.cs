/*
 * Identifier subclass whose SetType override sets type to MarkMagic and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMagic : Identifier
{
    public IdentifierMarkMagic()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMagic;
        this.kind = Identifier.Kind.ETC;
    }
}
