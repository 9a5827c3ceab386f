/*
 * Defines a summoned offense totem that counts as a token and records which instance owns it.
 * SetType tags it as a Summon-category unit. Its only weapon mapping is the skill explosion, which
 * uses IgnoreBuffNotDamageText. AttachComponents adds the animator, action, ability, aiming and
 * skill components itself.
 */
using UnityEngine;

public class IdentifierOffenseTotem : Identifier {
	// 持ち主のInstance ID
	private int ownerId = -1;

	public IdentifierOffenseTotem()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.OffenseTotem;
		this.kind = Identifier.Kind.Unit;
		this.category = Identifier.Category.Summon;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.IgnoreBuffNotDamageText);
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AnimatorUnit>();
		this.gameObject.AddComponent<ActionManager>();
		this.gameObject.AddComponent<DamageAction>();
		this.gameObject.AddComponent<DieAction>();
		this.gameObject.AddComponent<AbilityOffenseTotem>();
		this.gameObject.AddComponent<AimerUnit>();
		this.gameObject.AddComponent<SkillOffenseTotem>();
		this.gameObject.AddComponent<PositionCorrector>();
		// AnimationEventSound goes through UtilManager.AddChildComponent with the name "Object"
		// and this transform, not through AddComponent on this game object.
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
		return TextType.IdentifierOffenseTotem_GetNameTextType;
	}
}
