/*
 * Builds one row of the present list from a PresentData record. Init looks up the row's child
 * sprite and labels, the AtlasManager and the CardInfoManager, sets the fixed button texts, and
 * fills two per-type dispatch tables and the pack sprite table. Set then computes the remaining
 * time, stores the id, the type and a sort key, and sends the sprite and content text through the
 * table entry for the present's type. Init has to run before Set, because Set relies on the cached
 * widgets and on the tables, which stay empty if Init stops early. The static AscendingSort
 * compares two rows by that sort key and then by Id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PresentItem : MonoBehaviour
{
	#region Private properties
	
    /// <summary>
    /// These paths are resolved relative to this row's transform by UtilManager.GetChild in Init;
    /// renaming a child in the prefab leaves the matching field null, and the setter for it then
    /// logs and returns.
    /// </summary>
    private const string SpriteContentName = "SpriteImg/SpriteContent";
    private const string LabelTitleName = "LabelTitle";
    private const string LabelContentName = "LabelContent";
    private const string LabelExpireTimeName = "LabelExpireTime";

    /// <summary>
    /// Sprite names looked up in CommonAtlas for gold, gem and fragment presents.
    /// </summary>
    private const string ContentGoldName = "CommonGold";
    private const string ContentGemName = "CommonGem";
    private const string ContentFragmentName = "CommonFragment";

    private UISprite spriteContent; // 상품 이미지

    private UILabel labelTitle;     // 상품 설명
    private UILabel labelContent;   // 상품 정보
    private UILabel labelExpireTime;// 유효 기간

    /// <summary>
    /// Remaining time packed as days*10000 + hours*100 + minutes by Set; only AscendingSort reads
    /// it.
    /// </summary>
    private int sortPoint;

    private int id;
    /// <summary>
    /// Stays Card until Set or the TheType setter runs; PresentWnd reads it to skip packs during
    /// receive-all.
    /// </summary>
    private PresentData.Type type = PresentData.Type.Card;

    // 동적 생성에 사용할 수 있는 Delegate
    private delegate void MethodDelegateSprite(int subType);
    private delegate void MethodDelegateLebel(int subType, int quantity);
    /// <summary>
    /// Filled by AddMethods and keyed by present type, so SetSpriteContent and SetLabelContent pick
    /// a handler with one lookup; a type with no entry only logs an error and leaves the widget
    /// unchanged.
    /// </summary>
    private Dictionary<PresentData.Type, MethodDelegateSprite> spriteMethods = new Dictionary<PresentData.Type, MethodDelegateSprite>();
    private Dictionary<PresentData.Type, MethodDelegateLebel> labelMethods = new Dictionary<PresentData.Type, MethodDelegateLebel>();

    // 이미지 로딩을 위한 캐시 변수
    private AtlasManager atlasManager;
    private CardInfoManager cardInfoManager;

    #region Pack 종류 정리
    /// <summary>
    /// 1-Pack
    /// 2-PackPremium
    /// 3-PackSeason01
    /// </summary>
    private Dictionary<int, string/* packName */> packNames = new Dictionary<int, string>();

    #endregion

	#endregion
	
    #region Public interface
    /// <summary>
    /// PresentWnd sets this to 0 on a row it is destroying, so SendNext and Remove pass over that
    /// row.
    /// </summary>
    public int Id
    {
        set { id = value; }
        get { return id; }
    }

    public PresentData.Type TheType
    {
        set { type = value; }
        get { return type; }
    }

    // NGUI Public
    // Init에서는 초기화만, Set에서는 데이터에 의한 복잡한 처리
    public void Init()
    {
        // Each lookup yields null when the path is missing; every setter checks its own widget
        // first, so one missing label blocks only that field.
        spriteContent = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteContentName, transform);
        labelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelTitleName, transform);
        labelContent = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelContentName, transform);
        labelExpireTime = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelExpireTimeName, transform);

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        // Any early return from here on leaves AddMethods and AddPackNames uncalled, so every
        // later Set logs ErrorLog(2) from both dispatchers and shows no sprite or content text.
        if (atlasManager == null)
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

        UILabel receieveLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("ButtonGet/Label", transform);
        if(receieveLabel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        receieveLabel.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_Init01);

        UILabel expireLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("LabelExpire", transform);
        if(expireLabel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        expireLabel.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_Init02);

        // Both tables are rebuilt on every Init; the Clear calls inside keep Dictionary.Add from
        // throwing on a duplicate key when Init runs twice on the same row.
        AddMethods();
        AddPackNames();
    }

    private void AddMethods()
    {
        spriteMethods.Clear();
        spriteMethods.Add(PresentData.Type.Gold, new MethodDelegateSprite(SetSpriteContentGold));
        spriteMethods.Add(PresentData.Type.Gem, new MethodDelegateSprite(SetSpriteContentGem));
        spriteMethods.Add(PresentData.Type.Card, new MethodDelegateSprite(SetSpriteContentCard));
        spriteMethods.Add(PresentData.Type.Pack, new MethodDelegateSprite(SetSpriteContentPack));
        // Leader presents reuse the card handlers, so their subType is also read as an
        // Identifier.Type.
        spriteMethods.Add(PresentData.Type.Leader, new MethodDelegateSprite(SetSpriteContentCard));
        spriteMethods.Add(PresentData.Type.Fragment, new MethodDelegateSprite(SetSpriteContentFragment));

        labelMethods.Clear();
        labelMethods.Add(PresentData.Type.Gold, new MethodDelegateLebel(SetLabelContentGold));
        labelMethods.Add(PresentData.Type.Gem, new MethodDelegateLebel(SetLabelContentGem));
        labelMethods.Add(PresentData.Type.Card, new MethodDelegateLebel(SetLabelContentCard));
        labelMethods.Add(PresentData.Type.Pack, new MethodDelegateLebel(SetLabelContentPack));
        labelMethods.Add(PresentData.Type.Leader, new MethodDelegateLebel(SetLabelContentCard));
        labelMethods.Add(PresentData.Type.Fragment, new MethodDelegateLebel(SetLabelContentFragment));
    }

    /// <summary>
    /// Keys are the pack subType from PresentData; a subType not listed here makes
    /// SetSpriteContentPack log and return.
    /// </summary>
    private void AddPackNames()
    {
        packNames.Clear();
        packNames.Add(1, "ShopCardPack01");
        packNames.Add(2, "ShopCardPackPremium01");
        packNames.Add(3, "ShopCardPackPremium01");
    }

    /// <summary>
    /// Comparison for UIGrid.onCustomSort: lower sortPoint comes first, so the present that expires
    /// soonest is at the top, and equal points fall back to ascending Id. A transform without a
    /// PresentItem logs and compares as equal. Example: 1 day 2 hours (10200) sorts before 2 days 0
    /// hours (20000).
    /// </summary>
    public static int AscendingSort(Transform s1, Transform s2)
    {
        PresentItem item1 = s1.GetComponent<PresentItem>();
        if (item1 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        PresentItem item2 = s2.GetComponent<PresentItem>();
        if (item2 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        // 1차 정렬
        if (item1.sortPoint > item2.sortPoint)
            return 1;
        if (item1.sortPoint < item2.sortPoint)
            return -1;

        // 2차 정렬
        if (item1.Id > item2.Id)
            return 1;
        if (item1.Id < item2.Id)
            return -1;

        return 0;
    }

    public void Set(PresentData data)
    {
        // Measured from local DateTime.Now, so the span turns negative once the limit date has
        // passed, and its components turn negative with it.
        TimeSpan span = data.LimitDate - DateTime.Now;

        id = data.Id;
        type = (PresentData.Type)data.TheType;
        // Hours stay below 24 and minutes below 60, so each fits its decimal slot and the key
        // orders like the span itself, to the minute; e.g. 3 days 4 hours 15 minutes gives 30415.
        // Seconds are dropped, so two presents expiring in the same minute tie and are ordered by
        // Id.
        sortPoint = span.Days * 10000 + span.Hours * 100 + span.Minutes;

        SetSpriteContent((PresentData.Type)data.TheType, data.SubType);
        SetLabelTitle(data.TextType);
        SetLabelContent((PresentData.Type)data.TheType, data.SubType, data.Quantity);
        SetLabelExpireTime(span);
    }

    private void SetSpriteContent(PresentData.Type type, int subType)
    {
        if (spriteContent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (!spriteMethods.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Calls the handler chosen in AddMethods with the raw subType, whose meaning (card type,
        // pack number or unused) depends on the present type.
        spriteMethods[type](subType);
    }

    private void SetLabelTitle(int textType)
    {
        if(labelTitle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // textType is 1-based: 1 reads TextType value 901, 2 reads 902 and so on, so data.TextType
        // must line up with the consecutive TextType entries starting at 901.
        labelTitle.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)(901 + (textType - 1)));
    }

    private void SetLabelContent(PresentData.Type type, int subType, int quantity)
    {
        if (labelContent == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (!labelMethods.ContainsKey(type))
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        labelMethods[type](subType, quantity);
    }

    private void SetLabelExpireTime(TimeSpan span)
    {
        // Branches run from the largest unit down and the first match wins. 2 days 5 hours takes
        // the days-and-hours text; 2 days 0 hours 30 minutes takes the days-only text, so the
        // minutes are not shown; 0 days 3 hours takes the hours text; 12 minutes takes the minutes
        // text. Anything under a minute, and any negative span after expiry, reaches the final
        // text.
        if (labelExpireTime == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // "영구"
        if (span.Days > 3650)
        {
            // More than 3650 days (about ten years) is shown as having no expiry.
            labelExpireTime.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime01);
            return;
        }
        // "n일 n시간"
        else if (span.Days > 0 && span.Hours > 0)
        {
            labelExpireTime.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime02), span.Days, span.Hours);
            return;
        }
        // "n일"
        else if (span.Days > 0 && span.Hours == 0)
        {
            labelExpireTime.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime03), span.Days);
            return;
        }
        // "n시간"
        else if (span.Hours > 0)
        {
            labelExpireTime.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime04), span.Hours);
            return;
        }
        // "n분"
        else if (span.Hours == 0 && span.Minutes > 0)
        {
            labelExpireTime.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime05), span.Minutes);
            return;
        }
        // "만료 임박"
        else
        {
            labelExpireTime.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelExpireTime06);
            return;
        }
    }
    
    private void SetSpriteContentGold(int subType)
    {
        // subType is ignored for gold, gem and fragment, and each fixed icon gets its own pixel
        // size: 70x70 gold, 70x82 gem, 84x76 fragment. When LoadAtlas returns null, the atlas is
        // set to null.
        spriteContent.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
        spriteContent.spriteName = ContentGoldName;
        spriteContent.SetDimensions(70, 70);
    }

    private void SetSpriteContentGem(int subType)
    {
        spriteContent.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
        spriteContent.spriteName = ContentGemName;
        spriteContent.SetDimensions(70, 82);
    }

    private void SetSpriteContentCard(int subType)
    {
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // subType is cast straight to Identifier.Type; only card types registered in
        // CardInfoManager yield an identifier.
        Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)subType);
        if (identifier == null)
        {
            // 등록된 카드 정보인 경우만 나타난다
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The ability's Illustration number picks the atlas that holds the card art in
        // SetIllustrationSprite.
        Ability ability = cardInfoManager.GetAbility(identifier.TheType);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SetIllustrationSprite(identifier, ability.Illustration);
    }

    private void SetSpriteContentPack(int subType)
    {
        // ShopAtlas
        spriteContent.atlas = LoadAtlas(AtlasManager.AtlasType.ShopAtlas);

        // The atlas has already been switched to ShopAtlas, so an unknown subType leaves the shop
        // atlas with whatever sprite name was set before.
        if (!packNames.ContainsKey(subType))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        spriteContent.spriteName = packNames[subType];
        spriteContent.SetDimensions(60, 99);
    }

    private void SetSpriteContentFragment(int subType)
    {
        spriteContent.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
        spriteContent.spriteName = ContentFragmentName;
        spriteContent.SetDimensions(84, 76);
    }

    /// <summary>
    /// Wraps AtlasManager.Load and pulls out the UIAtlas component. Returns null when the manager
    /// is missing, when Load yields nothing (with no log in that case), or when the loaded object
    /// has no UIAtlas.
    /// </summary>
    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        GameObject child = atlasManager.Load(type, true);
        if (child == null)
            return null;

        UIAtlas atlas = child.GetComponent<UIAtlas>();
        if (atlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return atlas;
    }

    // Lobby 또는 CardDetailWnd에 일러스트를 적용하는 코드에서 별 일러스트는 빼고
    private void SetIllustrationSprite(Identifier identifier, int illustrationNum)
    {
        if(identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The illustration number is used directly as an AtlasManager.AtlasType value.
        AtlasManager.AtlasType type = (AtlasManager.AtlasType)illustrationNum;

        UIAtlas atlas = LoadAtlas(type);
        // When that atlas cannot be loaded, Illustration01 is tried instead; if that also fails,
        // the sprite keeps its previous atlas and name.
        if (atlas == null)
        {
            type = AtlasManager.AtlasType.Illustration01;
            atlas = LoadAtlas(type);
        }
        if (atlas == null)
            return;

        // Records whichever atlas actually loaded, the fallback included.
        spriteContent.TheAtlasType = type;
        spriteContent.atlas = atlas;

        // 별 일러스트는 빼주자
        if (atlas.GetSprite(identifier.TheType.ToString()) != null)
        {
            // Sprite names are tried in order: the card type's own name if the atlas contains it,
            // then the illustration type's name, then a default for units or magic. This first
            // case returns before SetDimensions, so the row keeps its current size.
            spriteContent.spriteName = identifier.TheType.ToString();
            return;
        }
        else if (identifier.TheIllustrationType != Identifier.IllustrationType.None)
        {
            spriteContent.spriteName = identifier.TheIllustrationType.ToString();
        }
        else if (identifier.TheKind == Identifier.Kind.Unit)
        {
            spriteContent.spriteName = "UnitDefault";
        }
        else if (identifier.TheKind == Identifier.Kind.Magic)
        {
            spriteContent.spriteName = "MagicDefault";
        }

        // Reached only through the fallback names; a card that is neither unit nor magic and has
        // no illustration type keeps its previous sprite name but still gets this size.
        spriteContent.SetDimensions(92, 105);
    }

    /// <summary>
    /// Gold, gem and fragment texts ignore subType and format only the quantity into their
    /// template.
    /// </summary>
    private void SetLabelContentGold(int subType, int quantity)
    {
        // "{0} 골드를 받습니다."
        labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelGold), quantity);
    }

    private void SetLabelContentGem(int subType, int quantity)
    {
        // "{0} 젬을 받습니다."
        labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelGem), quantity);
    }

    private void SetLabelContentCard(int subType, int quantity)
    {
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Same identifier lookup as SetSpriteContentCard; identifier.GetName() fills {0} and the
        // quantity fills {1}.
        Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)subType);
        if (identifier == null)
        {
            // 등록된 카드 정보인 경우만 나타난다
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // "{0}카드{1}장을 받습니다."
        labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelCard), identifier.GetName(), quantity);
    }

    private void SetLabelContentFragment(int subType, int quantity)
    {
        // "조각 {0}개를 받습니다."
        labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelFragment), quantity);
    }

    private void SetLabelContentPack(int subType, int quantity)
    {
        // Only 1 and 2 have their own texts; any other subType, 3 included, uses the season pack
        // text. These branches do not read packNames.
        if (subType == 1)
        {
            // "팩 {0}개"            
            labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelPack), quantity);
        }
        else if (subType == 2)
        {
            // "프리미엄 팩 {0}개"    
            labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelPackPremium), quantity);
        }
        else
        {
            // "프리미엄 시즌 팩 {0}개"
            labelContent.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.PresentItem_SetLabelPackSeason01), quantity);
        }
    }

	#endregion
}
