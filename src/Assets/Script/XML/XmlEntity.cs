/*
 * Serialized stat, range, timing, art and sound data for one entity. Coordinates arrive as
 * serializable Coord lists. CoordToCoordinate must run after loading to fill the XmlIgnore
 * Coordinate lists, and it empties the Coord lists as it does so.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class XmlEntity : XmlBundle
{
    public int mana;
    public int attack;
    public int health;
    public int move;
    public int attackRange;
    public int skillRange;
    public int skillExplosionRange;
    public int attackExplosionRange;
    public int magicRange;
    public int magicExplosionRange;
    public int entranceRange;
    /// <summary>
    /// Initializers survive deserialization when their element is absent, so an entity without
    /// createItemRate gets 50 and one without rarity gets 1.
    /// </summary>
    public int createItemRate = 50;
    public int rarity = 1;
    public List<int> skillAttacks = new List<int>();
    public List<int> skillExplosionAttacks = new List<int>();
    public List<float> attackNormalizedTimes = new List<float>();
    public List<int> values = new List<int>();

    public List<Coord> attackExplosionCoords = new List<Coord>();
    public List<Coord> skillCoords = new List<Coord>();
    public List<Coord> skillExplosionCoords = new List<Coord>();
    public List<Coord> magicExplosionCoords = new List<Coord>();

    public float effectAttackNormalizedTime;
    public float effectMagicNormalizedTime;
    public float skillFireNormalizedTime = 0.5f;

    public int skillEnergy;
    public bool oneDirectionAttack;
    public int oneDirectionSkill;

    public int skillIconType;
    public int tokenIdentifierType;

    /// <summary>
    /// These lists are left out of the XML, start empty and are filled only by CoordToCoordinate.
    /// </summary>
    [XmlIgnore] public List<Coordinate> attackExplosionCoordinates = new List<Coordinate>();
    [XmlIgnore] public List<Coordinate> skillCoordinates = new List<Coordinate>();
    [XmlIgnore] public List<Coordinate> skillExplosionCoordinates = new List<Coordinate>();
    [XmlIgnore] public List<Coordinate> magicExplosionCoordinates = new List<Coordinate>();

    public int illustration = 1;
    public string illustrationSpriteName = string.Empty;
    public int skillIcon = 2001;

    public List<int> soundAttackFire = new List<int>();
    public List<int> soundAttackHit = new List<int>();
    public int soundSkillFire;
    public List<int> soundSkillHit = new List<int>();
    public List<int> soundExplosionHit = new List<int>();
    public int soundExplosionFire;
    public List<int> soundBeHit = new List<int>();
    public List<int> soundBeBigHit = new List<int>();
    public int soundDie;
    public int soundMove;
    public int soundMagicFire;
    public int soundEmotionHi;
    public int soundEmotionSmile;
    public int soundEmotionAngry;
    public int soundEmotionCry;
    public int skillCartoonType;
    public int skillCartoonCount;
    public float skillCartoonLength = 0.5f;
    /// <summary>
    /// Serializable x,y pair that is used only as the XML form of a Coordinate.
    /// </summary>
    public class Coord
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Entries are appended rather than replaced, so existing Coordinates are kept and the source
    /// order holds: (1,0) then (0,1) in attackExplosionCoords become two Coordinates in that same
    /// order.
    /// </summary>
    public void CoordToCoordinate()
    {
        foreach (var item in attackExplosionCoords)
        {
            attackExplosionCoordinates.Add(new Coordinate(item.x, item.y));
        }

        foreach (var item in skillCoords)
        {
            skillCoordinates.Add(new Coordinate(item.x, item.y));
        }

        foreach (var item in skillExplosionCoords)
        {
            skillExplosionCoordinates.Add(new Coordinate(item.x, item.y));
        }

        foreach (var item in magicExplosionCoords)
        {
            magicExplosionCoordinates.Add(new Coordinate(item.x, item.y));
        }

        // Because the sources are cleared, a second call adds nothing and cannot duplicate
        // coordinates on a cached instance, but the Coord lists are empty afterwards.
        attackExplosionCoords.Clear();
        skillCoords.Clear();
        skillExplosionCoords.Clear();
        magicExplosionCoords.Clear();
    }
}
