/*
 * Identifies attack up as buff magic carrying its own Buff.Type.
 */
using UnityEngine;

public class IdentifierAttackUp : Identifier 
{
	protected override void SetType()
	{
		type = Type.AttackUp;
		kind = Kind.Magic;
		category = Category.Buff;
        buffType = Buff.Type.AttackUp;
	}

	protected override void AttachChildComponents()
	{
        // No weapon slots are registered, so GetWeaponType returns None for every slot. The buff
        // comes from these two components, added after AimerMagic and ConductMagic.
        gameObject.AddComponent <AbilityAttackUp>();

		gameObject.AddComponent<MagicAttackUp>();
	}
	
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierAttackUp_GetNameTextType;
    }
    
    protected override TextType GetExplanationTextType()
    {
        return TextType.IdentifierAttackUp_GetExplanationTextType;
    }
}
