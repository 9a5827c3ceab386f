/*
 * Fills one row of the ranking list: the ranking number or a top-three medal, the nation sprite,
 * the point text, the nickname and the rank sprites. Init stores the account and runs the setters
 * in order. Each setter looks up its child widget by name and returns quietly if it is absent.
 * NoneData (-1) marks a missing ranking or point and is shown as NoneDataString. Account and
 * NickName stay readable so the ranking window can request that player's deck when the row's deck
 * button is clicked.
 */
using UnityEngine;

public class RankingItem : MonoBehaviour
{
    /// <summary>
    /// Sentinel for a ranking or point value the row has no data for.
    /// </summary>
    protected const int NoneData = -1;
    
    protected const string LabelRankingName = "LabelRanking";
    protected const string LabelPointName = "LabelPoint";
    protected const string LabelNickNameName = "LabelNickName";
    protected const string LabelNameShowDeck = "SpriteDeck/LabelShowDeck";

    protected const string SpriteTypeName = "SpriteType";
    protected const string SpriteRankingName = "SpriteRanking";
    protected const string SpriteTierName = "SpriteTier";
    protected const string SpriteHighRankingName = "SpriteHighRanking";
    protected const string SpriteNameNation = "SpriteNation"; 

    protected const string prefixName= "LobbyRankingMedal";
    protected const string NoneDataString = " - ";
    
    /// <summary>
    /// Stored as given, including negative values; the ranking window opens no deck for rows whose
    /// account is below zero.
    /// </summary>
    protected int account;

    protected string nickName = string.Empty;
    
    protected RankUISetter rankUISetter = new RankUISetter();

    protected UILabelSetter uiLabelSetter = new UILabelSetter();
    
    public int Account
    {
        get
        {
            return account;
        }
    }
    
    public string NickName
    {
        get
        {
            return nickName;
        }
    }
    
    public void Init(int theAccount, int theRanking, int thePoint, int theType, string theNickName, int theNation)
    {
        account = theAccount;

        SetRankingLabelAndSprite(theRanking, theNation);

        SetPoint(thePoint);

        SetNickName(theNickName);
        
        SetSpriteRankTypeAndTier(theType);

        InitUILabelSetter();
    }
    
    /// <summary>
    /// If any of the three sprites is missing, the ranking text is still set, but the medal and
    /// nation are left untouched.
    /// </summary>
    protected virtual void SetRankingLabelAndSprite(int theRanking, int theNation)
    {
        UILabel labelRanking = GetLabel(LabelRankingName, transform);
        
        if (labelRanking == null)
        {
            return;
        }
        
        if (theRanking == NoneData)
        {
            labelRanking.text = NoneDataString;
        }
        else
        {
            labelRanking.text = theRanking.ToString();
        }
        
        UISprite spriteHighRanking = GetSprite(SpriteHighRankingName, transform);

        UISprite spriteRanking = GetSprite(SpriteRankingName, transform);
        
        UISprite spriteNation = GetSprite(SpriteNameNation, transform);

        if (spriteHighRanking == null || spriteRanking == null || spriteNation == null)
        {
            return;
        }
        
        // Ranks 1 to 3 replace the number with a medal sprite, e.g. ranking 2 uses
        // "LobbyRankingMedal02". Every other value, including -1 and 0, hides the medal instead.
        if (theRanking > 0 && theRanking <= 3)
        {
            labelRanking.gameObject.SetActive(false);

            spriteRanking.gameObject.SetActive(false);

            spriteHighRanking.spriteName = prefixName + theRanking.ToString("00");
        }
        else
        {
            spriteHighRanking.gameObject.SetActive(false);
        }
        
        // The sprite name is the name of the Nation.Type value that the integer casts to.
        spriteNation.spriteName = ((Nation.Type)theNation).ToString();
    }

    protected void SetPoint(int thePoint)
    {
        UILabel labelPoint = GetLabel(LabelPointName, transform);
        
        if (labelPoint == null)
        {
            return;
        }
        
        // Both branches fill the same localized template; only the argument differs.
        if (thePoint == NoneData)
        {
            labelPoint.text = string.Format(MonoSingleton<TextManager>.Instance.
                GetValue(TextType.RankingItem_Init01), NoneDataString);
        }
        else
        {
            labelPoint.text = string.Format(MonoSingleton<TextManager>.Instance.
                GetValue(TextType.RankingItem_Init01), thePoint);
        }
    }
    
    protected void SetNickName(string theNickName)
    {
        UILabel labelNickName = GetLabel(LabelNickNameName, transform);
        
        if (labelNickName == null)
        {
            return;
        }
        
        // The label shows the placeholder, but the stored nickName keeps the empty string.
        if (theNickName == string.Empty)
        {
            labelNickName.text = NoneDataString;
        }
        else
        {
            labelNickName.text = theNickName;
        }
        
        nickName = theNickName;
    }
    
    protected void SetSpriteRankTypeAndTier(int theType)
    {
        UISprite spriteType = GetSprite(SpriteTypeName, transform);
        
        UISprite spriteTier = GetSprite(SpriteTierName, transform);
        
        if (spriteType == null || spriteTier == null)
        {
            return;
        }
        
        // Each row builds its own lookup tables before Do, and the tier sprite is not made pixel
        // perfect here.
        rankUISetter.Init();

        rankUISetter.Do((Rank.Type)theType, spriteType, spriteTier, false);
    }

    protected virtual void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        uiLabelSetter.AddLabelPathAndTextType(LabelNameShowDeck, TextType.RankingItem_InitUILabelSetter01);

        uiLabelSetter.SetUILabelText();
    }
    
    /// <summary>
    /// Returns null without logging, unlike GetSprite, which logs every miss.
    /// </summary>
    protected UILabel GetLabel(string labelName, Transform theTransform)
    {
        UILabel label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(labelName, theTransform);
        
        if (label == null)
        {
            return null;
        }
        
        return label;
    }
    
    protected UISprite GetSprite(string spriteName, Transform theTransform)
    {
        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(spriteName, theTransform);

        if (sprite == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return null;
        }

        return sprite;
    }
}
