/*
 * Displays one card in the rotation shop. The Set methods route each child label and sprite of the
 * card object to cardLabelSetter or cardSpriteSetter, with separate unit and magic paths. For
 * magic cards, DestroyMagicNotUse hides the children that only units use. FragmentValue carries
 * the card's fragment price from RotationItemSetter, which fills it when the card is built and
 * reads it back when a purchase is attempted.
 */
using UnityEngine;

public class RotationCardItem : CardItem
{
    /// <summary>
    /// Price in fragments for this card. It is looked up by rarity in
    /// RotationItemSetter.SetRotationItem and compared against the player's fragments in
    /// BuyRotationCard.
    /// </summary>
    private int fragmentValue;

    public int FragmentValue
    {
        get
        {
            return fragmentValue;
        }

        set
        {
            fragmentValue = value;
        }
    }

    /// <summary>
    /// Left empty so that no extra setup runs when the base Init calls this.
    /// </summary>
    protected override void OnInit()
    {

    }

    #region Set
    /// <summary>
    /// Unit cards fill all six labels. Each child is found by the enum member's name, so the card
    /// prefab's child objects must be named exactly LabelTitle, LabelMana, and so on. If no label
    /// setter is assigned, nothing is changed.
    /// </summary>
    public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardLabelSetter == null)
        {
            return;
        }

        cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
        cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
        cardLabelSetter.SetAttackLabel(GetLabel(item, Label.LabelAttack.ToString()), ability);
        cardLabelSetter.SetHealthLabel(GetLabel(item, Label.LabelHealth.ToString()), ability);
        cardLabelSetter.SetMoveRangeLabel(GetLabel(item, Label.LabelMoveRange.ToString()), ability);
        cardLabelSetter.SetExplanationLabel(GetLabel(item, Label.LabelExplanation.ToString()), ability);
    }

    /// <summary>
    /// Magic cards fill only the title, mana and explanation labels. Their attack, health and
    /// move-range labels are hidden by DestroyMagicNotUse instead.
    /// </summary>
    public override void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardLabelSetter == null)
        {
            return;
        }

        cardLabelSetter.SetTitleLabel(GetLabel(item, Label.LabelTitle.ToString()), item.name, identifier, ability);
        cardLabelSetter.SetManaLabel(GetLabel(item, Label.LabelMana.ToString()), identifier, ability);
        cardLabelSetter.SetExplanationLabel(GetLabel(item, Label.LabelExplanation.ToString()), ability);
    }

    /// <summary>
    /// The category sprite also receives the explanation label. The mana sprite always uses the
    /// fixed sprite name "GameMana", whatever the card is.
    /// </summary>
    public override void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardSpriteSetter == null)
        {
            return;
        }

        cardSpriteSetter.SetIllustrationSprite(GetSprite(item, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
        cardSpriteSetter.SetAttackRangeSprite(GetSprite(item, Sprite.SpriteAttackRange.ToString()), ability);
        cardSpriteSetter.SetRaritySprite(GetSprite(item, Sprite.SpriteRarity.ToString()), ability);
        cardSpriteSetter.SetCategorySprite(GetSprite(item, Sprite.SpriteCategory.ToString()), identifier, GetLabel(item, Label.LabelExplanation.ToString()));
        cardSpriteSetter.SetMoveSprite(GetSprite(item, Sprite.SpriteMove.ToString()), ability);
        cardSpriteSetter.SetManaSprite(GetSprite(item, Sprite.SpriteMana.ToString()), identifier, "GameMana");
    }

    /// <summary>
    /// Same as the unit path, but without the attack-range and move sprites, which magic cards do
    /// not show.
    /// </summary>
    protected override void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if (cardSpriteSetter == null)
        {
            return;
        }

        cardSpriteSetter.SetIllustrationSprite(GetSprite(item, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
        cardSpriteSetter.SetRaritySprite(GetSprite(item, Sprite.SpriteRarity.ToString()), ability);
        cardSpriteSetter.SetCategorySprite(GetSprite(item, Sprite.SpriteCategory.ToString()), identifier, GetLabel(item, Label.LabelExplanation.ToString()));
        cardSpriteSetter.SetManaSprite(GetSprite(item, Sprite.SpriteMana.ToString()), identifier, "GameMana");
    }
    #endregion

    #region Destroy
    /// <summary>
    /// Despite its name, this deactivates the unit-only children rather than destroying them. It
    /// does nothing unless kind is Magic.
    /// </summary>
    protected override void DestroyMagicNotUse(GameObject item, Identifier.Kind kind)
    {
        if (Identifier.Kind.Magic != kind)
        {
            return;
        }

        ActiveGameObject(item, Sprite.SpriteAttackRange.ToString(), false);
        ActiveGameObject(item, Sprite.SpriteMove.ToString(), false);
        ActiveGameObject(item, Label.LabelAttack.ToString(), false);
        ActiveGameObject(item, Label.LabelHealth.ToString(), false);
        ActiveGameObject(item, Label.LabelMoveRange.ToString(), false);
    }

    /// <summary>
    /// Looks up a direct child of item by name and sets its active state. A missing item logs error
    /// code 1 and a missing child logs code 2; in both cases the method returns without changing
    /// anything.
    /// </summary>
    private void ActiveGameObject(GameObject item, string name, bool active)
    {
        if (item == null)
        {
            // item == null
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Transform child = item.transform.FindChild(name);
        if (child == null)
        {
            // child == null
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        child.gameObject.SetActive(active);
    }
    #endregion

}
