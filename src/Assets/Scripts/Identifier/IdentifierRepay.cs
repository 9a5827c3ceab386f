/*
 * Defines the Repay card as a Magic-kind Attack tied to the Repay buff type. It adds no weapon
 * mappings. Its child components are the ability, the magic component, a Repay-specific range and
 * the magic explosion range.
 */
using UnityEngine;

public class IdentifierRepay : Identifier {
	public IdentifierRepay()
	{
	}

	protected override void SetType()
	{
		this.type = Identifier.Type.Repay;
		this.kind = Identifier.Kind.Magic;
		this.category = Identifier.Category.Attack;
		this.buffType = Buff.Type.Repay;
	}

	protected override void AttachChildComponents()
	{
		this.gameObject.AddComponent<AbilityRepay>();
		this.gameObject.AddComponent<MagicRepay>();
		this.gameObject.AddComponent<RangeMagicRepay>();
		this.gameObject.AddComponent<RangeMagicExplosion>();
	}

	//--------------
	// ゲーム用
	//--------------
	// 文言取得
	protected override TextType GetNameTextType()
	{
		return TextType.IdentifierRepay_GetNameTextType;
	}

	protected override TextType GetExplanationTextType()
	{
		return TextType.IdentifierRepay_GetExplanationTextType;
	}
}
