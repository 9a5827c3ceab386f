/*
 * This card variant is for items, which show a title, an item explanation, an illustration and a
 * category but no rarity, mana, move or attack range. OnInit adds an AtlasManager lookup after the
 * base setup. SetSpriteItem takes the Item data directly and is not reached from Load, which only
 * sets the frame for item kinds.
 */
using UnityEngine;

public class CardItemItem : CardItem 
{
	private AtlasManager atlasManager;

	protected override void OnInit()
	{
		base.OnInit();
		atlasManager = UtilManager.Instance.FindComponent<AtlasManager>("AtlasManager");
		if(null == atlasManager)
		{
			CLog.Instance.ErrorLog();
			return;
		}
	}

	public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == identifier)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		// Item text comes from the Item component on the identifier, not from the ability; without
		// that component nothing is written.
		Item theItem = identifier.GetComponent<Item>();
		if(null == theItem)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		// Every label is cleared first so no text from another layout remains; then the entity
		// level label is hidden.
		cardLabelSetter.ClearAllLabel(item, false);
	    cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
	    cardLabelSetter.SetItemExplanationLabel(GetLabel(item, Label.LabelExplanation.ToString()), theItem);
	    cardLabelSetter.SetActiveLabel(GetLabel(item, Label.LabelEntityLevel.ToString()), false);
	}

	public void SetSpriteItem(GameObject theGameobject, Identifier identifier, Item item)
	{
		if(null == cardSpriteSetter)
	    {
	    	return;
	    }
		// The base frame picker chooses GameCardItem when the identifier's kind is Item.
		SetCardSprite(theGameobject, identifier);
		SetActiveSprite(GetSprite(theGameobject, Sprite.SpriteRarity.ToString()), false);
	    SetActiveSprite(GetSprite(theGameobject, Sprite.SpriteMana.ToString()), false);
	    SetActiveSprite(GetSprite(theGameobject, Sprite.SpriteMove.ToString()), false);
	    SetActiveSprite(GetSprite(theGameobject, Sprite.SpriteAttackRange.ToString()), false);
	    cardSpriteSetter.SetIllustrationSprite(GetSprite(theGameobject, Sprite.SpriteIllustration.ToString()), identifier, item.Illustration, item.IllustrationSpriteName);
	    cardSpriteSetter.SetCategorySprite(GetSprite(theGameobject, Sprite.SpriteCategory.ToString()), identifier, GetLabel(theGameobject, Label.LabelExplanation.ToString()));
	}

	/// <summary>
	/// A missing child arrives as null and is simply skipped.
	/// </summary>
	private void SetActiveSprite(UISprite sprite, bool active)
	{
		if(null == sprite)
		{
			return;
		}
		sprite.gameObject.SetActive(active);
	}
}
