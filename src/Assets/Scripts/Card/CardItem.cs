/*
 * Fills a card's UI from game data and tracks how many copies the card stands for. Init looks up
 * four scene helpers and then runs OnInit, which caches the duplication badge and the skill
 * cartoon. Load needs those helpers: it fetches the card's identifier and ability, then calls the
 * unit or magic label and sprite steps, which subclasses override to show less. Child UI elements
 * are found by the names of the Sprite and Label enum members, so renaming a child or a member
 * breaks its lookup. Quantity changes drive the badge and a grey tint, and two static comparers
 * order cards by mana and then by name.
 */
using UnityEngine;
using System;

public class CardItem : MonoBehaviour 
{
	/// <summary>
	/// Each member's name, through ToString, is the name of a child sprite under the card; for
	/// example, SpriteRarity finds a child called "SpriteRarity".
	/// </summary>
	public enum Sprite
	{
		SpriteIllustration = 0,
		SpriteTitle,
		SpriteAttackRange,
		SpriteRarity,
		SpriteCategory,
		SpriteMana,
		SpriteMove,
		SpriteEntityLevel,
		SpriteNew,
	}

	/// <summary>
	/// As with Sprite, each member name is the name of a child label under the card.
	/// </summary>
	public enum Label
	{
		LabelTitle = 0,
		LabelAttack,
		LabelHealth,
		LabelMoveRange,
		LabelMana,
		LabelExplanation,
		LabelTypeNumber,
		LabelEntityLevel,
	}

	/// <summary>
	/// These are the duplication badge and its label, as paths under the card's transform; OnInit
	/// caches them so SetQuantity can show the xN copy count.
	/// </summary>
	protected const string SpriteNameDuplication = "SpriteDuplication";
	protected const string LabelNameDuplication = "SpriteDuplication/Label";
	/// <summary>
	/// SetCardSprite passes one of these frame sprite names to the sprite setter, chosen by card
	/// kind.
	/// </summary>
	protected const string SpriteNameUnit = "GameCardUnit";
	protected const string SpriteNameMagic = "GameCardMagic";
	protected const string SpriteNameItem = "GameCardItem";
	protected const string SpriteNameUnitMana = "GameMana";
	protected const string SpriteNameMagicMana = "GameMana";
	protected const string GameObjectNameCardItem = "CardItem(Clone)";
	
	protected CardLabelSetter cardLabelSetter;
	protected CardSpriteSetter cardSpriteSetter;
	protected CardInfoManager cardInfoManager;
	protected StageManager stageManager;
	
	/// <summary>
	/// This is copied from the ability at the end of a successful Load, and both comparers read it,
	/// so a card whose Load stopped early sorts by its previous value, which is 0 by default.
	/// </summary>
	protected int mana;
	protected Identifier.Type type;
	protected Identifier.Kind kind;
	/// <summary>
	/// This is the number of copies the card stands for, and only SetQuantity writes it.
	/// </summary>
	protected int quantity;
	protected UISprite sprite;
	protected UILabel label;
	protected int id;
	protected Ability.Rarity rarity = Ability.Rarity.Common;
	protected string cardName = string.Empty;
	protected SkillCartoonItem skillCartoon;

	/// <summary>
	/// This is the highlight effect for a new card; SetNewSprite creates it once and destroys it
	/// when the highlight is turned off.
	/// </summary>
	private Effect effectNew;

	public Identifier.Type TheType
    {
        get { return type; }
        set { type = value; }
    }
	
	public Identifier.Kind TheKind
	{
		get { return kind; }
		set { kind = value; }
	}
	
	public int TheId
    {
        get { return id; }
        set { id = value; }
    }

    public string TheCardName
    {
        get { return cardName; }
    }
	
	public Ability.Rarity TheRarity
	{
		get { return rarity; }
	}
	
