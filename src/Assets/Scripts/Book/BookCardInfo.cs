/*
 * Fills one card-detail panel of the book screen from card data. Init must run first: it finds the
 * CardInfoManager, records where the buff backing sprite sits at rest, and sets up the fixed,
 * language-dependent title labels. Load then fetches the Identifier and Ability for a card type.
 * Depending on the card's kind, it writes unit or magic values into child UILabels and UISprites
 * through the two setter helpers, showing or hiding rows as it goes. Children are found by name
 * using the ToString of the Label and Sprite enum members, so those member names must match the
 * child object names.
 */
using UnityEngine;
using Multiples;

public class BookCardInfo : MonoBehaviour 
{
    /// <summary>
    /// Names of child UISprite objects; a member's ToString is the child name searched for. Inside
    /// this class this enum hides UnityEngine.Sprite.
    /// </summary>
    public enum Sprite
    {
        SpriteBackRange,
        SpriteBackCoolTime,
        SpriteBackBuff,
        SpriteBackRarity,
        SpriteCoolTime,
        SpriteRarity,
        SpriteBuff,
        SpriteCategory,
        SpriteAttackRange,
    }

    /// <summary>
    /// Names of child UILabel objects, looked up by each member's ToString in the same way as the
    /// sprites.
    /// </summary>
    public enum Label
    {
        LabelKindTitle,
        LabelKind,
        LabelCategory,
        LabelRange,
        LabelRangeTitle,
        LabelCoolTime,
        LabelCoolTimeTurn,
        LabelBuff,
        LabelBuffTurn,
        LabelRarityTitle,
        LabelRarity,
    }

    /// <summary>
    /// Source of all Identifier and Ability data; assigned in Init and checked for null at the
    /// start of Load.
    /// </summary>
    private CardInfoManager cardInfoManager;
    private int line;

    private BookCardInfoLabelSetter bookCardInfoLabelSetter = new BookCardInfoLabelSetter();
    private BookCardInfoSpriteSetter bookCardInfoSpriteSetter = new BookCardInfoSpriteSetter();

    /// <summary>
    /// Local position of SpriteBackBuff as read once in Init; every SetBuffPosition call receives
    /// this same value, whatever an earlier Load did to the sprite.
    /// </summary>
    private Vector3 backBuffPosition = Vector3.zero;

	// 멀티 언어 설정 시스템 관련 변수들
	private UILabelSetter uiLabelSetter = new UILabelSetter();	// UILabel 텍스트 설정자(멀티 언어 설정 시스템)

    //======================================================================
    // Property
    //======================================================================

    public int LineNumber
    {
        get { return line; }
    }
        
    //======================================================================
    // 초기화
    //======================================================================

