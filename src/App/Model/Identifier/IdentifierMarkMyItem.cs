/*
 * Identifier subclass whose SetType override sets type to MarkMyItem and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkMyItem : Identifier
{
    public IdentifierMarkMyItem()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkMyItem;
        this.kind = Identifier.Kind.ETC;
    }
}
