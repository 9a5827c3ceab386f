/*
 * Sets the atlas, sprite name, visibility and position of the UISprite widgets that make up a
 * card, from its Identifier and Ability. Init must run first: it looks up AtlasManager,
 * FontManager and UserManager and fills categoryPosition with six positions for the category icon.
 * Most setters load their atlas through LoadAtlas, which returns null instead of throwing when the
 * manager, the loaded object or its UIAtlas is missing. Most public methods log through CLog and
 * return unchanged when a required argument is null. SetSpriteEntityLevel reads level data through
 * the stored UserManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardSpriteSetter : MonoBehaviour
{
    const string SpriteNameSword = "GameCardSword";
    const string SpriteNameBow = "GameCardBow";

    const string SpriteNameRarityPrefix = "GameCardRarity";
    const string SpriteNameCategoryPrefix = "GameCardCategory";

    const string SpriteNameMove = "GameCardMove";

    const string SpriteNameGameCardSkillLevel01 = "GameCardSkillLevel01";
    const string SpriteNameGameCardSkillLevel02 = "GameCardSkillLevel02";

    AtlasManager atlasManager;
    FontManager fontManager;
    UserManager userManager;

    /// <summary>
    /// Local positions for the category icon, indexed by the line count of the category label in
    /// SetCategorySprite. x stays at -163 and y rises with each extra line.
    /// </summary>
    List<Vector3> categoryPosition = new List<Vector3>();

    public void Init()
    {
        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        fontManager = MonoSingleton<UtilManager>.Instance.FindComponent<FontManager>("FontManager");
        if (fontManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        categoryPosition.Add(new Vector3(-163f, -185f, 0f));
        categoryPosition.Add(new Vector3(-163f, -175f, 0f));
        categoryPosition.Add(new Vector3(-163f, -160f, 0f));
        categoryPosition.Add(new Vector3(-163f, -147.5f, 0f));
        categoryPosition.Add(new Vector3(-163f, -135f, 0f));
        categoryPosition.Add(new Vector3(-163f, -122.5f, 0f));
    }

    /// <summary>
    /// Puts the named sprite from the game atlas on the item's UISprite. An item without a UISprite
    /// is skipped without logging.
    /// </summary>
    public void SetCardSprite(GameObject item, Identifier identifier, string name)
    {
        if (identifier == null || item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UISprite sprite = item.GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);

        sprite.spriteName = name;
    }

    public void SetIllustrationSprite(UISprite sprite, Identifier identifier, int illustrationNum, string illustrationSpriteName)
    {
        if (identifier == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // illustrationNum is cast straight to an AtlasType, so it must be a value of that enum. If
        // that atlas cannot be loaded, Illustration01 is tried instead, and if that fails too the
        // sprite is left unchanged.
        AtlasManager.AtlasType atlasType = (AtlasManager.AtlasType)illustrationNum;

        UIAtlas atlas = LoadAtlas(atlasType);
        if (atlas == null)
        {
            atlasType = AtlasManager.AtlasType.Illustration01;
            atlas = LoadAtlas(atlasType);
        }

        if (atlas == null)
        {
            return;
        }

        sprite.TheAtlasType = atlasType;
        sprite.atlas = atlas;

        // When the atlas holds a sprite named after the card type, the caller's sprite name is
        // used. Otherwise the identifier's illustration type name is tried, and with neither a
        // default magic or unit picture from Illustration01 is shown.
        if (atlas.GetSprite(identifier.TheType.ToString()) != null)
        {
            sprite.spriteName = illustrationSpriteName;
            return;
        }

        if (identifier.TheIllustrationType != Identifier.IllustrationType.None)
        {
            sprite.spriteName = identifier.TheIllustrationType.ToString();
            return;
        }

        // 아무 이미지가 없을 경우 default 값
        if (identifier.TheKind == Identifier.Kind.Magic)
        {
            sprite.TheAtlasType = AtlasManager.AtlasType.Illustration01;
            sprite.atlas = LoadAtlas(AtlasManager.AtlasType.Illustration01);
            sprite.spriteName = "MagicDefault";
        }
        else
        {
            sprite.TheAtlasType = AtlasManager.AtlasType.Illustration01;
            sprite.atlas = LoadAtlas(AtlasManager.AtlasType.Illustration01);
            sprite.spriteName = "UnitDefault";
        }
    }
    
    public void SetAttackRangeSprite(UISprite sprite, Ability ability)
    {
        if (ability == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);

        int attackRange = ability.AttackRange;

        // Attack range 1 shows the sword icon, 2 shows the bow, and any other range hides the
        // icon.
        if (attackRange == 1)
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = SpriteNameSword;
        }
        else if (attackRange == 2)
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = SpriteNameBow;
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    public void SetRaritySprite(UISprite sprite, Ability ability)
    {
        if (ability == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);

        // Sprite names follow the rarity enum name. For example, Rarity.Rare gives
        // GameCardRarityRare.
        sprite.spriteName = SpriteNameRarityPrefix + ability.TheRarity.ToString();
    }

    public void SetCategorySprite(UISprite sprite, Identifier identifier, UILabel label)
    {
        // fontManager is checked as well, because it may be needed to give the label a font before
        // the label is measured.
        if (identifier == null || sprite == null || label == null || fontManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Cards with no category hide the icon and keep their previous sprite settings.
        if (identifier.TheCategory == Identifier.Category.None)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);
        sprite.spriteName = SpriteNameCategoryPrefix + identifier.TheCategory.ToString();

        // Gives the label a font first, so its printed size is read with a font assigned.
        if (label.bitmapFont == null)
        {
            label.bitmapFont = fontManager.Load(label.TheFontType);
        }

        // The printed height divided by font size, truncated, stands for the label's line count.
        // For example, fontSize 20 and printed height 60 give 3, which picks categoryPosition[2]
        // with y -160. A ratio of 0 also uses the first entry. The list holds only six entries, so
        // the ratio must stay between 0 and 6.
        int labelFontSize = (int)(label.printedSize.y / label.fontSize);
        if (labelFontSize == 0)
        {
            sprite.transform.localPosition = categoryPosition[0];
        }
        else
        {
            sprite.transform.localPosition = categoryPosition[labelFontSize - 1];
        }
    }

    /// <summary>
    /// Asks AtlasManager for the atlas object and returns its UIAtlas, or null when the manager,
    /// the object or the component is missing. Only a missing component is logged.
    /// </summary>
    UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (atlasManager == null)
        {
            return null;
        }

        GameObject obj = atlasManager.Load(type, true);
        if (obj == null)
        {
            return null;
        }

        UIAtlas uiAtlas = obj.GetComponent<UIAtlas>();
        if (uiAtlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return uiAtlas;
    }

    public void SetMoveSprite(UISprite sprite, Ability ability)
    {
        if (ability == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);

        int move = ability.Move;

        // Any positive Move shows the move icon, and zero or negative hides it.
        if (move > 0)
        {
            sprite.gameObject.SetActive(true);
            sprite.spriteName = SpriteNameMove;
        }
        else
        {
            sprite.gameObject.SetActive(false);
        }
    }

    public void SetManaSprite(UISprite sprite, Identifier identifier, string name)
    {
        if (identifier == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sprite.atlas = LoadAtlas(AtlasManager.AtlasType.GameAtlas);

        // The atlas is assigned before the token check, so even a hidden sprite ends up on the
        // game atlas. Tokens, and any kind other than Unit and Magic, hide the mana icon; the rest
        // show the named sprite and are reactivated.
        if (identifier.IsToken())
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        if (identifier.TheKind != Identifier.Kind.Unit && identifier.TheKind != Identifier.Kind.Magic)
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        sprite.spriteName = name;
        sprite.gameObject.SetActive(true);
    }

    public void SetColorSprite(GameObject item, Color color)
    {
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UISprite sprite = item.GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }

        // Unlike SetColorLabel, every sprite takes the color directly, whatever its name.
        sprite.color = color;
    }

    public void SetSpriteEntityLevel(UISprite sprite, Identifier identifier)
    {
        if (identifier == null || sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.IsToken())
        {
            sprite.gameObject.SetActive(false);
            return;
        }

        // Levels up to 5, or no level data for this account and card type, use the first skill
        // level frame, and level 6 and above use the second. This reads userManager, so Init must
        // have found it.
        EntityLevelData data = userManager.EntityLevel.FindData(userManager.MyAccount, (int)identifier.TheType);
        if (data == null || data.Level <= 5)
        {
            sprite.spriteName = SpriteNameGameCardSkillLevel01;
        }
        else
        {
            sprite.spriteName = SpriteNameGameCardSkillLevel02;
        }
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
}
