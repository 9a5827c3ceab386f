/*
 * Identifier subclass whose SetType override sets type to MarkSkillOff and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkSkillOff : Identifier
{
    public IdentifierMarkSkillOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkSkillOff;
        this.kind = Identifier.Kind.ETC;
    }
}
