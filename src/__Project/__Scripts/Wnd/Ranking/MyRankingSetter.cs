/*
 * Fills a ranking panel with a rank name, place, points, streak, wins, top points and rank images.
 * Init looks up the user manager and the two rank sprites under the given transform, then attaches
 * the label manager and prepares the rank setter. AddTextType builds the table that maps each rank
 * type to its display text. ShowMyRanking reads the player's own values from the user manager's
 * rank data, while ShowRanking takes the same values as arguments. Both show methods need Init and
 * AddTextType to have run first; until then they log an error and leave the labels as they were.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 내 계급 표시 클래스.
/// @date 2014/04/24 리팩토링
/// </summary>
public class MyRankingSetter
{
    /// <summary>
    /// 계급 스프라이트의 이름.
    /// </summary>
    private const string SpriteNameTier = "SpriteTier";
    
    /// <summary>
    /// 타입 스프라이트의 이름.
    /// </summary>
    private const string SpriteNameType = "SpriteType";
    
    /// <summary>
    /// 계급 단계 문자열로 교체할 토큰.
    /// </summary>
    private const string Token = "[-]";
    
    /// <summary>
    /// 계급 3단계.
    /// </summary>
    private const string Tier03 = " III[-]";
    
    /// <summary>
    /// 계급 2단계.
    /// </summary>
    private const string Tier02 = " II[-]";
    
    /// <summary>
    /// 계급 1단계.
    /// </summary>
    private const string Tier01 = " I[-]";

    /// <summary>
    /// 라벨 타입 정의.
    /// </summary>
    private enum Label
    {
		LabelPoint, 	// 포인트.
		LabelRanking,	// 등수.
		LabelType, 	// 타입.
		LabelStreak, 	// 연승.
		LabelWin, 	// 승리.
		LabelTopPoint 	// 최고 포인트.
    };
    
    /// <summary>
    /// 스프라이트 타입.
    /// </summary>
    private UISprite spriteType;
    
    /// <summary>
    /// 스프라이트 계급.
    /// </summary>
    private UISprite spriteTier;

    /// <summary>
    /// 유저 매니저.
    /// </summary>
    private UserManager userManager;
    
    /// <summary>
    /// UI 랭크 셋터.
    /// </summary>
    private RankUISetter rankUISetter = new RankUISetter();
    
    /// <summary>
    /// 라벨 매니저.
    /// </summary>
    private LabelManager<Label> labelManager = new LabelManager<Label>();
    
    /// <summary>
    /// [계급 타입, 문자열]
    /// </summary>
    private Dictionary<Rank.Type, string> textType = new Dictionary<Rank.Type, string>();

    /// <summary>
    /// 초기화.
    /// @date 2014/01/09 Initialize
    /// </summary>
    public void Init(Transform theTransform)
    {
        // 유저 매니저.
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>();
        // Init stops at the first lookup that fails, so the later fields stay unset; a missing
        // user manager also makes both show methods stop at their own check.
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // 계급 이미지.
        spriteType = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameType, theTransform);
        // The numbers passed to ErrorLog here, 1 to 3, tell which of the three lookups failed.
        if (spriteType == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 계급 단계 이미지.
        spriteTier = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTier, theTransform);
        if (spriteTier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        // 라벨 매니저 각 타입 추가.
        labelManager.Attach(theTransform);
        
        // 랭크 셋터 초기화.
        rankUISetter.Init();
    }
    
    /// <summary>
    /// 문자열 추가.
    /// @date 2014/04/24 AddTextType
    /// </summary>
    public void AddTextType()
    {
        // 비우고 시작.
        textType.Clear();

        // Holds the localized text for one metal. Each tier entry replaces every "[-]" in it with
        // a suffix that itself ends in "[-]", so a text such as "Gold[-]" becomes "Gold II[-]" for
        // Gold2.
        string beforeToken;		// 토큰 교체 전의 문자열.

        // 동.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice01);
        // Dictionary.Add throws on a key that is already present, so a second call to AddTextType
        // works only because of the Clear above.
        textType.Add(Rank.Type.Bronze3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.Bronze2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.Bronze1, beforeToken.Replace(Token, Tier01));
            
        // 은.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice02);
        textType.Add(Rank.Type.Silver3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.Silver2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.Silver1, beforeToken.Replace(Token, Tier01));
            
        // 금.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice03);
        textType.Add(Rank.Type.Gold3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.Gold2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.Gold1, beforeToken.Replace(Token, Tier01));
            
        // 백금.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice04);
        textType.Add(Rank.Type.Platinum3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.Platinum2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.Platinum1, beforeToken.Replace(Token, Tier01));
            
        // 다이아.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice05);
        textType.Add(Rank.Type.Diamond3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.Diamond2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.Diamond1, beforeToken.Replace(Token, Tier01));
            
        // 천년성.
        beforeToken = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice06);
        // The table now holds eighteen keys, six metals times three tiers. Any other Rank.Type
        // makes the show methods log error 2 and return before a label is changed.
        textType.Add(Rank.Type.MillenniumStar3, beforeToken.Replace(Token, Tier03));
        textType.Add(Rank.Type.MillenniumStar2, beforeToken.Replace(Token, Tier02));
        textType.Add(Rank.Type.MillenniumStar1, beforeToken.Replace(Token, Tier01));
    }

    /// <summary>
    /// 내 타입에 대한 문자열 출력.
    /// @date 2014/04/24 리팩토링
    /// </summary>
    public void ShowMyRanking()
    {
        // 유저 매니저.
        if(userManager == null)
        {
            // The user manager is read for every value below, so nothing can be shown without it.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // 자신의 타입.
        Rank.Type type = userManager.Rank.Type(userManager.MyAccount);

        // 타입 검사.
        if (!textType.ContainsKey(type))
        {
            // Returning here leaves all six labels and both sprites showing whatever an earlier
            // call set.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 타입.
        labelManager.SetLabel(Label.LabelType, textType[type]);
		
		// 순위.
        int ranking = userManager.Rank.Ranking(userManager.MyAccount);

        // 승리.
        int win = userManager.Rank.Win(userManager.MyAccount);
        
        // A ranking of 0 counts as unranked. The same format text then gets "- " instead of a
        // number, so 12 shows as the place 12 and 0 shows as a dash.
        if (ranking != 0)
        {  
            labelManager.SetLabel(Label.LabelRanking, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking01), ranking));
        }
        else    
        {
            labelManager.SetLabel(Label.LabelRanking, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking01), "- "));                  
        }    
        
        
        // 포인트.
        labelManager.SetLabel(Label.LabelPoint, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankingItem_Init01), userManager.Rank.Point(userManager.MyAccount)));

        // 연승.
        labelManager.SetLabel(Label.LabelStreak, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking02), userManager.Rank.Streak(userManager.MyAccount)));
        
        // 승리.
        labelManager.SetLabel(Label.LabelWin, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking03), win));
        
        // 최고 포인트.
        labelManager.SetLabel(Label.LabelTopPoint, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankingItem_Init01), userManager.Rank.TopPoint(userManager.MyAccount)));

        // 등급 이미지.
        rankUISetter.Do(type, spriteType, spriteTier, true);
    }
    /// <summary>
    /// 해당 타입에 대한 문자열 출력.
    /// @date 2014/04/24 리팩토링
    /// </summary>
    public void ShowRanking(Rank.Type type, int point, int streak, int win, int topPoint, int ranking)
    {
        // 유저 매니저.
        if(userManager == null)
        {
            // ShowRanking never reads the user manager, but this check still stops it until Init
            // has found one.
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
   
        // 타입 검사.
        if (!textType.ContainsKey(type))
        {
            // The type comes from the caller, so an unknown value is caught here rather than by
            // the dictionary indexer below, which would throw.
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // 타입.
        labelManager.SetLabel(Label.LabelType, textType[type]);
       
		// 순위.
		if (ranking != 0)
        {  
            // Same rule as in ShowMyRanking: a ranking of 0 is shown as "- " rather than as a
            // place.
            labelManager.SetLabel(Label.LabelRanking, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking01), ranking));
        }
        else    
        {                    
            labelManager.SetLabel(Label.LabelRanking, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking01), "- ")); 
        } 
            
        // 포인트.
        labelManager.SetLabel(Label.LabelPoint, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankingItem_Init01), point));

        // 연승.
        labelManager.SetLabel(Label.LabelStreak, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking02), streak));
        
        // 승리.
        labelManager.SetLabel(Label.LabelWin, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.MyRankingSetter_ShowMyRanking03), win));

        // 최고 포인트.
        labelManager.SetLabel(Label.LabelTopPoint, string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.RankingItem_Init01), topPoint));

        // 등급 이미지.
        rankUISetter.Do(type, spriteType, spriteTier, true);
    }
}
