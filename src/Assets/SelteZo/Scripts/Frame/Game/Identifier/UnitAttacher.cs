/*
 * Clones team-mark and shadow prefabs from the prototype set in Init and parents them under a
 * given transform, but only for the Unit kind. AttachTeamMark picks the mark type from the team,
 * places the mark slightly above the parent's origin, and gives its Roll component to the Acting
 * of the nearest Ability at or above the parent. AttachShadow returns the placed shadow, or null
 * on any failure. Init must be called before either attach method.
 */
using UnityEngine;

public class UnitAttacher
{
    private PrefabPrototypeIdentifier prefabPrototype = null;

    public void Init(PrefabPrototypeIdentifier thePrefabPrototype)
    {
        prefabPrototype = thePrefabPrototype;
    }

    public void AttachTeamMark(Transform theParent, Identifier.Team team, Identifier.Kind kind)
    {
        if (prefabPrototype == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (theParent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Non-Unit kinds get no mark and log nothing.
        if (kind != Identifier.Kind.Unit) return;

        // Teams other than My or Opponent ask for Type.None; a null clone ends the call.
        GameObject teamMark = prefabPrototype.Clone(GetTeamMarkType(team));
        if (teamMark == null) return;

        // Setting parent keeps the world position, so localPosition is set afterward to place the
        // mark relative to the parent.
        teamMark.transform.parent = theParent;
        // At 0.05 local y, the mark sits just above the shadow at 0.04.
        teamMark.transform.localPosition = new Vector3(0, 0.05f, 0);

        SetAbilityActingRoll(theParent, teamMark);
    }


    private Identifier.Type GetTeamMarkType(Identifier.Team team)
    {
        if (team == Identifier.Team.My)
        {
            return Identifier.Type.MarkMyTeam;
        }
        else if (team == Identifier.Team.Opponent)
        {
            return Identifier.Type.MarkOpponentTeam;
        }
        else
        {
            return Identifier.Type.None;
        }
    }

    private void SetAbilityActingRoll(Transform theParent, GameObject child)
    {
        if (theParent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (child == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Roll roll = child.GetComponent<Roll>();
        if (roll == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // GetComponentInParent searches theParent itself and then its ancestors.
        Ability ability = theParent.GetComponentInParent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Hands the mark's Roll to the Ability so it can switch the spin on and off.
        ability.Acting.TheRoll = roll;
    }

    public GameObject AttachShadow(Transform theParent, Identifier.Kind kind)
    {
        if (prefabPrototype == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        if (theParent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        if (kind != Identifier.Kind.Unit) return null;

        GameObject shadow = prefabPrototype.Clone(Identifier.Type.Shadow);
        if (shadow == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        shadow.transform.parent = theParent;
        // At 0.04 local y, the shadow sits just below the team mark at 0.05.
        shadow.transform.localPosition = new Vector3(0, 0.04f, 0);

        return shadow;
    }
}