    public void Init()
    {
        // If this lookup fails, Init logs error 1 and stops, and any later Load also stops with
        // error 1.
        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");

        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
			
        UISprite backBuff = GetSprite(gameObject, Sprite.SpriteBackBuff.ToString());

        // When the buff backing is missing, Init stops here with error 4; cardInfoManager stays
        // set, but neither label setter gets initialized.
        if (backBuff == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Captured before any Load has repositioned the sprite.
        backBuffPosition = backBuff.transform.localPosition;

        bookCardInfoLabelSetter.Init();
		InitUILabelSetter();	// UILabel 텍스트 설정자를 초기화한다.(멀티 언어 설정 시스템)
    }

	//========================================
	// UILabel 텍스트 설정자 초기화
	//========================================
	// Note: 오직 <Init> 함수에서만 호출되는 함수이다.
	private void InitUILabelSetter()
	{
		// Only the title labels are registered here, because their text does not depend on the
		// card, unlike the value labels filled in Load.
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType(Label.LabelKindTitle.ToString(), TextType.BookCardInfo_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType(Label.LabelRangeTitle.ToString(), TextType.BookCardInfo_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType(Label.LabelCoolTime.ToString(), TextType.BookCardInfo_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType(Label.LabelBuff.ToString(), TextType.BookCardInfo_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType(Label.LabelRarityTitle.ToString(), TextType.BookCardInfo_InitUILabelSetter05);

		// Applies the texts for every label registered above, so all registrations must come
		// before this call.
		uiLabelSetter.SetUILabelText();
	}

    //======================================================================
    // 불러온다.
    //======================================================================

    public void Load(Identifier.Type theType)
    {
        // Checked first because Init may have stopped early. Each failure in Load logs its own
        // code (1, 2 or 3) and leaves the panel exactly as it was.
        if(cardInfoManager == null || bookCardInfoLabelSetter == null || bookCardInfoSpriteSetter == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Identifier identifier = cardInfoManager.GetIdentifier(theType);

        if(identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The Ability is looked up by the identifier's own TheType, not directly by the argument.
        Ability ability = cardInfoManager.GetAbility(identifier.TheType);

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Kinds other than Unit and Magic match neither branch, so nothing on the panel changes.
        if (identifier.TheKind == Identifier.Kind.Unit)
        {
            SetLabelUnit(gameObject, identifier, ability);
            SetSpriteUnit(gameObject, identifier, ability);
            // Runs after the plain labels and sprites because it decides both the cool-time row
            // and where the buff backing goes.
            SetLabelAndSpriteUnit(gameObject, identifier, ability);
        }
        else if (identifier.TheKind == Identifier.Kind.Magic)
        {
            SetLabelMagic(gameObject, identifier, ability);
            SetSpriteMagic(gameObject, identifier, ability);
            bool isBuff = SetBuffLabelAndSprite(gameObject, identifier);

            // Magic cards never show the cool-time row, so a shown buff always uses slot index 1.
            // With no buff, the backing was just hidden and is not repositioned.
            if (isBuff == true)
            {
                bookCardInfoSpriteSetter.SetBuffPosition(GetSprite(gameObject, Sprite.SpriteBackBuff.ToString()), identifier, backBuffPosition, 1);
            }
        }
    }

    //======================================================================
    // 라벨 설정
    //======================================================================

    private void SetLabelUnit(GameObject item, Identifier identifier, Ability ability)
    {
        // 종류 라벨
        bookCardInfoLabelSetter.SetKindLabel(GetLabel(item.gameObject, Label.LabelKind.ToString()), identifier);

        // 레어도 라벨
        bookCardInfoLabelSetter.SetRarityLabel(GetLabel(item.gameObject, Label.LabelRarity.ToString()), ability);

        // 계열 라벨
        bookCardInfoLabelSetter.SetCategoryLabel(GetLabel(item.gameObject, Label.LabelCategory.ToString()), identifier);

        // 사거리 라벨
        bookCardInfoLabelSetter.SetRangeLabel(GetLabel(item.gameObject, Label.LabelRange.ToString()), ability);
        // Re-enables the range title that SetLabelMagic hides, so the panel is correct whichever
        // kind was loaded before.
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelRangeTitle.ToString()), true);
    }

    /// <summary>
    /// Magic counterpart of SetLabelUnit: it sets the same kind, rarity and category labels, but
    /// hides the range and cool-time labels.
    /// </summary>
    private void SetLabelMagic(GameObject item, Identifier identifier, Ability ability)
    {
        // 종류 라벨
        bookCardInfoLabelSetter.SetKindLabel(GetLabel(item.gameObject, Label.LabelKind.ToString()), identifier);

        // 레어도 라벨
        bookCardInfoLabelSetter.SetRarityLabel(GetLabel(item.gameObject, Label.LabelRarity.ToString()), ability);

        // 계열 라벨
        bookCardInfoLabelSetter.SetCategoryLabel(GetLabel(item.gameObject, Label.LabelCategory.ToString()), identifier);

        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelRange.ToString()), false);
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelRangeTitle.ToString()), false);
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelCoolTimeTurn.ToString()), false);
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelCoolTime.ToString()), false);
    }

    private void SetLabelAndSpriteUnit(GameObject item, Identifier identifier, Ability ability)
    {
        // 쿨타임 턴 라벨
        bool isCoolTime = bookCardInfoLabelSetter.SetCoolTimeTurnLabel(GetLabel(item.gameObject, Label.LabelCoolTimeTurn.ToString()), identifier, ability);

        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelCoolTimeTurn.ToString()), isCoolTime);
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelCoolTime.ToString()), isCoolTime);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteBackCoolTime.ToString()), isCoolTime);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteCoolTime.ToString()), isCoolTime);
       
        // 버프 라벨과 스프라이트
        bool isBuff = SetBuffLabelAndSprite(item.gameObject, identifier);

        // Slot index 1 is used only when a buff is shown and the cool-time row is hidden. For
        // example: buff with cool time gives 0, buff without cool time gives 1, and no buff gives
        // 0.
        if(isBuff == true && isCoolTime == false)
        {
            bookCardInfoSpriteSetter.SetBuffPosition(GetSprite(item.gameObject, Sprite.SpriteBackBuff.ToString()), identifier, backBuffPosition, 1);
        }
        else
        {
            bookCardInfoSpriteSetter.SetBuffPosition(GetSprite(item.gameObject, Sprite.SpriteBackBuff.ToString()), identifier, backBuffPosition, 0);
        }
    }

    // 버프 라벨과 스프라이트
    private bool SetBuffLabelAndSprite(GameObject item, Identifier identifier)
    {
        // Shared by both kinds. The buff-turn label call decides whether the card has a buff. The
        // same flag then sets the buff label text, shows or hides the turn label and the backing
        // sprite, and chooses the buff sprite. The flag is returned so callers can place the
        // backing.
        bool isBuff = bookCardInfoLabelSetter.SetBuffTurnLabel(GetLabel(item.gameObject, Label.LabelBuffTurn.ToString()), identifier);

        bookCardInfoLabelSetter.SetLabelBuff(GetLabel(item.gameObject, Label.LabelBuff.ToString()), identifier, isBuff);
        bookCardInfoLabelSetter.SetActiveLabel(GetLabel(item.gameObject, Label.LabelBuffTurn.ToString()), isBuff);

        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteBackBuff.ToString()), isBuff);
        bookCardInfoSpriteSetter.SetBuffSprite(GetSprite(item.gameObject, Sprite.SpriteBuff.ToString()), identifier, isBuff);

        return isBuff;
    }

    //======================================================================
    // 스프라이트 설정
    //======================================================================

    private void SetSpriteUnit(GameObject item, Identifier identifier, Ability ability)
    {
        bookCardInfoSpriteSetter.SetAttackRangeSprite(GetSprite(item.gameObject, Sprite.SpriteAttackRange.ToString()), ability);
        bookCardInfoSpriteSetter.SetCategorySprite(GetSprite(item.gameObject, Sprite.SpriteCategory.ToString()), identifier);
        bookCardInfoSpriteSetter.SetRaritySprite(GetSprite(item.gameObject, Sprite.SpriteRarity.ToString()), ability);
        // Re-shows the range backing that SetSpriteMagic hides.
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteBackRange.ToString()), true);
    }

    /// <summary>
    /// Magic counterpart of SetSpriteUnit: it sets the category and rarity sprites and hides the
    /// attack-range and cool-time sprites along with their backings.
    /// </summary>
    private void SetSpriteMagic(GameObject item, Identifier identifier, Ability ability)
    {
        bookCardInfoSpriteSetter.SetCategorySprite(GetSprite(item.gameObject, Sprite.SpriteCategory.ToString()), identifier);
        bookCardInfoSpriteSetter.SetRaritySprite(GetSprite(item.gameObject, Sprite.SpriteRarity.ToString()), ability);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteAttackRange.ToString()), false);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteCoolTime.ToString()), false);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteBackRange.ToString()), false);
        bookCardInfoSpriteSetter.SetActiveSprite(GetSprite(item.gameObject, Sprite.SpriteBackCoolTime.ToString()), false);
    }

    private UILabel GetLabel(GameObject parent, string child)
    {
        // Yields null when no child of that name carries a UILabel; callers pass such a null
        // straight into the setter helpers.
        UILabel returnValue = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(child, parent.transform);

        if (returnValue == null)
        {
            return null;
        }

        return returnValue;
    }

    private UISprite GetSprite(GameObject parent, string child)
    {
        // Same lookup for UISprite; a null result also reaches the setters without a check.
        UISprite returnValue = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, parent.transform);

        if (returnValue == null)
        {
            return null;
        }

        return returnValue;
    }
}
