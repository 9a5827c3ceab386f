/*
 * Identifier subclass whose SetType override sets type to MarkTileConfirm and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkTileConfirm : Identifier
{
    public IdentifierMarkTileConfirm()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkTileConfirm;
        this.kind = Identifier.Kind.ETC;
    }
}
