/*
 * This compact card layout shows only the frame, title, mana and illustration. It swaps in small
 * frame sprite names and narrows the label and sprite steps that Load calls. Magic cards keep all
 * their children here because DestroyMagicNotUse is empty, and item kinds get no frame.
 */
using UnityEngine;

public class CardItemSmall : CardItem 
{
	protected const string SpriteNameSmallUnit = "GameCardSmallUnit";
	protected const string SpriteNameSmallMagic = "GameCardSmallMagic";
    
	/// <summary>
	/// Only the title and mana are filled; the other labels of the full card stay as they are.
	/// </summary>
	public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
	{
	    if(null == cardLabelSetter)
	    {
	    	return;
	    }
	    cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
	    cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
	}
	
	/// <summary>
	/// Only unit and magic kinds get a small frame, so any other kind is left without one.
	/// </summary>
	protected override void SetCardSprite(GameObject item, Identifier identifier)
	{
		if(null == cardSpriteSetter || null == identifier)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		if(Identifier.Kind.Unit == identifier.TheKind)
		{
			cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameSmallUnit);
		}
		else if (Identifier.Kind.Magic == identifier.TheKind)
		{
			cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameSmallMagic);
		}
	}
	
	public override void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardLabelSetter)
	    {
	    	return;
	    }
		// The title setter receives the text "LabelTitle" where the unit version passes the
		// object's name.
		cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), Label.LabelTitle.ToString(), identifier, ability);
	    cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
	}
	
	/// <summary>
	/// Both unit and magic small cards set only the illustration.
	/// </summary>
	public override void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardSpriteSetter)
	    {
	    	return;
	    }
	    cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
	}
	
	protected override void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardSpriteSetter)
	    {
	    	return;
	    }
	    cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
	}

	/// <summary>
	/// This is left empty so small magic cards keep their unit-only children.
	/// </summary>
	protected override void DestroyMagicNotUse(GameObject item, Identifier.Kind kind)
	{
	}

	/// <summary>
	/// This performs the same mana label update as the base version.
	/// </summary>
	public override void ChangeMana(Ability ability)
	{
		if(null == cardLabelSetter)
	    {
	    	return;
	    }
		cardLabelSetter.SetChangeManaLabel(GetLabel(gameObject, Label.LabelMana.ToString()), ability);
	}
}
