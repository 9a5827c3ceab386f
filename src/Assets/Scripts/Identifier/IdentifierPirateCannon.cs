/*
 * Defines the pirate cannon, a summoned token unit that stores its owner's instance ID. It has
 * three weapon mappings. AttachComponents builds its full behaviour set itself, adding an
 * animator, actions for attack, damage, death and rotation, aiming, skill conduct, a birth
 * component, grenade skill ranges and position correction. It has no move action.
 */
using UnityEngine;

public class IdentifierPirateCannon : Identifier {
	// 持ち主のInstance ID
	private int ownerId = -1;

	public IdentifierPirateCannon()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.PirateCannon;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Summon;
	}

	protected override void SetWeaponType()
	{
		// The normal attack gets the cannon's own weapon type. Skill01 and SkillExplosion01 below
		// both map to IgnoreBuffNotDamageText.
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.PirateCannon);
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.IgnoreBuffNotDamageText);
		this.weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AnimatorUnit>();
		this.gameObject.AddComponent<ActionManager>();
		this.gameObject.AddComponent<AttackAction>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<RotateAction>();
		this.gameObject.AddComponent<AbilityPirateCannon>();
		this.gameObject.AddComponent<AimerUnit>();
		this.gameObject.AddComponent<SkillPirateCannon>();
		this.gameObject.AddComponent<SkillAction>();
		this.gameObject.AddComponent<ConductSkill>();
		this.gameObject.AddComponent<BirthPirateCannon>();
		this.gameObject.AddComponent<RangeSkillGrenade>();
		this.gameObject.AddComponent<RangeSkillExplosion>();
		this.gameObject.AddComponent<PositionCorrector>();
		// Attached through UtilManager to the target named "Object" under this transform, instead
		// of with AddComponent on the root.
		MonoSingleton<UtilManager>.Instance.AddChildComponent<AnimationEventSound>("Object", this.transform);
	}

	//--------------
	// ゲーム用
	//--------------
	// トークンならtrue
	public override bool IsToken()
	{
		return true;
	}

	// ゲームデータをセット
	public override void SetOwnerId(int theOwnerId)
	{
		this.ownerId = theOwnerId;
	}

	public override int GetOwnerId()
	{
		return this.ownerId;
	}

	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPirateCannon_GetNameTextType;
	}
}
