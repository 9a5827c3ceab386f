/*
 * Defines the Scarecrow, a summoned token that stores its owner's instance ID and shows
 * ScarecrowDead when it dies. It has one Warrior normal attack, and its only child component is
 * the ability.
 */
using UnityEngine;

public class IdentifierScarecrow : Identifier {
	// 持ち主のInstance ID
	private int ownerId = -1;

	public IdentifierScarecrow()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Scarecrow;
		this.kind = Identifier.Kind.Unit;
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

	// ゲームデータをセット
	public override void SetOwnerId(int theOwnerId)
	{
		this.ownerId = theOwnerId;
	}

	public override int GetOwnerId()
	{
		return this.ownerId;
	}

	public override Effect.Type GetDieEffect()
	{
		return Effect.Type.ScarecrowDead;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityScarecrow>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierScarecrow_GetNameTextType;
	}
}
