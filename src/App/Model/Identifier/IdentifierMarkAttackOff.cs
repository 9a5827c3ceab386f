/*
 * Identifier subclass whose SetType override sets type to MarkAttackOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttackOff : Identifier
{
    public IdentifierMarkAttackOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttackOff;
        this.kind = Identifier.Kind.ETC;
    }
}
