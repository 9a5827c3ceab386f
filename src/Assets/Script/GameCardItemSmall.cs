/*
 * A small card variant that sets nothing on its labels. For units and magic alike, it sets only
 * the illustration sprite through the base class's cardSpriteSetter.
 */
using UnityEngine;

public class GameCardItemSmall : CardItemSmall {

    protected override void OnInit()
    {
    }
        
    public override void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
    {
    }

    public override void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
    {
    }

    public override void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
    {
        // The sprite is looked up on the item by the SpriteIllustration enum name. Without a
        // setter, the method silently returns.
        if(cardSpriteSetter == null)
        {
            return;   
        }
        cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
    }
        
    protected override void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
    {
        if(cardSpriteSetter == null)
        {
            return;
        }
        cardSpriteSetter.SetIllustrationSprite(GetSprite(item.gameObject, Sprite.SpriteIllustration.ToString()), identifier, ability.Illustration, ability.IllustrationSpriteName);
    }
}
