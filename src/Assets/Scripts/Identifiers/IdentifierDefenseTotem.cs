/*
 * Defines the DefenseTotem, a token unit that records an owner id; unlike the other identifiers
 * here it overrides AttachComponents and builds its whole component set itself instead of adding
 * child components.
 */
using UnityEngine;

public class IdentifierDefenseTotem : Identifier
{
    /// <summary>
    /// Holds -1 until SetOwnerId is called, so GetOwnerId returns -1 for a totem whose owner was
    /// never set.
    /// </summary>
    private int ownerId = -1;

    public IdentifierDefenseTotem()
    {
    }

	protected override void SetType()
	{
		type = Type.DefenseTotem;
		kind = Kind.Unit;
		category = Category.Attack;
	}

	protected override void SetWeaponType()
	{
		// The only weapon entry sits under SkillExplosion01; no Normal01 weapon is registered.
		weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	protected override void AttachComponents()
	{
		gameObject.AddComponent<AnimatorUnit>();
		gameObject.AddComponent<ActionManager>();
		gameObject.AddComponent<DamageAction>();
		gameObject.AddComponent<DieAction>();
		gameObject.AddComponent<AbilityDefenseTotem>();
		gameObject.AddComponent<AimerUnit>();
		gameObject.AddComponent<SkillDefenseTotem>();
		gameObject.AddComponent<PositionCorrector>();
		// The sound component goes through UtilManager's AddChildComponent with the name "Object"
		// and this transform, not straight onto this GameObject.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", transform);
	}

	public override bool IsToken()
	{
		return true;
	}

	public override int GetOwnerId()
	{
		return ownerId;
	}

	public override void SetOwnerId(int theOwnerId)
	{
		ownerId = theOwnerId;
	}

	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierDefenseTotem_GetNameTextType;
	}
}
