/*
 * Identifier subclass whose SetType override sets type to MarkMove and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMove : Identifier
{
    public IdentifierMarkMove()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMove;
        this.kind = Identifier.Kind.ETC;
    }
}
