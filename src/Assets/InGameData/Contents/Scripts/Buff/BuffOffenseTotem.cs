/*
 * Grants a unit extra attack while it stands inside a caster's totem area: OnFire adds the bonus
 * and recolors the unit's field label, and Clear subtracts the bonus and recolors it again. Each
 * OnUpdate checks that the unit and the caster are both still on the field and that neither
 * carries an IceQueen buff. It also checks that the unit's map cell is one of the caster's skill
 * explosion cells, offset from the caster's position. If any check fails, it calls ClearLive. The
 * caster comes from argument 0, and the BuffManager and UnitManager are looked up at init.
 */
using UnityEngine;
using System.Collections;

public class BuffOffenseTotem : Buff
{
    enum ValueIndex
    {
        AttackUp,
    }

    Identifier identifier;
    Identifier identifierCaster;
    BuffManager buffManager;
    /// <summary>
    /// Protected, so derived classes can use the Ability and the game window directly.
    /// </summary>
    protected Ability ability;
    protected GameWnd gameWnd;

    public BuffOffenseTotem() : base() { }

    protected override void SetType()
    {
        type = Buff.Type.OffenseTotem;
    }

    protected override void OnInit()
    {
        ability = base.GetComponent<Ability>();
        if (ability == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }

        identifier = base.GetComponent<Identifier>();
        if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }

        // Assigns the unitManager inherited from Buff; IsInRangeTotem uses it to find the caster's
        // Ability.
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }
    }

    protected override void SetArguments()
    {
        identifierCaster = (Identifier)GetArgument(0);
        if (identifierCaster == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
    }

    public override string GetExplanation()
    {
        return string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.BuffOffenseTotem_GetExplanation), GetValue((int)ValueIndex.AttackUp));
    }

    protected override void OnFire()
    {
        if (ability == null || gameWnd == null) { return; }

        ability.CurrentAttack += GetValue((int)ValueIndex.AttackUp);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        // Label color compares current and base attack: above is green, below is red, equal is
        // white; e.g. base 2 plus a bonus of 1 gives 3 and a green label.
        if (ability.CurrentAttack > ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        }
        else if (ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }
        else
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
    }

    protected override void OnUpdate()
    {
        // Any missing reference ends the buff instead of logging.
        if (identifier == null || identifierCaster == null || buffManager == null || unitManager == null) { ClearLive(); return; }

        // either unit is no longer on the field
        if (IsStateField(identifier) == false || IsStateField(identifierCaster) == false) { ClearLive(); return; }

        // either unit has the ice buff
        if (IsHaveBuffIceQueen(identifier) == true || IsHaveBuffIceQueen(identifierCaster) == true) { ClearLive(); return; }

        if(IsInRangeTotem() == false) { ClearLive(); return; }
    }

    bool IsStateField(Identifier theIdentifier)
    {
        if (theIdentifier == null) { return false; }

        if (theIdentifier.TheState != Identifier.State.Field) { return false; }

        return true;
    }

    bool IsInRangeTotem()
    {
        // Returns false for a caster that is off the field, before any lookup.
        if (identifierCaster.TheState != Identifier.State.Field) { return false; }

        Ability abilityCaster = unitManager.FindAbility(identifierCaster.Id);
        if (abilityCaster == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return false; }

        // These coordinates are offsets relative to the caster; they are added to the caster's map
        // cell below.
        System.Collections.Generic.IList<Coordinate> coordinates = abilityCaster.GetSkillExplosionCoordinates();
        if (coordinates == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return false; }

        Coordinate basisCoordinate = new Coordinate();
        basisCoordinate.SetCoordinate(identifierCaster.MapIndex);

        // E.g. an offset of (1,0) from a caster at (3,4) covers cell (4,4); the unit is in range
        // only if its MapIndex equals that cell's index.
        foreach (Coordinate coordinate in coordinates)
        {
            // skip if MapIndex Out of range
            if (MapManager.IsOutMap(coordinate.PlusX(basisCoordinate.X), coordinate.PlusY(basisCoordinate.Y)) == true) { continue; }

            // check if the unit stands on a cell covered by the totem
            if(coordinate.PlusMapIndex(basisCoordinate) == identifier.MapIndex) 
            {
                return true;
            }
        }

        return false;
    }

    bool IsHaveBuffIceQueen(Identifier theIdentifier)
    {
        // A null identifier or a missing BuffManager counts as having the ice buff, which makes
        // OnUpdate end the totem buff.
        if (theIdentifier == null || buffManager == null) { return true; }
        return buffManager.IsHaveType(theIdentifier, Buff.Type.IceQueen);
    }

    public override void Clear()
    {
        // Returns silently if init did not find the Ability or the game window, so nothing is
        // subtracted.
        if (ability == null || gameWnd == null) { return; }
        ability.CurrentAttack -= GetValue((int)ValueIndex.AttackUp);
        gameWnd.TheFieldUnitWnd.SetLabel(id, ability.CurrentAttack, ability.CurrentHealth);
        if (ability.CurrentAttack > ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.green);
        }
        else if(ability.CurrentAttack < ability.Attack)
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.red);
        }
        else
        {
            gameWnd.TheFieldUnitWnd.SetLabelColor(id, Color.white);
        }
    }
}
