/// <summary>
/// 카드 정보. 카드 목록의 정렬과 페이지 구성에 사용한다.
/// </summary>
public class CardInfo
{
    /// <summary>
    /// Set once in the constructor from the unit's Identifier and Ability, and never changed,
    /// because the class has no setters.
    /// </summary>
    protected Identifier.Type type;
    protected string name = string.Empty;
    protected int mana;
    protected Ability.Rarity rarity = Ability.Rarity.Common;
    protected int quantity;

    /// <summary>
    /// Leaves type at its default, name empty, rarity Common and mana and quantity 0, so a subclass
    /// can fill them in.
    /// </summary>
    protected CardInfo()
    {
    }

    /// <summary>
    /// Both identifier and ability are dereferenced without checks, so neither may be null.
    /// theQuantity is 1 when omitted.
    /// </summary>
    public CardInfo(Identifier identifier, Ability ability, int theQuantity = 1)
    {
        type = identifier.TheType;
        name = identifier.GetName();
        mana = ability.Mana;
        rarity = ability.TheRarity;
        quantity = theQuantity;
    }

    public Identifier.Type TheType { get { return type; } }
    public string Name { get { return name; } }
    public int Quantity { get { return quantity; } }

    /// <summary>
    /// 코스트 내림차순. 같으면 이름순
    /// </summary>
    public static int SortHighMana(CardInfo s1, CardInfo s2)
    {
        // A null on either side counts as equal, so null entries get no fixed place in the sorted
        // order.
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        // Example: s1 costs 5 and s2 costs 3, so this returns -1 and the 5-cost card comes first.
        if (s1.mana > s2.mana)
        {
            return -1;
        }

        if (s1.mana < s2.mana)
        {
            return 1;
        }

        // Cards with equal cost are ordered by name in ascending order using string.Compare.
        return string.Compare(s1.name, s2.name);
    }

    /// <summary>
    /// 코스트 오름차순. 같으면 이름순
    /// </summary>
    public static int SortLowMana(CardInfo s1, CardInfo s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        if (s1.mana > s2.mana)
        {
            return 1;
        }

        if (s1.mana < s2.mana)
        {
            return -1;
        }

        return string.Compare(s1.name, s2.name);
    }

    /// <summary>
    /// 등급 내림차순. 같으면 코스트 오름차순
    /// </summary>
    public static int SortRarity(CardInfo s1, CardInfo s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        // Rarity is compared by its enum value, so the larger value sorts first.
        if (s1.rarity > s2.rarity)
        {
            return -1;
        }

        if (s1.rarity < s2.rarity)
        {
            return 1;
        }

        // When rarity is equal this falls to SortLowMana, which in turn breaks cost ties by name.
        return SortLowMana(s1, s2);
    }

    /// <summary>
    /// 카드 번호 오름차순
    /// </summary>
    public static int SortTypeNumber(CardInfo s1, CardInfo s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        // Compares by enum value only. Equal types return 0 with no further tiebreak.
        if (s1.type > s2.type)
        {
            return 1;
        }

        if (s1.type < s2.type)
        {
            return -1;
        }

        return 0;
    }
}
