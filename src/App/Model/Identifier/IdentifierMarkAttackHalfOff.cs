/*
 * Identifier subclass whose SetType override sets type to MarkAttackHalfOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttackHalfOff : Identifier
{
    public IdentifierMarkAttackHalfOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttackHalfOff;
        this.kind = Identifier.Kind.ETC;
    }
}
