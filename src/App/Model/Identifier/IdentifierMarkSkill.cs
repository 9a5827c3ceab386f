/*
 * Identifier subclass whose SetType override sets type to MarkSkill and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkSkill : Identifier
{
    public IdentifierMarkSkill()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkSkill;
        this.kind = Identifier.Kind.ETC;
    }
}
