/*
 * Fills NGUI labels on a book card's info panel with localized text picked from a card's
 * Identifier or Ability, and tints the rarity label. Every text goes through SetLabel, which looks
 * up a TextType in TextManager and formats an optional number into it. Init must run first to find
 * the unit maker and the two XML managers by name. SetCoolTimeTurnLabel stores the Skill it builds
 * in a field and SetBuffTurnLabel reads that field, so calling the cool-time method first lets its
 * outcome decide whether the buff duration is written.
 */
using System.Text;

public class BookCardInfoLabelSetter
{
    /// <summary>
    /// Joined with the identifier's type name to form the Skill subclass name resolved by
    /// reflection, e.g. a type named X gives "SkillX".
    /// </summary>
    private const string prefix = "Skill";
    private UIUnitMaker uiUnitMaker;
    /// <summary>
    /// Skill found in SetCoolTimeTurnLabel's no-energy path; only that path assigns it, so it can
    /// still hold the skill of an earlier card.
    /// </summary>
    private Skill skill;
    /// <summary>
    /// Rarity tints as RGB in the 0..1 range; common cards stay white.
    /// </summary>
    private UnityEngine.Color commonColor = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
    private UnityEngine.Color rareColor = new UnityEngine.Color(0.39f, 0.75f, 0.95f);
    private UnityEngine.Color heroColor = new UnityEngine.Color(0.84f, 0.44f, 0.86f);
    private UnityEngine.Color legendColor = new UnityEngine.Color(0.88f, 0.77f, 0.43f);
    private XmlBuffManager xmlBuffManager;
    private XmlItemManager xmlItemManager;
    /// <summary>
    /// Reused for each label text and cleared by setting Length to 0 instead of allocating a new
    /// builder.
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();
    private string skillName = string.Empty;

