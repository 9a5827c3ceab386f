/*
 * Identifier subclass whose SetType override sets type to MarkMyTeam and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMyTeam : Identifier
{
    public IdentifierMarkMyTeam()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMyTeam;
        this.kind = Identifier.Kind.ETC;
    }
}