	/// <summary>
	/// Each lookup stops at the first missing helper and logs codes 1 to 4. OnInit then never runs,
	/// which leaves the badge fields null, so SetQuantity does nothing.
	/// </summary>
	public void Init()
	{
		cardLabelSetter = UtilManager.Instance.FindComponent<CardLabelSetter>("CardLabelSetter");
		if(null == cardLabelSetter)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		cardSpriteSetter = UtilManager.Instance.FindComponent<CardSpriteSetter>("CardSpriteSetter");
		if(null == cardSpriteSetter)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		cardInfoManager = UtilManager.Instance.FindComponent<CardInfoManager>("CardInfoManager");
		if(null == cardInfoManager)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}
		stageManager = UtilManager.Instance.FindComponent<StageManager>("StageManager");
		if(null == stageManager)
		{
			CLog.Instance.ErrorLog(4);
			return;
		}
		
		OnInit();
	}
	
	/// <summary>
	/// This is a hook for subclasses, which call it first and then fetch their own helpers.
	/// GetComponentInChildren with true also finds an inactive skill cartoon.
	/// </summary>
	protected virtual void OnInit()
	{
		sprite = UtilManager.Instance.GetChild<UISprite>(SpriteNameDuplication, transform);
		label = UtilManager.Instance.GetChild<UILabel>(LabelNameDuplication, transform);
		skillCartoon = GetComponentInChildren<SkillCartoonItem>(true);
		if(null == skillCartoon)
		{
			return;
		}
	}

	/// <summary>
	/// This needs Init to have found the CardInfoManager. The type is stored before the lookups,
	/// but name, kind, rarity and mana update only as far as the lookups succeed. Cards of the Item
	/// kind get only their frame sprite here, though their quantity is still applied.
	/// </summary>
	public void Load(Identifier.Type theType, int theQuantity)
	{
		if(null == cardInfoManager)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		type = theType;
		Identifier identifier = cardInfoManager.GetIdentifier(theType);
		if(null == identifier)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}
		cardName = identifier.GetName();
		kind = identifier.TheKind;
		
		Ability ability = cardInfoManager.GetAbility(identifier.TheType);
		if(null == ability)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}
		rarity = ability.TheRarity;

		SetCardSprite(gameObject, identifier);
		if(Identifier.Kind.Unit == identifier.TheKind)
		{
			SetLabelUnit(gameObject, identifier, ability);
			SetSpriteUnit(gameObject, identifier, ability);
		}
		else if (Identifier.Kind.Magic == identifier.TheKind)
		{
			// Magic cards first lose their unit-only children, so the magic setters below see only
			// the elements they fill.
			DestroyMagicNotUse(gameObject, identifier.TheKind);
			SetLabelMagic(gameObject, identifier, ability);
			SetSpriteMagic(gameObject, identifier, ability);
		}
		SetQuantity(theQuantity);
		
		mana = ability.Mana;
	}
	
	/// <summary>
	/// The frame sprite is picked by kind; a kind other than unit, magic or item gets no frame.
	/// </summary>
	protected virtual void SetCardSprite(GameObject item, Identifier identifier)
	{
		if(null == cardSpriteSetter || null == identifier)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		if(Identifier.Kind.Unit == identifier.TheKind)
		{
			cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameUnit);
		}
		else if (Identifier.Kind.Magic == identifier.TheKind)
		{
			cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameMagic);
		}
		else if(Identifier.Kind.Item == identifier.TheKind)
		{
			cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameItem);
		}
	}
	
	/// <summary>
	/// This is virtual so smaller card layouts can fill fewer labels. Each label is found by its
	/// enum name, and a missing child reaches the setter as null.
	/// </summary>
	public virtual void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
	{
	    if(null == cardLabelSetter)
	    {
	    	return;
	    }
	    cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
	    cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
	    cardLabelSetter.SetAttackLabel(GetLabel(item, Label.LabelAttack.ToString()), ability);
	    cardLabelSetter.SetHealthLabel(GetLabel(item, Label.LabelHealth.ToString()), ability);
	    cardLabelSetter.SetMoveRangeLabel(GetLabel(item, Label.LabelMoveRange.ToString()), ability);
	    cardLabelSetter.SetExplanationLabel(GetLabel(item, Label.LabelExplanation.ToString()), ability);
	    cardLabelSetter.SetEntityLabel(GetLabel(item, Label.LabelEntityLevel.ToString()), identifier);
	}
	
	/// <summary>
	/// This returns null when the parent is null, which is logged, or when the child is missing,
	/// which is not logged; callers pass the result straight on.
	/// </summary>
	protected UILabel GetLabel(GameObject parent, string child)
	{
		if(null == parent)
		{
			CLog.Instance.ErrorLog();
			return null;
		}
		UILabel theLabel = UtilManager.Instance.GetChild<UILabel>(child, parent.transform);
		if(null == theLabel)
		{
			return null;
		}
		
		return theLabel;
	}

	/// <summary>
	/// Magic cards have no attack, health or move labels, so only title, mana, explanation and
	/// entity level are set.
	/// </summary>
	public virtual void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardLabelSetter)
	    {
	    	return;
	    }
		cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
	    cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
	    cardLabelSetter.SetExplanationLabel(GetLabel(item, Label.LabelExplanation.ToString()), ability);
	    cardLabelSetter.SetEntityLabel(GetLabel(item, Label.LabelEntityLevel.ToString()), identifier);
	}
	
	public virtual void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardSpriteSetter)
	    {
	    	return;
	    }
		cardSpriteSetter.SetIllustrationSprite(GetSprite(item, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
	    cardSpriteSetter.SetAttackRangeSprite(GetSprite(item, Sprite.SpriteAttackRange.ToString()), ability);
	    cardSpriteSetter.SetRaritySprite(GetSprite(item, Sprite.SpriteRarity.ToString()), ability);
	    cardSpriteSetter.SetCategorySprite(GetSprite(item, Sprite.SpriteCategory.ToString()), identifier, GetLabel(item, Label.LabelExplanation.ToString()));
	    cardSpriteSetter.SetMoveSprite(GetSprite(item, Sprite.SpriteMove.ToString()), ability);
	    // Unit and magic cards both pass the mana sprite name GameMana.
	    cardSpriteSetter.SetManaSprite(GetSprite(item, Sprite.SpriteMana.ToString()), identifier, SpriteNameUnitMana);
		cardSpriteSetter.SetSpriteEntityLevel(GetSprite(item, Sprite.SpriteEntityLevel.ToString()), identifier);
	}
	
	/// <summary>
	/// This behaves like GetLabel: null for a null parent (logged) or a missing child (not logged).
	/// </summary>
	protected UISprite GetSprite(GameObject parent, string child)
	{
		if(null == parent)
		{
			CLog.Instance.ErrorLog();
			return null;
		}
		UISprite theSprite = UtilManager.Instance.GetChild<UISprite>(child, parent.transform);
		if(null == theSprite)
		{
			return null;
		}
		
		return theSprite;
	}
	
	protected virtual void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
	{
		if(null == cardSpriteSetter)
	    {
	    	return;
	    }
	    cardSpriteSetter.SetIllustrationSprite(GetSprite(item, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
	    cardSpriteSetter.SetRaritySprite(GetSprite(item, Sprite.SpriteRarity.ToString()), ability);
	    cardSpriteSetter.SetCategorySprite(GetSprite(item, Sprite.SpriteCategory.ToString()), identifier, GetLabel(item, Label.LabelExplanation.ToString()));
	    cardSpriteSetter.SetManaSprite(GetSprite(item, Sprite.SpriteMana.ToString()), identifier, SpriteNameMagicMana);
		cardSpriteSetter.SetSpriteEntityLevel(GetSprite(item, Sprite.SpriteEntityLevel.ToString()), identifier);
	}
	
	/// <summary>
	/// This removes the attack range, move, attack, health and move range children from magic
	/// cards, and leaves any other kind untouched. Unity destroys them at the end of the frame, not
	/// at once.
	/// </summary>
	protected virtual void DestroyMagicNotUse(GameObject item, Identifier.Kind kind)
	{
		if(Identifier.Kind.Magic != kind)
		{
			 return;
		}
		
		DestroyGameObject(item, Sprite.SpriteAttackRange.ToString());
		DestroyGameObject(item, Sprite.SpriteMove.ToString());
		DestroyGameObject(item, Label.LabelAttack.ToString());
		DestroyGameObject(item, Label.LabelHealth.ToString());
		DestroyGameObject(item, Label.LabelMoveRange.ToString());
	}
	
	/// <summary>
	/// FindChild searches by name or path under item only; a missing child is logged with code 2
	/// and skipped.
	/// </summary>
	protected void DestroyGameObject(GameObject item, string name)
	{
		if(null == item)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}
		
    	Transform theObject = item.transform.FindChild(name);
    	if(null == theObject)
    	{
    		CLog.Instance.ErrorLog(2);
    		return;
    	}
    	Destroy(theObject.gameObject);
	}

	/// <summary>
	/// This rewrites only the mana label from the changed ability; the stored mana used for sorting
	/// keeps its loaded value.
	/// </summary>
	public virtual void ChangeMana(Ability ability)
	{
		if(null == cardLabelSetter)
	    {
	    	return;
	    }
		cardLabelSetter.SetChangeManaLabel(GetLabel(gameObject, Label.LabelMana.ToString()), ability);
	}

	//오름차순
	public static int SortRising(Transform s1, Transform s2)
	{
		// This compares transforms whose children hold CardItems. Transforms without one sort
		// last, then lower mana comes first, then card names are ordered by string.Compare. For
		// example, mana 2 against mana 5 returns -1, so the mana 2 card comes first.
		CardItem item1 = s1.GetComponentInChildren<CardItem>();
		CardItem item2 = s2.GetComponentInChildren<CardItem>();

		// The null checks come first so a transform without a CardItem never reaches the mana
		// reads.
		if (null == item1 && null != item2)
		{
			return 1;
		}
		else if (null != item1 && null == item2)
		{
			return -1;
		}
		else if (null == item1 && null == item2)
		{
			return 0;
		}

		if (item1.mana > item2.mana)
		{
			return 1;
		}
		else if (item1.mana < item2.mana)
		{
			return -1;
		}
		else if (item1.mana == item2.mana)
		{
			//정렬 알고리즘이 오름차순인 경우 기존 아이템이 크고, 이후 아이템이 작을 경우 1을 리턴 2가 크면 -1
			return string.Compare(item1.cardName.ToString(), item2.cardName.ToString());
		}
		return 0;
	}

	//코스트 내림차순
	public static int SortHighMana(CardItem s1, CardItem s2)
	{
		// This compares CardItems directly: nulls sort last, higher mana comes first, and equal
		// mana is ordered by name ascending. For example, mana 5 against mana 2 returns -1, so the
		// mana 5 card comes first; two mana 3 cards named B and A give a positive value, so A
		// comes first.
		if (null == s1 && null != s2)
		{
			return 1;
		}
		else if (null != s1 && null == s2)
		{
			return -1;
		}
		else if (null == s1 && null == s2)
		{
			return 0;
		}

		if (s1.mana > s2.mana)
		{
			return -1;
		}
		else if (s1.mana < s2.mana)
		{
			return 1;
		}
		else if (s1.mana == s2.mana)
		{
			//정렬 알고리즘이 오름차순인 경우 새로운 아이템이 크고, 이전 아이템이 작으면 1으리턴 //2가 크면 -1
			return string.Compare(s1.cardName.ToString(), s2.cardName.ToString());
		}
		return 0;
	}
	
	/// <summary>
	/// The count is stored only when OnInit found both badge parts; otherwise the call is ignored
	/// and quantity keeps its old value. A count below 2 hides the badge: 1 hides it, while 3 shows
	/// "x3".
	/// </summary>
	public void SetQuantity(int theQuantity)
	{
		if(null == sprite || null == label)
		{
			return;
		}
		quantity = theQuantity;
		
		if(quantity < 2)
		{
			sprite.gameObject.SetActive(false);
			return;
		}
		sprite.gameObject.SetActive(true);
		label.text = string.Format("x{0}", quantity);
	}
	
	/// <summary>
	/// Full colour is restored before counting up, which undoes the grey that OutOneQuantity
	/// applies at zero.
	/// </summary>
	public void AddOneQuantity()
	{
		SetColor(Color.white);
		SetQuantity(quantity+1);
	}
	
	/// <summary>
	/// This counts down and greys the card once the count reaches 0 or lower; going from 1 to 0
	/// both hides the badge and tints the card dark grey.
	/// </summary>
	public void OutOneQuantity()
	{
		SetQuantity(quantity-1);
		if(quantity > 0)
		{
			return;
		}
		SetColor(new Color(0.3f, 0.3f, 0.3f, 1.0f));
	}
	
	/// <summary>
	/// This tints the card root and each direct child through the setters. The button's default,
	/// hover and pressed colours are set as well, so interaction keeps the same tint. Without a
	/// UIButton the call logs and stops before any children are tinted.
	/// </summary>
	public void SetColor(Color color)
	{
		if(null == cardLabelSetter || null == cardSpriteSetter)
		{
			return;
		}
		cardSpriteSetter.SetColorSprite(gameObject, color);
		var theButton = GetComponent<UIButton>();
		if(null == theButton)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		theButton.defaultColor = color;
		theButton.hover = color;
		theButton.pressed = color;

		foreach (Transform child in transform)
		{
			cardSpriteSetter.SetColorSprite(child.gameObject, color);
			cardLabelSetter.SetColorLabel(child.gameObject, color);
		}
	}

	public int GetQuantity()
	{
		return quantity;
	}

	/// <summary>
	/// This is true exactly when SetQuantity shows the duplication badge.
	/// </summary>
	public bool IsTwoMore()
	{
		if(quantity > 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// This uses both setters without a null check, so it depends on Init having succeeded.
	/// </summary>
	public void SetActiveEntityLevel(bool active)
	{
		cardLabelSetter.SetActiveLabel(GetLabel(gameObject, Label.LabelEntityLevel.ToString()), active);
		cardSpriteSetter.SetActiveSprite(GetSprite(gameObject, Sprite.SpriteEntityLevel.ToString()), active);	
	}

	/// <summary>
	/// This shows or hides the new marker. Turning it on creates the selected effect only if none
	/// is held, so repeated calls keep a single effect; turning it off destroys the held effect.
	/// </summary>
	public void SetNewSprite(bool active)
	{
		cardSpriteSetter.SetActiveSprite(GetSprite(gameObject, Sprite.SpriteNew.ToString()), active);	
        
        if (active)
        {
            if (null == effectNew)
            {
                var theEffectManager = UtilManager.Instance.FindComponent<EffectManager>();
                if (null == theEffectManager)
                {
                    CLog.Instance.ErrorLog();
                    return;
                }

                effectNew = theEffectManager.Create(Effect.Type.UIGameChangeCardSelected, transform, null, true, true);
            }
        }
        else
        {
            if (null != effectNew)
            {
                Destroy(effectNew.gameObject);
            }
        }
	}

	/// <summary>
	/// The cartoon is hidden when the ability is missing or has no skill cartoons; otherwise the
	/// ability is handed to it. Nothing happens if OnInit found no cartoon or Init did not find the
	/// CardInfoManager.
	/// </summary>
	public void SetSkillCartoon(Identifier.Type theType)
	{
		if(null == skillCartoon ||  null == cardInfoManager)
		{
			return;
		}
		Ability ability = cardInfoManager.GetAbility(theType);
		if(null == ability || ability.SkillCartoonCount == 0)
		{
			skillCartoon.gameObject.SetActive(false);
			return;
		}
		skillCartoon.SetSkillCartoon(ability);
	}
}
