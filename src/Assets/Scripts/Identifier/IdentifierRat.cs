/*
 * Defines the Rat as a summoned token unit with a Warrior normal attack. Its only child component
 * is the ability.
 */
using UnityEngine;

public class IdentifierRat : Identifier {
	public IdentifierRat()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Rat;
		this.kind = Identifier.Kind.Unit;
		// illustrationType points at Rats, so the Rat is tied to the Rats card's type instead of
		// its own.
		this.illustrationType = Identifier.Type.Rats;
		this.category = Identifier.Category.Summon;
	}

	protected override void SetWeaponType()
	{
		this.weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}

	// トークンならtrue
	public override bool IsToken()
	{
		return true;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityRat>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRat_GetNameTextType;
	}
}
