/*
 * Displays the season reward earned for a player's best league points and times its appearance
 * around notice web views. SetSeasonNumberAndSeasonRank fills the title, tier label and reward
 * grid, then by default starts a state machine that OnUpdate advances each frame. The machine
 * waits for the cafe notice or five seconds, waits for the notice manager to have no children,
 * waits for the lobby notice, reveals the panel with its effects, and removes the change effect
 * 2.45 seconds later. Rewards queued through AddSeasonRewardList are shown one per close button
 * press and skip straight to the reveal step. subState and lapse are shared by all these steps.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시즌 보상 창 클래스
/// </summary>
public class SeasonRewardWnd : Wnd
{
    /// <summary>
    /// Cast to int as the index passed to GetPrefab.
    /// </summary>
    private enum PrefabName
    {
        SeasonRewardItem,
    }

    // 서브 요청 상태
    private enum SubState
    {
        /// <summary>
        /// None leaves OnUpdate idle; each other state's handler moves to the next state in the
        /// listed order, and the last one returns to None.
        /// </summary>
        None,
        ProcessStartWebView,
        ProcessEndWebView,
        ProcessStartLobbyWebView,
        ProcessEndLobbyWebView,
        ProcessDestroyChangeEffect,
    }

    private const string ButtonNameButtonClose = "ButtonClose";

    private const string LabelNameLabelType = "LabelType";
    private const string LabelNameLabelTitle = "LabelTitle";

    private const string PanelNamePanel = "Panel";

    /// <summary>
    /// Closing color tag that AddTextType looks for in each rank name text; each tier constant
    /// below puts a space and a Roman numeral before the tag and keeps the tag itself.
    /// </summary>
    private const string Token = "[-]";
    private const string Tier03 = " III[-]";
    private const string Tier02 = " II[-]";
    private const string Tier01 = " I[-]";

    /// <summary>
    /// Timeout in seconds, measured against lapse, after which the notice wait steps stop waiting
    /// and move on.
    /// </summary>
    private const float Length = 5f;

    // 현재 랭크 타입
    private int currentRanktype;

    // 경과 시간
    private float lapse;

    // 시즌 보상 패널
    private UIPanel panel;
    // 선수 타이틀
    private UILabel labelTitle;
    // 선수 타입
    private UILabel labelType;

    // 시즌 보상을 관리하는 매니저
    private SeasonRewardManager seasonRewardManager;

    // 방청객 이펙트
    private Effect effectNPC;
    // 변신 이펙트
    private Effect effectChange;
    // 선수 왕관 이펙트
    private Effect effectCrown;

    // 노티스
    private NoticeManager noticeManager;

    // 텍스트 타입
    private Dictionary<Rank.Type, string> textType = new Dictionary<Rank.Type, string>();

    // 현재 수령해야 할 시즌 보상
    private Dictionary<int, int> seasonRewardList = new Dictionary<int, int>();

    // 서브 요청 상태
    private SubState subState;

    // 시즌 보상 그리드
    private UIGrid uiGrid;

    // 이펙트 매니저
    private EffectManager effectManager;

    public override void SetType()
    {
        wndType = WndType.SeasonReward;
    }

    /// <summary>
    /// Looks up the panel, labels, reward manager, notice manager, grid and effect manager in that
    /// order and stops at the first one missing, logging its numbered error; hiding the panel and
    /// setting the rank texts and fixed labels happen only if all are found.
    /// </summary>
    protected override void OnInit()
    {
        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(PanelNamePanel, this.transform);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        labelTitle = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLabelTitle, panel.transform);
        if (labelTitle == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        labelType = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLabelType, panel.transform);
        if (labelType == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        seasonRewardManager = MonoSingleton<UtilManager>.Instance.FindComponent<SeasonRewardManager>("SeasonRewardManager");
        if (seasonRewardManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // The reward and rank XML must be loaded before any call to CaculationRank or
        // GetSeasonRewardDisPlays, which read the tables it fills.
        seasonRewardManager.LoadXml();

        noticeManager = MonoSingleton<UtilManager>.Instance.FindComponent<NoticeManager>();
        if (noticeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        uiGrid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>("Panel/Grid", transform);
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>();
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // The panel stays hidden until OnProcessEndLobbyWebView reveals it, so rewards appear only
        // after the notice waits finish.
        panel.gameObject.SetActive(false);

        AddTextType();
        InitUILabelSetter();
    }

    /// <summary>
    /// 텍스트 타입을 추가한다.
    /// </summary>
    public void AddTextType()
    {
        // Clearing first keeps a repeated call from hitting duplicate keys in Add.
        textType.Clear();

        string text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice01);
        textType.Add(Rank.Type.Bronze3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.Bronze2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.Bronze1, text.Replace(Token, Tier01));

        text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice02);
        textType.Add(Rank.Type.Silver3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.Silver2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.Silver1, text.Replace(Token, Tier01));

        text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice03);
        textType.Add(Rank.Type.Gold3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.Gold2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.Gold1, text.Replace(Token, Tier01));

        text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice04);
        textType.Add(Rank.Type.Platinum3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.Platinum2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.Platinum1, text.Replace(Token, Tier01));

        text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice05);
        textType.Add(Rank.Type.Diamond3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.Diamond2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.Diamond1, text.Replace(Token, Tier01));

        text = MonoSingleton<TextManager>.Instance.GetValue(TextType.RankUpDownEvent_SetLabelRankNotice06);
        textType.Add(Rank.Type.MillenniumStar3, text.Replace(Token, Tier03));
        textType.Add(Rank.Type.MillenniumStar2, text.Replace(Token, Tier02));
        textType.Add(Rank.Type.MillenniumStar1, text.Replace(Token, Tier01));
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(this.transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelGet", TextType.SeasonRewardWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelReward", TextType.SeasonRewardWnd_InitUILabelSetter02);
        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// A null panel means OnInit stopped early, so clicks are ignored.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (buttonName.Equals(ButtonNameButtonClose))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

            // With no queued rewards, closing just hides the window.
            if (seasonRewardList.Count == 0)
            {
                this.Hide();
                return;
            }

            // Otherwise the window is reused for the next queued season: whichever entry the
            // enumerator yields first is shown and removed, so each press shows one reward until
            // the queue is empty.
            var enumerator = seasonRewardList.GetEnumerator();
            if (enumerator.MoveNext() == false)
            {
                this.Hide();
                seasonRewardList.Clear();

                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // Restarting the scale tween replays the opening animation for the next reward.
            TweenScale theTweenScale = panel.GetComponent<TweenScale>();
            if (theTweenScale != null)
            {
                theTweenScale.ResetToBeginning();
                theTweenScale.PlayForward();
            }

            // The stored value is passed as topPoint, and false skips the notice waits because
            // subState is set straight to the reveal step below.
            SetSeasonNumberAndSeasonRank(enumerator.Current.Key, enumerator.Current.Value, false);
            // The key is read from Current before Remove runs, and the enumerator is not advanced
            // afterwards.
            seasonRewardList.Remove(enumerator.Current.Key);

            subState = SubState.ProcessEndLobbyWebView;

            Show();
        }
    }

    /// <summary>
    /// 왕관 이펙트를 생성한다.
    /// </summary>
    private void CreateEffectCrown()
    {
        // A currentRanktype of 0 logs an error and skips both effects and the rank sound.
        if (effectManager == null || seasonRewardManager == null || currentRanktype == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Old effects are removed first so a repeated reveal does not stack two crowns.
        DestroyEffect(effectCrown);
        DestroyEffect(effectChange);

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultRank);

        effectChange = effectManager.Create(Effect.Type.UIGameResultRankChange, panel.transform);
        // The crown is chosen by the corrected rank; for example Gold2 is stored as Gold3 and gets
        // the gold result effect.
        effectCrown = effectManager.Create(seasonRewardManager.GetRankEffect((Rank.Type)currentRanktype), panel.transform);

        effectCrown.transform.localPosition = Vector3.up * 5.81f + Vector3.back * 0.5f;
        effectCrown.transform.localScale = Vector3.one * 0.6f;
    }

    /// <summary>
    /// 이펙트를 제거한다.
    /// </summary>
    /// <param name="effect"> 제거할 이펙트 </param>
    private void DestroyEffect(Effect effect)
    {
        // Unity defers Destroy to the end of the frame; the field still refers to the object, but
        // a destroyed Unity object compares equal to null afterwards.
        if (effect != null)
        {
            Destroy(effect.gameObject);
        }
    }

    /// <summary>
    /// Destroying effectNPC here lets OnProcessEndLobbyWebView create a fresh one on the next
    /// reveal, since the destroyed object then compares equal to null.
    /// </summary>
    protected override void OnHide()
    {
        DestroyEffect(effectCrown);
        DestroyEffect(effectChange);

        DestroyEffect(effectNPC);
    }

    /// <summary>
    /// 시즌 넘버와 시즌 랭크를 설정하고 웹뷰 가능여부 상태를 갱신한다.
    /// </summary>
    /// <param name="seasonNumber"> 시즌 넘버 </param>
    /// <param name="topPoint"> 최고 리그 포인트 </param>
    /// <param name="startUpdate"> 상태 갱신 시작 여부 </param>
    public void SetSeasonNumberAndSeasonRank(int seasonNumber, int topPoint, bool startUpdate = true)
    {
        // Any of these being null means OnInit stopped early.
        if (panel == null || labelTitle == null || labelType == null || seasonRewardManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // CaculationRank walks the rating thresholds loaded by LoadXml to turn the best points
        // into a rank.
        Rank.Type rankType = seasonRewardManager.CaculationRank(topPoint);
        // textType has entries only for Bronze3 through MillenniumStar1, so a rank outside that
        // set makes the indexer throw.
        labelType.text = textType[rankType];

        labelTitle.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.SeasonRewardWnd_SetSeasonNumberAndSeasonRank01),
            seasonNumber);

        // CorrectionRank folds every tier of a rank into its III tier, for example Platinum1
        // becomes Platinum3, and ranks outside Silver to MillenniumStar become None;
        // CreateEffectCrown reads this value later.
        currentRanktype = seasonRewardManager.CorrectionRank(rankType);

        // The uncorrected rank is passed on because GetSeasonRewardDisPlays applies CorrectionRank
        // itself.
        AddChild(seasonNumber, (int)rankType);

        // Queued rewards shown from OnClick pass false and set subState themselves.
        if (startUpdate == false)
        {
            return;
        }

        subState = SubState.ProcessStartWebView;
        // lapse marks the start of the five second wait in OnProcessStartWebView.
        lapse = Time.time;
    }

    /// <summary>
    /// Returns the named UISprite under transform, or null when GetChild finds none.
    /// </summary>
    private UISprite GetSprite(string child, Transform transform)
    {
        UISprite theUISprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(child, transform);
        if (theUISprite == null)
        {
            return null;
        }

        return theUISprite;
    }

    /// <summary>
    /// 시즌 보상을 그리드에 추가한다.
    /// </summary>
    /// <param name="seasonType"> 시즌 타입 </param>
    /// <param name="rankType"> 랭크 타입 </param>
    private void AddChild(int seasonType, int rankType)
    {
        if (uiGrid == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Old reward items are removed before new ones are added, so the grid holds only the
        // current season's rewards.
        NGUITools.DestroyChildren(uiGrid.transform);

        List<XmlSeasonReward.DisPlay> disPlays = seasonRewardManager.GetSeasonRewardDisPlays(seasonType, rankType);
        // A missing season, an unmatched rank or an empty list leaves the grid empty.
        if (disPlays == null || disPlays.Count == 0)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // One item per display entry; a failed instantiation or a missing SeasonRewardItem
        // component stops the loop and leaves the items already added in place.
        foreach (var display in disPlays)
        {
            GameObject theItem = NGUITools.AddChild(uiGrid.gameObject, GetPrefab((int)PrefabName.SeasonRewardItem));
            if (theItem == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(3);
                return;
            }

            SeasonRewardItem theSeasonRewardItem = theItem.GetComponent<SeasonRewardItem>();
            if (theSeasonRewardItem == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(4);
                return;
            }

            theSeasonRewardItem.Init();
            theSeasonRewardItem.Set(display.type, display.subType, display.quantity);
            MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(theItem.transform);
        }

        // Asks NGUI to lay out the new items on the grid's next update.
        uiGrid.repositionNow = true;
    }

    /// <summary>
    /// Runs the handler for the current subState once per frame; None does nothing.
    /// </summary>
    protected override void OnUpdate()
    {
        if (subState == SubState.ProcessStartWebView)
        {
            OnProcessStartWebView();
        }
        else if (subState == SubState.ProcessEndWebView)
        {
            OnProcessEndWebView();
        }
        else if (subState == SubState.ProcessStartLobbyWebView)
        {
            OnProcessStartLobbyWebView();
        }
        else if (subState == SubState.ProcessEndLobbyWebView)
        {
            OnProcessEndLobbyWebView();
        }
        else if (subState == SubState.ProcessDestroyChangeEffect)
        {
            OnProcessDestroyChangeEffect();
        }
    }

    /// <summary>
    /// 웹뷰가 뜨기 시작했을 때 처리한다.
    /// </summary>
    private void OnProcessStartWebView()
    {
        if (noticeManager == null)
        {
            return;
        }

        // Moves on as soon as the cafe notice check is set, or after Length seconds without it.
        if (noticeManager.TheCheckCafeNotice == false && Time.time - lapse < Length)
        {
            return;
        }

        subState = SubState.ProcessEndWebView;
    }

    /// <summary>
    /// 웹뷰가 사라진 후 처리한다.
    /// </summary>
    private void OnProcessEndWebView()
    {
        if (noticeManager == null)
        {
            return;
        }

        // Waits while any notice object is still a child of the notice manager, which this code
        // treats as the web view still being open.
        if (noticeManager.transform.childCount != 0)
        {
            return;
        }

        // Resets the timer so the lobby notice gets its own five seconds.
        lapse = Time.time;
        subState = SubState.ProcessStartLobbyWebView;
    }

    /// <summary>
    /// 로비 노티스가 다시 한번 나올 동안 기다린다.
    /// </summary>
    private void OnProcessStartLobbyWebView()
    {
        if (noticeManager == null)
        {
            return;
        }

        // A finished notice sequence ends this wait at once.
        if (noticeManager.IsShowComplete() == true)
        {
            subState = SubState.ProcessEndLobbyWebView;
            return;
        }

        // Keeps waiting only while no notice has appeared and less than Length seconds have
        // passed; after that, the next state waits for any notice to close.
        if (noticeManager.transform.childCount == 0 && Time.time - lapse < Length)
        {
            return;
        }

        subState = SubState.ProcessEndLobbyWebView;
    }

    /// <summary>
    /// 시즌 보상 창을 활성화 시키고 효과를 처리한다.
    /// </summary>
    private void OnProcessEndLobbyWebView()
    {
        if (noticeManager == null || panel == null)
        {
            return;
        }

        // Waits for every notice to close before the panel is shown.
        if (noticeManager.transform.childCount != 0)
        {
            return;
        }

        panel.gameObject.SetActive(true);

        // The audience effect is created once per showing and kept across queued rewards until
        // OnHide destroys it.
        if (effectNPC == null)
        {
            effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, panel.transform);
        }

        CreateEffectCrown();

        subState = SubState.ProcessDestroyChangeEffect;
        // lapse now times the change effect's 2.45 second lifetime before
        // OnProcessDestroyChangeEffect removes it.
        lapse = Time.time;
    }

    /// <summary>
    /// 변신 이펙트를 지운다.
    /// </summary>
    private void OnProcessDestroyChangeEffect()
    {
        if (Time.time - lapse < 2.45f)
        {
            return;
        }

        // 변신 이펙트 Destroy
        if (effectChange != null)
        {
            Destroy(effectChange.gameObject);
        }

        subState = SubState.None;
    }

    /// <summary>
    /// 시즌보상 리스트에 추가한다.
    /// </summary>
    /// <param name="seasonNumber"> 시즌 넘버 </param>
    /// <param name="rankType"> 현재 랭크 타입 </param>
    public void AddSeasonRewardList(int seasonNumber, int rankType)
    {
        // A season already queued is rejected and logged, so each season holds one entry.
        if (seasonRewardList.ContainsKey(seasonNumber))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        seasonRewardList.Add(seasonNumber, rankType);
    }
}
