/*
 * Identifier subclass whose SetType override sets type to MarkSkillExplosionOff and kind to ETC,
 * nothing else.
 */
using System.Xml.Serialization;

using UnityEngine;

public class IdentifierMarkSkillExplosionOff : Identifier
{
    public IdentifierMarkSkillExplosionOff()
    {
    }

    protected override void SetType()
    {
        this.type = Identifier.Type.MarkSkillExplosionOff;
        this.kind = Identifier.Kind.ETC;
    }
}
