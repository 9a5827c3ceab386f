/*
 * Represents one deck in the deck list: its id, its sort priority, its selection flag, a name
 * label and an illustration sprite. Init must run first to find the label, the sprite and the card
 * info, user and atlas managers. SetIllustration reads the deck's card types, picks the first
 * after sorting with SortHighMana, and shows that card's illustration. When no illustration
 * exists, it falls back to the Illustration01 atlas and a default sprite for the card's kind.
 * DescendingSort orders deck entry transforms by sortPoint, highest first, and DeckEditWnd.Load
 * copies the atlas and sprite name exposed by SpriteIllurstration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeckItem : MonoBehaviour
{
    private const string SpriteNameIllustration = "PanelIllustration/SpriteIllustraion";
    private const string SpriteNameSelected = "PanelFoward/SpriteSelected";
    private const string LabelNameName      = "PanelFoward/LabelName";
    
    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            selected = value;
        }
    }    
    public int DeckId
    {
        get
        {
            return deckId;
        }
        set
        {
            deckId = value;
        }
    }    
    public int SortPoint
    {
        get
        {
            return sortPoint;
        }
        set
        {
            sortPoint = value;
        }
    }

    /// <summary>
    /// Returns the sprite found by Init, or null if Init could not find it.
    /// </summary>
    public UISprite SpriteIllurstration
    {
        get
        {
            return spriteIllustraion;
        }
    }

    /// <summary>
    /// 카드 인포
    /// </summary>
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// 유저 객체
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// atlas
    /// </summary>
    private AtlasManager atlasManager;

    /// <summary>
    /// 이름 레이블
    /// </summary>
    private UILabel label;    

    /// <summary>
    /// 카드 일러스트레이션
    /// </summary>
    private UISprite spriteIllustraion;

    /// <summary>
    /// 선택 유무
    /// </summary>
    private bool selected;

    /// <summary>
    /// 덱 ID
    /// </summary>
    private int deckId;

    /// <summary>
    /// 비교 우선 순위
    /// </summary>
    private int sortPoint;

    /// <summary>
    /// Each failed lookup logs its own code and returns, and selected is reset only when all four
    /// lookups succeed.
    /// </summary>
    public virtual void Init()
    {
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameName, transform);
        spriteIllustraion = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameIllustration, transform);
        if (label == null || spriteIllustraion == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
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

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        selected = false;
    }

    public void SetLabel(string text)
    {
        if (label == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        label.text = text;
    }

    /// <summary>
    /// Uses userManager and cardInfoManager without checking them, so Init must have succeeded
    /// first. The chosen card is the one that sorts first by SortHighMana.
    /// </summary>
    public void SetIllustration()
    {
        IDictionary<int, int> typeAndQuantity = userManager.Deck.GetTypes(userManager.MyAccount, deckId);
        if (typeAndQuantity == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        Identifier theIdentifier = null;
        Ability theAbility = null;

        List<CardInfo> dd = new List<CardInfo>();
        foreach (KeyValuePair<int, int> kvp in typeAndQuantity)
        {
            theIdentifier = cardInfoManager.GetIdentifier((Identifier.Type)kvp.Key);
            if (theIdentifier == null)
            {
                continue;
            }
            theAbility = cardInfoManager.GetAbility(theIdentifier.TheType);
            if (theAbility == null)
            {
                continue;
            }
            // Types without an identifier or an ability are skipped. Quantity 1 is enough because
            // only the sort order decides which card is chosen.
            dd.Add(new CardInfo(theIdentifier, theAbility, 1));
        }
        dd.Sort(CardInfo.SortHighMana);
        // A deck with no usable cards leaves the current sprite unchanged.
        if (dd.Count <= 0)
        {
            return;
        }
        theIdentifier = cardInfoManager.GetIdentifier(dd[0].TheType);
        theAbility = cardInfoManager.GetAbility(theIdentifier.TheType);

        if(spriteIllustraion == null || theIdentifier == null || theAbility == null)
        {
            return;
        }

        // The ability's Illustration value is cast to an atlas type, and Illustration01 is used if
        // that atlas cannot be loaded.
        UIAtlas theAtlas = LoadAtlas((AtlasManager.AtlasType)theAbility.Illustration);
        if(theAtlas == null) {
            theAtlas = LoadAtlas(AtlasManager.AtlasType.Illustration01);
        }
        if(theAtlas == null) {
            return;
        }
        // If the atlas has no sprite named after the card type, Illustration01 is used with the
        // default sprite for unit or magic cards; any other kind keeps the previous sprite name.
        if(theAtlas.GetSprite(theIdentifier.TheType.ToString()) == null) {
            theAtlas = LoadAtlas(AtlasManager.AtlasType.Illustration01);
            spriteIllustraion.atlas = theAtlas;

            if(theIdentifier.TheKind == Identifier.Kind.Unit) {                
                spriteIllustraion.spriteName = "UnitDefault";
            } else if(theIdentifier.TheKind == Identifier.Kind.Magic) {
                spriteIllustraion.spriteName = "MagicDefault";
            }
        } else {
            spriteIllustraion.atlas = theAtlas;
            spriteIllustraion.spriteName = theIdentifier.TheType.ToString();
        }        
    }
    /// <summary>
    /// Returns null when the manager, the loaded object or its UIAtlas component is missing; only a
    /// missing component is logged.
    /// </summary>
    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (atlasManager == null)
        {
            return null;
        }

        GameObject tempobject = atlasManager.Load(type, true);
        if (tempobject == null)
        {
            return null;
        }
        UIAtlas tempAtlas = tempobject.GetComponent<UIAtlas>();
        if (tempAtlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }
        return tempAtlas;
    }

    /// <summary>
    /// 가장 큰 값이 처음으로 오는 비교 함수
    /// </summary>
    public static int DescendingSort(Transform s1, Transform s2)
    {
        DeckItem i1 = s1.GetComponent<DeckItem>();
        if (i1 == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return 0;
        }
        DeckItem i2 = s2.GetComponent<DeckItem>();
        if (i2 == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return 0;
        }

        // For example, sort points 5 and 2 return -1, so the entry with 5 comes first. A transform
        // without a DeckItem is logged and compared as equal.
        if (i1.sortPoint > i2.sortPoint) {
            return -1;
        }
        else if (i1.sortPoint < i2.sortPoint) {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Activates the selection sprite under this entry; the selected flag is not changed here.
    /// </summary>
    public void SelectedDeck()
    {
        UISprite spriteSelected = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameSelected, transform);
        if (spriteSelected == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        spriteSelected.gameObject.SetActive(true);
    }
}
