/*
 * Writes the text, color and visibility of a card's UILabel widgets from its Identifier, Ability
 * or Item data. Init must run first: it looks up FontManager and UserManager through UtilManager,
 * and SetEntityLabel reads the local user's entity level data through the stored UserManager. Most
 * public methods start by null-checking the label, game object or data they need and, when one is
 * null, log through CLog and return without touching anything. A label hidden with
 * SetActive(false) is shown again only by a setter that activates it, such as SetAttackLabel,
 * SetManaLabel, SetMoveRangeLabel or SetActiveLabel.
 */
using UnityEngine;

public class CardLabelSetter : MonoBehaviour
{
    /// <summary>
    /// Unity names instantiated copies with a (Clone) suffix. In SetTitleLabel, titles on objects
    /// with exactly one of these two names keep their full length, and titles on any other object
    /// are shortened.
    /// </summary>
    const string GameObjectNameCardItem = "CardItem(Clone)";
    const string GameObjectNameCardItemRotation = "CardItemRotation(Clone)";
    const string TitlePeriod = "..";
    const int MaxLength = 6;

    FontManager fontManager;
    UserManager userManager;

    /// <summary>
    /// Title colors by rarity, picked in SetTitleLabel. commonColor is also the color used when no
    /// Ability is given.
    /// </summary>
    Color commonColor = new Color(1f, 1f, 1f);
    Color rareColor = new Color(0.39f, 0.75f, 0.95f);
    Color heroColor = new Color(0.84f, 0.44f, 0.86f);
    Color legendColor = new Color(0.88f, 0.77f, 0.43f);

