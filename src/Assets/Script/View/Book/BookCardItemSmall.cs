/*
 * Small card shown in the book list: it fills in only the title label and picks the small unit or
 * small magic card sprite by kind. It relies on the label and sprite setters and sprite names
 * inherited from CardItemSmall, and returns quietly when the label setter is absent.
 */
using UnityEngine;

public class BookCardItemSmall : CardItemSmall
{
    /// <summary>
    /// Empty override, so no extra setup of its own runs on init.
    /// </summary>
    protected override void OnInit()
    {
    }

    public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
    {
        if (this.cardLabelSetter == null)
        {
            return;
        }

        this.cardLabelSetter.SetTitleLabel(GetLabel(item, CardItem.Label.LabelTitle.ToString()), item.name, identifier, ability);
    }

    protected override void SetCardSprite(GameObject item, Identifier identifier)
    {
        if (this.cardSpriteSetter == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Kinds other than Unit and Magic get no sprite change.
        if (identifier.TheKind == Identifier.Kind.Unit)
        {
            cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameSmallUnit);
        }
        else if (identifier.TheKind == Identifier.Kind.Magic)
        {
            cardSpriteSetter.SetCardSprite(item, identifier, SpriteNameSmallMagic);
        }
    }

    public override void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if (this.cardLabelSetter == null)
        {
            return;
        }

        // Here the title label's own enum name is passed as the second argument, where
        // SetLabelUnit passes item.name.
        this.cardLabelSetter.SetTitleLabel(this.GetLabel(item, CardItem.Label.LabelTitle.ToString()), CardItem.Label.LabelTitle.ToString(), identifier, ability);
    }
}
