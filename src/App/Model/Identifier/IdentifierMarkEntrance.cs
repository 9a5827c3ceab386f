/*
 * Identifier subclass whose SetType override sets type to MarkEntrance and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkEntrance : Identifier
{
    public IdentifierMarkEntrance()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkEntrance;
        this.kind = Identifier.Kind.ETC;
    }
}
