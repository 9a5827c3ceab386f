/*
 * Identifies the barracks soldier as a token unit that remembers the id of its owner.
 */
using UnityEngine;

public class IdentifierBarracksSoldier : Identifier 
{
	/// <summary>
	/// Starts at -1 until SetOwnerId stores a value. It is held here because the base accessors
	/// keep nothing.
	/// </summary>
	protected int ownerId = -1;
	
	protected override void SetType()
	{
		type = Type.BarracksSoldier;
		kind = Kind.Unit;
		category = Category.None;
	}
	
	protected override void SetWeaponType()
	{
		weaponTypes.Add(Weapon.Kind.Normal01, Weapon.Type.Warrior);
	}
	
	protected override void AttachChildComponents()
	{
		gameObject.AddComponent<AbilityBarracksSoldier>();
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
	
    /// <summary>
    /// There is no explanation override, so GetExplanation looks up TextType.None.
    /// </summary>
    protected override TextType GetNameTextType()
    {
        return TextType.IdentifierBarracksSoldier_GetNameTextType;
    }
}
