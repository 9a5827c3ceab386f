/*
 * Identifier subclass whose SetType override sets type to MarkTileSelected and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkTileSelected : Identifier
{
    public IdentifierMarkTileSelected()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkTileSelected;
        this.kind = Identifier.Kind.ETC;
    }
}
