/*
 * Defines the pain-sharing card as a Magic-kind Attack. Skill01 maps to the PainSharing weapon
 * type and SkillExplosion01 to PainSharingExplosion. AttachComponents adds an AimerMagicAcidRain
 * aimer, magic conduct, the ability and the magic component, and no range components.
 */
using UnityEngine;

public class IdentifierPainSharing : Identifier {
	public IdentifierPainSharing()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.PainSharing;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Attack;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Skill01, Weapon.Type.PainSharing);
		this.weaponTypes.Add(Weapon.Kind.SkillExplosion01, Weapon.Type.PainSharingExplosion);
	}

	protected override void AttachComponents()
	{
		this.gameObject.AddComponent<AimerMagicAcidRain>();
		this.gameObject.AddComponent<ConductMagic>();
		this.gameObject.AddComponent<AbilityPainSharing>();
		this.gameObject.AddComponent<MagicPainSharing>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierPainSharing_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierPainSharing_GetExplanationTextType;
	}
}
