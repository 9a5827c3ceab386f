/*
 * Identifier subclass whose SetType override sets type to MarkUnitSelected and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkUnitSelected : Identifier
{
    public IdentifierMarkUnitSelected()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkUnitSelected;
        this.kind = Identifier.Kind.ETC;
    }
}
