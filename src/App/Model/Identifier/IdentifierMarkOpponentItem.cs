/*
 * Identifier subclass whose SetType override sets type to MarkOpponentItem and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkOpponentItem : Identifier
{
    public IdentifierMarkOpponentItem()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkOpponentItem;
        this.kind = Identifier.Kind.ETC;
    }
}
