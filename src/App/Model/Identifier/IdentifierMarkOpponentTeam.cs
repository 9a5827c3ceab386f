/*
 * Identifier subclass whose SetType override sets type to MarkOpponentTeam and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkOpponentTeam : Identifier
{
    public IdentifierMarkOpponentTeam()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkOpponentTeam;
        this.kind = Identifier.Kind.ETC;
    }
}
