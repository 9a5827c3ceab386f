/*
 * Identifier subclass whose SetType override sets type to MarkEntranceOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkEntranceOff : Identifier
{
    public IdentifierMarkEntranceOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkEntranceOff;
        this.kind = Identifier.Kind.ETC;
    }
}
