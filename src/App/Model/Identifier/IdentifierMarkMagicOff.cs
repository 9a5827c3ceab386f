/*
 * Identifier subclass whose SetType override sets type to MarkMagicOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMagicOff : Identifier
{
    public IdentifierMarkMagicOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMagicOff;
        this.kind = Identifier.Kind.ETC;
    }
}
