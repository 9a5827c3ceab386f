/*
 * Identifier subclass whose SetType override sets type to MarkSkillExplosion and kind to ETC.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkSkillExplosion : Identifier
{
    public IdentifierMarkSkillExplosion()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkSkillExplosion;
        this.kind = Identifier.Kind.ETC;
    }
}
