/*
 * Identifier subclass whose SetType override sets type to MarkMoveOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMoveOff : Identifier
{
    public IdentifierMarkMoveOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMoveOff;
        this.kind = Identifier.Kind.ETC;
    }
}
