/*
 * Fills one quest list row from a QuestData and its XmlQuestGive.QuestGive entry: icon, reward
 * sprite and amount, localized title and description, state text, claim button, progress slider
 * and finished overlay. Init must run first. It caches child widgets by path, looks up the atlas
 * and card-info managers, and builds the reward-type table that SetSpriteReward dispatches
 * through. Set then writes every widget and computes sortPoint. AscendingSort compares sortPoint
 * values so a list can order its rows by state group, then by type and subtype.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestItem : MonoBehaviour
{
    /// <summary>
    /// Child paths relative to this row, resolved through UtilManager.GetChild in Init.
    /// </summary>
    private const string SpriteTitleName = "SpriteTitle";
    private const string SpriteRewardName = "SpriteReward/Sprite";
    private const string SpriteDisabledName = "SpriteDisabled";
    private const string LabelTitleName = "LabelTitle";
    private const string LabelDescriptionName = "LabelDescription";
    private const string LabelSliderName = "LabelSlider";
    private const string LabelStateName = "LabelState";
    private const string LabelRewardName = "LabelReward";
    private const string ButtonGetName = "ButtonGet";

    /// <summary>
    /// Sprite names in the common and shop atlases for gold, gem and pack rewards.
    /// </summary>
    private const string RewardGoldName = "CommonGold";
    private const string RewardGemName = "CommonGem";
    private const string RewardPackName = "ShopCardPack01";

    private UISprite spriteTitle;
    private UISprite spriteReward;
    private UISprite spriteDisabled;
    private UILabel labelTitle;
    private UILabel labelDescription;
    private UILabel labelSlider;
    private UILabel labelState;
    private UILabel labelReward;
    private UISlider slider;

    private UIButton buttonGet;

    /// <summary>
    /// Ordering key built by SetSortPoint and read by AscendingSort, including on the other item
    /// being compared.
    /// </summary>
    private int sortPoint;
    private int id;

    private AtlasManager atlasManager;
    private CardInfoManager cardInfoManager;

    /// <summary>
    /// Maps each reward type to its sprite setter. Types without an entry log an error and keep the
    /// previous sprite.
    /// </summary>
    private delegate void MethodDelegateSprite(int subType);
    private Dictionary<PresentData.Type, MethodDelegateSprite> spriteMethods = new Dictionary<PresentData.Type, MethodDelegateSprite>();

    // ================================================================================
    // 함수
    // ================================================================================

    public int Id
    {
        set
        {
            id = value;
        }

        get
        {
            return id;
        }
    }

    /// <summary>
    /// 초기화한다.
    /// </summary>
    public void Init()
    {
        // These lookups are not checked here; each Set* method checks its own widget and logs if
        // it is missing.
        spriteTitle = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteTitleName, transform);
        spriteReward = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteRewardName, transform);
        spriteDisabled = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteDisabledName, transform);
        labelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelTitleName, transform);
        labelDescription = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelDescriptionName, transform);
        labelSlider = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelSliderName, transform);
        labelState = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelStateName, transform);
        labelReward = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelRewardName, transform);
        buttonGet = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonGetName, transform);
        // Takes the first UISlider found in this row's hierarchy.
        slider = GetComponentInChildren<UISlider>();

        // Each failed lookup returns early, which also skips AddMethods, so SetSpriteReward later
        // finds an empty table.
        if (slider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Manager를 찾는다.
        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        cardInfoManager = MonoSingleton<UtilManager>.Instance.FindComponent<CardInfoManager>("CardInfoManager");
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // 수령 버튼 초기화
        UILabel labelButtonGet = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("ButtonGet/Label", transform);
        if (labelButtonGet == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        labelButtonGet.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.QuestItem_Init01);

        // 리워드 타입별 함수를 추가한다.
        AddMethods();
    }

    /// <summary>
    /// 메소드를 추가한다.
    /// </summary>
    private void AddMethods()
    {
        // Cleared first because Dictionary.Add throws on a duplicate key when Init runs again.
        spriteMethods.Clear();
        spriteMethods.Add(PresentData.Type.Gold, SetSpriteRewardGold);
        spriteMethods.Add(PresentData.Type.Gem, SetSpriteRewardGem);
        spriteMethods.Add(PresentData.Type.Card, SetSpriteRewardCard);
        spriteMethods.Add(PresentData.Type.Pack, SetSpriteRewardPack);
    }

    /// <summary>
    /// 정렬
    /// </summary>
    public static int AscendingSort(Transform s1, Transform s2)
    {
        // A Transform without a QuestItem logs and compares as equal to the other item.
        QuestItem questItemS1 = s1.GetComponent<QuestItem>();
        if (questItemS1 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        QuestItem questItemS2 = s2.GetComponent<QuestItem>();
        if (questItemS2 == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        // Lower sortPoint comes first: rows with no state bonus, then in-progress rows, then
        // finished rows.
        if (questItemS1.sortPoint > questItemS2.sortPoint)
        {
            return 1;
        }
        else if (questItemS1.sortPoint < questItemS2.sortPoint)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// 퀘스트 정보를 설정한다.
    /// </summary>
    /// <param name="data">퀘스트 데이터</param>
    /// <param name="questGive">퀘스트 지급 정보</param>
    public void Set(QuestData data, XmlQuestGive.QuestGive questGive)
    {
        id = data.Id;

        // Each widget is filled independently; a missing one logs and leaves only its own part
        // unset.
        SetSortPoint(data);                                                                                       // 정렬
        SetSpriteTitle(questGive.icon);                                                                           // 타이틀 스프라이트
        SetSpriteReward((PresentData.Type)questGive.rewardType, questGive.rewardSubType);                         // 리워드 스프라이트
        SetLabelTitleDescription(questGive.textType);                                                             // 타이틀, 설명 레이블
        SetLabelReward(questGive.rewardQuantity);                                                                 // 리워드 레이블
        SetLabelState(data.State);                                                                                // 상태 메세지 레이블
        SetButtonGet(data.State);                                                                                 // 수령 버튼
        SetSlider(data.Value01, questGive.completeValue01, questGive.uiMinusValue);                               // 슬라이더
        SetDisabled(data.State);                                                                                  // 비활성화 이미지
    }

    /// <summary>
    /// 정렬 기준을 설정한다.
    /// </summary>
    private void SetSortPoint(QuestData data)
    {
        // Example: Type 3, SubType 12 gives 3012.
        sortPoint = data.Type * 1000 + data.SubType;

        // 일차월간은 차수를 없앤다.
        if (data.Type == (int)QuestGiveManager.QuestType.QuestTypeFirstJoin)
        {
            // This cancels the line above and leaves 0, so first-join quests are ordered among
            // themselves only by state.
            sortPoint -= (data.Type * 1000 + data.SubType);
        }

        // Example: an in-progress quest with Type 3 and SubType 12 gets 10003012, and a finished
        // one gets 20003012. Any other state keeps 3012 and sorts ahead of both.
        if (data.State == (int)QuestState.InProgress)
        {
            sortPoint += 10000000;
        }
        else if (data.State == (int)QuestState.Finish)
        {
            sortPoint += 20000000;
        }
    }

    /// <summary>
    /// 타이틀 스프라이드를 설정한다.
    /// </summary>
    /// <param name="spriteTitleName">타이틀 스프라이트 이름</param>
    private void SetSpriteTitle(string spriteTitleName)
    {
        // An empty icon name logs and keeps the prefab's sprite.
        if (string.IsNullOrEmpty(spriteTitleName) == true)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (spriteTitle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        spriteTitle.spriteName = spriteTitleName;
    }

    /// <summary>
    /// 리워드 스프라이트를 설정한다.
    /// </summary>
    /// <param name="type">리워드 타입</param>
    /// <param name="subType">타입에 따른 서브 타입</param>
    private void SetSpriteReward(PresentData.Type type, int subType)
    {
        if (spriteReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // An unregistered reward type logs and leaves the reward sprite as it is.
        if (spriteMethods.ContainsKey(type) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        spriteMethods[type](subType);
    }

    /// <summary>
    /// 타이틀, 설명 레이블을 설정한다.
    /// </summary>
    /// <param name="textType">텍스트 타입</param>
    private void SetLabelTitleDescription(int textType)
    {
        if (labelTitle == null || labelDescription == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Title and description ids come in pairs counted from TextType.QuestItemTitle. With
        // textType 3, the title reads QuestItemTitle + 2 and the description QuestItemTitle + 3.
        labelTitle.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)((int)TextType.QuestItemTitle + (textType - 1)));
        labelDescription.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)((int)TextType.QuestItemTitle + textType));
    }

    /// <summary>
    /// 리워드 레이블을 설정한다.
    /// </summary>
    /// <param name="quantity">수량</param>
    private void SetLabelReward(int quantity)
    {
        if (labelReward == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        labelReward.text = quantity.ToString();
    }

    /// <summary>
    /// 완료 여부 레이블을 설정한다.
    /// </summary>
    /// <param name="state">상태</param>
    private void SetLabelState(int state)
    {
        if (labelState == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // States other than InProgress and Finish leave the label text unchanged.
        if (state == (int)QuestState.InProgress)
        {
            labelState.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.QuestItem_SetLabelState01);
        }
        else if (state == (int)QuestState.Finish)
        {
            labelState.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.QuestItem_SetLabelState02);
        }
    }

    /// <summary>
    /// 수령 버튼을 설정한다.
    /// </summary>
    /// <param name="state">상태</param>
    private void SetButtonGet(int state)
    {
        if (buttonGet == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The claim button shows only in the Complete state.
        if (state == (int)QuestState.Complete)
        {
            buttonGet.gameObject.SetActive(true);
        }
        else
        {
            buttonGet.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 슬라이더를 설정한다.
    /// </summary>
    /// <param name="current">현재 값</param>
    /// <param name="max">최대 값</param>
    /// <param name="minusValue">차감할 값</param>
    private void SetSlider(int current, int max, int minusValue)
    {
        if (slider == null || labelSlider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Both values are shifted by uiMinusValue and then clamped at 0. Example: current 7, max
        // 10, minus 3 shows "4/7" and a slider of about 0.57; a current of 2 clamps to "0/7".
        current -= minusValue;
        max -= minusValue;

        if (current < 0)
        {
            current = 0;
        }

        if (max < 0)
        {
            max = 0;
        }

        // 레이블에 현재치 / 최대치를 설정한다.
        labelSlider.text = string.Format("{0}/{1}", current, max);
        // The float cast gives a fractional ratio instead of integer division.
        float point = (float)current / max;

        slider.value = point;
    }

    /// <summary>
    /// 비활성화 이미지를 설정한다.
    /// </summary>
    /// <param name="state">상태</param>
    private void SetDisabled(int state)
    {
        if (spriteDisabled == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Only finished quests get the overlay.
        if (state == (int)QuestState.Finish)
        {
            spriteDisabled.gameObject.SetActive(true);
        }
        else
        {
            spriteDisabled.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// subType is unused for gold, gem and pack; only card rewards read it.
    /// </summary>
    private void SetSpriteRewardGold(int subType)
    {
        spriteReward.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
        spriteReward.spriteName = RewardGoldName;
        // Sizes are fixed per reward kind: 55x55 for gold and gem, 46x74 for the pack, 51x66 for
        // card art.
        spriteReward.SetDimensions(55, 55);
    }

    private void SetSpriteRewardGem(int subType)
    {
        spriteReward.atlas = LoadAtlas(AtlasManager.AtlasType.CommonAtlas);
        spriteReward.spriteName = RewardGemName;
        spriteReward.SetDimensions(55, 55);
    }

    private void SetSpriteRewardPack(int subType)
    {
        spriteReward.atlas = LoadAtlas(AtlasManager.AtlasType.ShopAtlas);
        spriteReward.spriteName = RewardPackName;
        spriteReward.SetDimensions(46, 74);
    }

    private void SetSpriteRewardCard(int subType)
    {
        if (cardInfoManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // subType is read as an Identifier.Type, and the card's Ability supplies the illustration
        // atlas number.
        Identifier identifier = cardInfoManager.GetIdentifier((Identifier.Type)subType);
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Ability ability = cardInfoManager.GetAbility(identifier.TheType);
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        SetIllustrationSprite(identifier, ability.Illustration);
    }

    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        // A null object returns quietly without logging, unlike the other failures in this method.
        GameObject gameObject = atlasManager.Load(type, true);
        if (gameObject == null)
        {
            return null;
        }

        UIAtlas uiAtlas = gameObject.GetComponent<UIAtlas>();
        if (uiAtlas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        return uiAtlas;
    }

    /// <summary>
    /// 실루엣 스프라이트를 설정한다.
    /// 1. (identifier).Type에 해당하는 스프라이트가 있다면 스프라이트를 출력한다.
    /// - identifier.TheType.ToString()으로 스프라이트가 있는지 확인
    /// 2. 없다면 Illustration에 해당하는 UIAtlas에서 identifier.TheIllustrationType에 해당하는 스프라이트를 출력한다.
    /// - (identifier).TheIllustrationType.ToString()으로 스프라이트가 있는지 확인
    /// 3. 그것도 없다면, (identifier).Kind에 해당하는 실루엣 스프라이트를 출력한다.
    /// - UnitDefault, MagicDefault
    /// </summary>
    /// <param name="identifier">식별자</param>
    /// <param name="illustrationNum">일러스트 넘버</param>
    private void SetIllustrationSprite(Identifier identifier, int illustrationNum)
    {
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // ************************************************************
        // UIAtlas 로딩
        // ************************************************************
        AtlasManager.AtlasType type = (AtlasManager.AtlasType)illustrationNum;

        // The illustration number is cast directly to an AtlasType; if that atlas cannot load,
        // Illustration01 is tried instead.
        UIAtlas uiAtlas = LoadAtlas(type);
        if (uiAtlas == null)
        {
            type = AtlasManager.AtlasType.Illustration01;
            uiAtlas = LoadAtlas(type);
        }

        if (uiAtlas == null)
        {
            return;
        }

        // Records the atlas actually used, which differs from illustrationNum after the fallback.
        spriteReward.TheAtlasType = type;
        spriteReward.atlas = uiAtlas;

        // ************************************************************
        // 스프라이트 설정
        // ************************************************************
        // 1. (identifier).Type으로 시도한다
        if (uiAtlas.GetSprite(identifier.TheType.ToString()) != null)
        {
            // Returns before SetDimensions, so a direct match keeps the sprite's current size.
            spriteReward.spriteName = identifier.TheType.ToString();
            return;
        }

        // 2. (identifier).TheIllustrationType으로 시도한다
        if (identifier.TheIllustrationType != Identifier.IllustrationType.Undefined)
        {
            spriteReward.spriteName = identifier.TheIllustrationType.ToString();
        }
        else if (identifier.TheKind == Identifier.Kind.Unit)
        {
            spriteReward.spriteName = "UnitDefault";
        }
        else if (identifier.TheKind == Identifier.Kind.Magic)
        {
            spriteReward.spriteName = "MagicDefault";
        }

        // If the illustration type is Undefined and the kind is neither Unit nor Magic, the sprite
        // name stays unchanged but the size still becomes 51x66.
        spriteReward.SetDimensions(51, 66);
    }
}
