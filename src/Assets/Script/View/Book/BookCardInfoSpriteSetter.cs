/// <summary>
/// Sets NGUI sprite names, tints, visibility and positions for the icons on a book card's info
/// panel, based on a card's Identifier and Ability. Names come either from fixed constants or from
/// a prefix joined with an enum value's name, so the atlas needs one sprite for each enum value
/// that reaches those methods. SetSprite does the shared name-and-color write, and SetActiveSprite
/// the null-checked show or hide used by the buff and attack-range icons.
/// </summary>
public class BookCardInfoSpriteSetter
{
    private const string SpriteNameSword = "GameCardSword";
    private const string SpriteNameBow = "GameCardBow";
    private const string SpriteNameRarityPrefix = "GameCardRarity";
    private const string SpriteNameCategoryPrefix = "GameCardCategory";
    private const string SpriteNameGameIconDurationWhite = "GameIconDurationWhite";
    private const string SpriteNameGameIconBuffWhite = "GameIconBuffWhite";
    /// <summary>
    /// Buff icon tints as RGB in the 0..1 range: red for buff types from Locate onward, green for
    /// those before it.
    /// </summary>
    private UnityEngine.Color colorRed = new UnityEngine.Color(0.8745f, 0.2392f, 0.2313f);
    private UnityEngine.Color colorGreen = new UnityEngine.Color(0.1882f, 0.9216f, 0.0f);

    public void SetBuffSprite(UISprite sprite, Identifier identifier, bool active)
    {
        if (sprite == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // When active is false the sprite keeps its old name and color and is only hidden.
        if (active)
        {
            // Tested first, so the duration range takes precedence over the green/red split; both
            // tests rely on enum declaration order.
            if (Identifier.BuffType.GhostShip < identifier.TheBuffType && identifier.TheBuffType < Identifier.BuffType.BrokenAndEmpty)
            {
                this.SetSprite(sprite, SpriteNameGameIconDurationWhite, UnityEngine.Color.white);
            }
            else if (identifier.TheBuffType < Identifier.BuffType.Locate)
            {
                this.SetSprite(sprite, SpriteNameGameIconBuffWhite, colorGreen);
            }
            else
            {
                this.SetSprite(sprite, SpriteNameGameIconBuffWhite, colorRed);
            }
        }

        this.SetActiveSprite(sprite, active);
    }

    private void SetSprite(UISprite sprite, string spriteName, UnityEngine.Color color)
    {
        sprite.spriteName = spriteName;
        sprite.color = color;
    }

    public void SetActiveSprite(UISprite sprite, bool active)
    {
        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.gameObject.SetActive(active);
    }

    public void SetAttackRangeSprite(UISprite sprite, Ability ability)
    {
        if (ability == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 원거리
        int attackRange = ability.AttackRange;
        if (attackRange == 1)
        {
            this.SetSprite(sprite, SpriteNameSword, UnityEngine.Color.white);
        }
        else if (attackRange == 2)
        {
            this.SetSprite(sprite, SpriteNameBow, UnityEngine.Color.white);
        }

        // Convert.ToBoolean is true for any nonzero int, so only range 0 hides the icon.
        this.SetActiveSprite(sprite, System.Convert.ToBoolean(attackRange));
    }

    public void SetRaritySprite(UISprite sprite, Ability ability)
    {
        if (ability == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // For example, Rarity.Rare gives "GameCardRarityRare".
        sprite.spriteName = SpriteNameRarityPrefix + ability.TheRarity.ToString();
    }

    public void SetCategorySprite(UISprite sprite, Identifier identifier)
    {
        if (identifier == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // None hides the sprite and returns; no branch in this method sets it active again.
        if (identifier.TheCategory == Identifier.Category.None)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        sprite.spriteName = SpriteNameCategoryPrefix + identifier.TheCategory.ToString();
    }

    public void SetBuffPosition(UISprite sprite, Identifier identifier, UnityEngine.Vector3 position, int line)
    {
        if (sprite == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheKind == Identifier.Kind.Unit)
        {
            sprite.transform.localPosition = position + (UnityEngine.Vector3.up * 42.0f * line);
        }
        else
        {
            sprite.transform.localPosition = position + (UnityEngine.Vector3.up * 42.0f * 2);
        }
    }
}
