/// <summary>
/// 카드 정보
/// </summary>
public class MyCardInfo : CardInfo
{
    /// <summary>
    /// Card id, which UpdateId only moves forward and Recent uses as the second sort key.
    /// </summary>
    private int id;
    private Identifier.Category category;
    /// <summary>
    /// Stays false until SetNewCard is called; Recent sorts cards with this set ahead of all
    /// others.
    /// </summary>
    private bool newCard;

    public MyCardInfo(Identifier identifier, int theId, Ability ability, int theQuantity = 1)
    {
        type = identifier.TheType;
        name = identifier.GetName();
        id = theId;
        category = identifier.TheCategory;
        mana = ability.Mana;
        rarity = ability.TheRarity;
        quantity = theQuantity;
    }

    public int Id { get { return id; } }
    public Identifier.Category Category { get { return category; } }
    public bool NewCard { get { return newCard; } }

    public void AddQuantity()
    {
        quantity++;
    }

    public void SetNewCard(bool active)
    {
        newCard = active;
    }

    /// <summary>
    /// The id only ever grows: an equal id is logged as an error and a smaller one is ignored, so
    /// with id 5, UpdateId(7) stores 7 and UpdateId(3) keeps 5.
    /// </summary>
    public void UpdateId(int theId)
    {
        if (theId == id)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (theId < id)
        {
            return;
        }

        id = theId;
    }

    /// <summary>
    /// Comparison that puts new cards first, then higher ids first; for two cards that are not new
    /// with ids 4 and 9, (4, 9) returns 1, so 9 sorts before 4. A null on either side counts as
    /// equal.
    /// </summary>
    public static int Recent(MyCardInfo s1, MyCardInfo s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        if (s1.NewCard && !s2.newCard)
        {
            return -1;
        }

        if (!s1.NewCard && s2.newCard)
        {
            return 1;
        }

        if (s1.Id > s2.Id)
        {
            return -1;
        }

        if (s1.Id < s2.Id)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Comparison by ascending category value, then by Name through string.Compare; a null on
    /// either side counts as equal.
    /// </summary>
    public static int SortCategory(MyCardInfo s1, MyCardInfo s2)
    {
        if (s1 == null || s2 == null)
        {
            return 0;
        }

        if (s1.category > s2.category)
        {
            return 1;
        }

        if (s1.category < s2.category)
        {
            return -1;
        }
            
        if (s1.category == s2.category)
        {
            return string.Compare(s1.Name, s2.Name);
        }

        return 0;
    }
}