    public void Init()
    {
        // A failed lookup logs and returns at once, so userManager stays null when FontManager is
        // not found.
        fontManager = MonoSingleton<UtilManager>.Instance.FindComponent<FontManager>("FontManager");
        if (fontManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// name is the name of the label's game object and only decides whether the title is truncated.
    /// identifier supplies the text and ability supplies the color.
    /// </summary>
    public void SetTitleLabel(UILabel label, string name, Identifier identifier, Ability ability)
    {
        if (identifier == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = identifier.GetName();

        if (!name.Equals(GameObjectNameCardItem) && !name.Equals(GameObjectNameCardItemRotation))
        {
            // A title longer than MaxLength is cut to MaxLength characters and TitlePeriod is
            // appended. For example, an eight-character name becomes its first six characters
            // followed by two dots.
            if (label.text.Length > MaxLength)
            {
                label.text = label.text.Substring(0, MaxLength) + TitlePeriod;
            }
        }

        // Without an Ability the title gets commonColor. A rarity other than the four checked
        // below leaves the label's current color in place.
        if (ability == null)
        {
            label.color = commonColor;
            return;
        }

        if (ability.TheRarity == Ability.Rarity.Common)
        {
            label.color = commonColor;
        }
        else if (ability.TheRarity == Ability.Rarity.Rare)
        {
            label.color = rareColor;
        }
        else if (ability.TheRarity == Ability.Rarity.Hero)
        {
            label.color = heroColor;
        }
        else if (ability.TheRarity == Ability.Rarity.Legend)
        {
            label.color = legendColor;
        }
    }

    public void SetAttackLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Zero or negative attack hides the whole label object instead of showing 0.
        if (ability.Attack > 0)
        {
            label.text = ability.Attack.ToString();
            label.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
    }

    public void SetHealthLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = ability.Health.ToString();
    }

    public void SetManaLabel(UILabel label, Identifier identifier, Ability ability)
    {
        if (identifier == null || ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Tokens never show a mana label. For other cards the label is reactivated in case an
        // earlier token had hidden it.
        if (identifier.IsToken())
        {
            label.gameObject.SetActive(false);
            return;
        }

        label.gameObject.SetActive(true);
        label.text = ability.Mana.ToString();
    }

    /// <summary>
    /// Shows current mana and colors it by its difference from the base Mana. With Mana 3,
    /// CurrentMana 5 gives -2 and red, CurrentMana 1 gives 2 and green, and CurrentMana 3 gives
    /// white.
    /// </summary>
    public void SetChangeManaLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = ability.CurrentMana.ToString();

        if (ability.Mana - ability.CurrentMana < 0)
        {
            label.color = Color.red;
        }
        else if (ability.Mana - ability.CurrentMana > 0)
        {
            label.color = Color.green;
        }
        else
        {
            label.color = Color.white;
        }
    }

    public void SetMoveRangeLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (ability.Move > 0)
        {
            label.text = ability.Move.ToString();
            label.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
    }

    public void SetExplanationLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = ability.GetExplanation();
    }

    public void SetItemExplanationLabel(UILabel label, Item item)
    {
        if (item == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.text = item.GetExplanation();
    }

    /// <summary>
    /// Tints one label. The title label keeps its rarity color and only changes alpha, while every
    /// other label takes the given color.
    /// </summary>
    public void SetColorLabel(GameObject item, Color color)
    {
        if (item == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UILabel label = item.GetComponent<UILabel>();
        if (label == null)
        {
            // A child without a UILabel is skipped silently, without logging, so this can be
            // called on any child of a card.
            return;
        }

        if (label.name == CardItem.Label.LabelTitle.ToString())
        {
            // Only a red component exactly equal to 0.3f dims the title to half alpha. Any other
            // color restores full alpha.
            if (color.r == 0.3f)
            {
                label.alpha = 0.5f;
            }
            else
            {
                label.alpha = 1f;
            }
        }
        else
        {
            label.color = color;
        }
    }

    /// <summary>
    /// Resets the six named child labels to "0" by default, or to an empty string when zeroValue is
    /// false. Labels not found under parent are skipped.
    /// </summary>
    public void ClearAllLabel(GameObject parent, bool zeroValue = true)
    {
        if (parent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        ClearLabel(parent, zeroValue, CardItem.Label.LabelTitle.ToString());
        ClearLabel(parent, zeroValue, CardItem.Label.LabelMana.ToString());
        ClearLabel(parent, zeroValue, CardItem.Label.LabelAttack.ToString());
        ClearLabel(parent, zeroValue, CardItem.Label.LabelHealth.ToString());
        ClearLabel(parent, zeroValue, CardItem.Label.LabelMoveRange.ToString());
        ClearLabel(parent, zeroValue, CardItem.Label.LabelExplanation.ToString());
    }

    void ClearLabel(GameObject parent, bool zeroValue, string labelName)
    {
        // Unity's bool conversion on the component is false both for a missing child and for a
        // destroyed object.
        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(labelName, parent.transform);
        if (label)
        {
            if (zeroValue)
            {
                label.text = "0";
            }
            else
            {
                label.text = string.Empty;
            }
        }
    }

    public void SetTypeNumberLabel(GameObject parent, string child, Identifier identifier)
    {
        if (identifier == null || parent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, parent.transform);
        if (label == null)
        {
            return;
        }

        // Shows the numeric value of the Identifier.Type enum rather than its name.
        int typeNum = (int)identifier.TheType;

        label.text = typeNum.ToString();
    }

    public void SetEntityLabel(UILabel label, Identifier identifier)
    {
        if (identifier == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.IsToken())
        {
            label.gameObject.SetActive(false);
            return;
        }

        // The level is looked up for the local account and the card's type number, so Init must
        // have found userManager. A card type with no level data is shown as level 1.
        EntityLevelData data = userManager.EntityLevel.FindData(userManager.MyAccount, (int)identifier.TheType);
        if (data == null)
        {
            label.text = "1";
        }
        else
        {
            label.text = data.Level.ToString();
        }
    }

    public void SetActiveLabel(UILabel label, bool active)
    {
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        label.gameObject.SetActive(active);
    }
}
