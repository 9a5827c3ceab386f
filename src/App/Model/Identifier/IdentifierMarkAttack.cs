/*
 * Identifier subclass whose SetType override sets type to MarkAttack and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkAttack : Identifier
{
    public IdentifierMarkAttack()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkAttack;
        this.kind = Identifier.Kind.ETC;
    }
}
