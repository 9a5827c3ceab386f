/*
 * Identifier subclass whose SetType override sets type to MarkAttackHalf and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttackHalf : Identifier
{
    public IdentifierMarkAttackHalf()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttackHalf;
        this.kind = Identifier.Kind.ETC;
    }
}