    /// <summary>
    /// Lookups run in order and stop at the first manager not found, so the fields after it stay
    /// null; each failure logs a different error code.
    /// </summary>
    public void Init()
    {
        uiUnitMaker = MonoSingleton<UtilManager>.Instance.FindComponent<UIUnitMaker>("UIUnitMaker");
        if (uiUnitMaker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        xmlBuffManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlBuffManager>("XmlBuffManager");
        if (xmlBuffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        xmlItemManager = MonoSingleton<UtilManager>.Instance.FindComponent<XmlItemManager>("XmlItemManager");
        if (xmlItemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    public void SetKindLabel(UILabel label, Identifier identifier)
    {
        if (identifier == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 종류

        if (identifier.TheKind == Identifier.Kind.Unit)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetKindLabel01, UnityEngine.Color.white);
        }
        else if (identifier.TheKind == Identifier.Kind.Magic)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetKindLabel02, UnityEngine.Color.white);
        }
    }

    /// <summary>
    /// Fetches the localized format string for theTextType and substitutes number into any {0}
    /// placeholder; number defaults to 0 for texts that have none, e.g. passing 3 for
    /// DetailInfoItem_SetSkill puts 3 into that text's placeholder.
    /// </summary>
    private void SetLabel(UILabel label, TextType theTextType, UnityEngine.Color color, int number = 0)
    {
        this.stringBuilder.Length = 0;
        this.stringBuilder.Append(string.Format(MonoSingleton<TextManager>.Instance.GetValue(theTextType), number));
        label.text = this.stringBuilder.ToString();
        label.color = color;
    }

    public void SetCategoryLabel(UILabel label, Identifier identifier)
    {
        if (identifier == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 범주
        if (identifier.TheCategory == Identifier.Category.Attack)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel01, UnityEngine.Color.white);
        }
        else if (identifier.TheCategory == Identifier.Category.Buff)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel02, UnityEngine.Color.white);
        }
        else if (identifier.TheCategory == Identifier.Category.Defence)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel03, UnityEngine.Color.white);
        }
        else if (identifier.TheCategory == Identifier.Category.Install)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel04, UnityEngine.Color.white);
        }
        else if (identifier.TheCategory == Identifier.Category.Move)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel05, UnityEngine.Color.white);
        }
        else if (identifier.TheCategory == Identifier.Category.Summon)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetCategoryLabel06, UnityEngine.Color.white);
        }
        else
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel03, UnityEngine.Color.white);
        }
    }

    public void SetRarityLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 희귀도
        if (ability.TheRarity == Ability.Rarity.Common)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRarityLabel01, commonColor);
        }
        else if (ability.TheRarity == Ability.Rarity.Rare)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRarityLabel02, rareColor);
        }
        else if (ability.TheRarity == Ability.Rarity.Hero)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRarityLabel03, heroColor);
        }
        else if (ability.TheRarity == Ability.Rarity.Legend)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRarityLabel04, legendColor);
        }
    }

    public void SetRangeLabel(UILabel label, Ability ability)
    {
        if (ability == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 원거리
        int attackRange = ability.AttackRange;
        // Ranges 1 and 2 have their own texts; 0, negative values and anything above 2 share the
        // third text.
        if (attackRange == 1)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel01, UnityEngine.Color.white);
        }
        else if (attackRange == 2)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel02, UnityEngine.Color.white);
        }
        else
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetRangeLabel03, UnityEngine.Color.white);
        }
    }

    /// <summary>
    /// Returns true when a turn count was written and the label can be shown, false otherwise;
    /// every early false leaves the label text as it was.
    /// </summary>
    public bool SetCoolTimeTurnLabel(UILabel label, Identifier identifier, Ability ability)
    {
        if (identifier == null || ability == null || label == null || uiUnitMaker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        // 쿨타임
        this.stringBuilder.Length = 0;

        // A positive energy cost takes priority and is shown directly, without touching any Skill
        // component.
        if (ability.SkillEnergy > 0)
        {
            this.SetLabel(label, TextType.DetailInfoItem_SetSkill, UnityEngine.Color.white, ability.SkillEnergy);
            return true;
        }
        else
        {
            // Otherwise the count comes from a Skill: the class named prefix plus the identifier's
            // type is added to the center unit, set up with this ability, and asked for
            // RemainTurn.
            UnityEngine.GameObject item = uiUnitMaker.GetUnit(UIUnitMaker.UnitDirection.Center);
            if (item == null)
            {
                return false;
            }

            this.skillName = prefix + identifier.TheType.ToString();
            // Type.GetType with a bare class name searches only the calling assembly and mscorlib;
            // no class of that name means no turn label.
            if (System.Type.GetType(skillName) == null)
            {
                return false;
            }

            item.AddComponent(System.Type.GetType(skillName));
            // GetComponent returns the first Skill on the object, which is looked up after the
            // AddComponent above.
            skill = item.GetComponent<Skill>();
            if (skill == null)
            {
                return false;
            }

            skill.InitBookUI(ability);

            // Zero or negative remaining turns return false before the label is written.
            if (skill.RemainTurn() <= 0)
            {
                return false;
            }

            this.SetLabel(label, TextType.DetailInfoItem_SetSkill, UnityEngine.Color.white, skill.RemainTurn());

            // A Change passive still has its label written above but reports false.
            if (skill.ThePassiveState == Skill.PassiveState.Change)
            {
                return false;
            }
        }

        return true;
    }

    public bool SetBuffTurnLabel(UILabel label, Identifier identifier)
    {
        if (identifier == null || label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        // Uses the skill cached by the last SetCoolTimeTurnLabel call; a Change passive returns
        // true without writing the label.
        if (skill != null && skill.ThePassiveState == Skill.PassiveState.Change)
        {
            return true;
        }

        // 시간
        this.stringBuilder.Length = 0;
        // A buff counts only if a class named "Buff" plus the buff type's name can be resolved.
        if (System.Type.GetType("Buff" + identifier.TheBuffType.ToString()) == null)
        {
            return false;
        }

        int loadLive = 0;
        // Relies on enum declaration order: buff types before Deception are read from the item XML
        // and the rest from the buff XML, both keyed by the enum name.
        if (identifier.TheBuffType < Identifier.BuffType.Deception)
        {
            XmlItem load = xmlItemManager.Load(identifier.TheBuffType.ToString());
            if (load == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);
                return false;
            }

            loadLive = load.live;
        }
        else
        {
            XmlBuff load = xmlBuffManager.Load(identifier.TheBuffType.ToString());
            if (load == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return false;
            }

            loadLive = load.live;
        }

        // Only a negative live value yields false; zero is still displayed.
        if (loadLive < 0)
        {
            return false;
        }

        this.SetLabel(label, TextType.DetailInfoItem_SetSkill, UnityEngine.Color.white, loadLive);

        return true;
    }

    public void SetLabelBuff(UILabel label, Identifier identifier, bool active)
    {
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Buff types strictly between GhostShip and BrokenAndEmpty get the fixed duration text;
        // any other type keeps its current text, and visibility follows active in both cases.
        if (Identifier.BuffType.GhostShip < identifier.TheBuffType && identifier.TheBuffType < Identifier.BuffType.BrokenAndEmpty)
        {
            this.SetLabel(label, TextType.BookInfoLabelAndSpriteSetter_SetBuffTurnLabel01, UnityEngine.Color.white);
        }

        label.gameObject.SetActive(active);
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
