/*
 * Builds the UI once: loads every font, a fixed set of atlases and the main windows, then attaches
 * and initializes those windows under the top window. OnInit looks up nine managers by name, OnDo
 * shows a simple loading window and empties the window table, and OnUpdate runs one phase per
 * call: fonts, atlases, window creation, then setup. The setup phase hides the loading window,
 * lets five managers initialize their windows, and ends the loading state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWndLoading : BaseLoading {

    /// <summary>
    /// Each phase finishes in a single call and sets the next value.
    /// </summary>
    private enum SubState {
        None = 0,
        ProcessLoadFont,
        ProcessLoadAtlas,
        ProcessLoadUI,
        ActionInitUI,
        End,
    }

    private List<FontManager.FontType> fontTypes = new List<FontManager.FontType>();
    private List<AtlasManager.AtlasType> atlasTypes = new List<AtlasManager.AtlasType>();
    private List<WndType> wndTypes = new List<WndType>();
    /// <summary>
    /// Created windows keyed by type; filled in OnProcessLoadUI and walked three times in
    /// OnActionInitUI.
    /// </summary>
    private Dictionary<WndType, Wnd> wnds = new Dictionary<WndType, Wnd>();

    private SubState subState;

    private TopWnd topWnd;
    private UIManager uiManager;
    private ReceiveActionManager receiveActionManager;
    private TrainingManager trainingManager;
    private LoadingManager loadingManager;
    private AtlasManager atlasManager;
    private FontManager fontManager;
    private ChallengeManager challengeManager;
    private TutorialStageManager tutorialStageManager;

    /// <summary>
    /// Lookups stop at the first missing manager and log its numbered error; the type lists are
    /// then never filled, so later phases have nothing to load.
    /// </summary>
    protected override void OnInit() {

        uiManager = MonoSingleton<UtilManager>.Instance.FindComponent<UIManager>("UIManager");
        if (uiManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        receiveActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<ReceiveActionManager>("ReceiveActionManager");
        if (receiveActionManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        loadingManager = MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>("LoadingManager");
        if (loadingManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        fontManager = MonoSingleton<UtilManager>.Instance.FindComponent<FontManager>("FontManager");
        if (fontManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
        if (challengeManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
        if (tutorialStageManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        AddFontTypes();
        AddAtlasTypes();
        AddWndTypes();
    }

    private void AddFontTypes() {
        fontTypes.Clear();

        // Every enum value is listed, Max included; OnProcessLoadFont stops at Max.
        foreach (FontManager.FontType type in System.Enum.GetValues(typeof(FontManager.FontType))) {
            fontTypes.Add(type);
        }
    }

    private void AddAtlasTypes() {
        atlasTypes.Clear();
        // Only these twelve atlases are preloaded, each with the second Load argument set to true.
        atlasTypes.Add(AtlasManager.AtlasType.TipAtlas01);
        atlasTypes.Add(AtlasManager.AtlasType.TipAtlas02);
        atlasTypes.Add(AtlasManager.AtlasType.TipAtlas03);
        atlasTypes.Add(AtlasManager.AtlasType.TipAtlas04);
        atlasTypes.Add(AtlasManager.AtlasType.CommonAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.LobbyAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.MyCardAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.BookAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.GameAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.ShopAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.LeaderAtlas);
        atlasTypes.Add(AtlasManager.AtlasType.TrainingAtlas);
    }

    private void AddWndTypes() {
        wndTypes.Clear();

        // Each type is passed to UIManager.Create in OnProcessLoadUI; a repeated type would still
        // be created, but only its first window would be kept.
        wndTypes.Add(WndType.Lobby);
        wndTypes.Add(WndType.Book);
        wndTypes.Add(WndType.MyCard);
        wndTypes.Add(WndType.Leader);
        wndTypes.Add(WndType.Game);
        wndTypes.Add(WndType.Shop);
        wndTypes.Add(WndType.Creator);
        wndTypes.Add(WndType.PackOpen);
        wndTypes.Add(WndType.Quest);
        wndTypes.Add(WndType.QuestComplete);
        wndTypes.Add(WndType.Report);
        wndTypes.Add(WndType.Help);
        wndTypes.Add(WndType.Ranking);
        wndTypes.Add(WndType.Present);
        wndTypes.Add(WndType.Profile);
        wndTypes.Add(WndType.Intro);
        wndTypes.Add(WndType.Roulette);
        wndTypes.Add(WndType.RotationShop);
        wndTypes.Add(WndType.Training);
        wndTypes.Add(WndType.Challenge);
        wndTypes.Add(WndType.Friends);
        wndTypes.Add(WndType.FriendlyMatch);
        wndTypes.Add(WndType.Reserve);
        wndTypes.Add(WndType.SeasonReward);
    }

    protected override void OnDo() {
        if (loadingWnd == null) {
            return;
        }

        loadingWnd.SetLoading(LoadingWnd.LoadingWndType.Simple, TextType.None, false);

        // Emptied so a second run keeps no windows from the previous one.
        wnds.Clear();
        this.subState = SubState.ProcessLoadFont;
    }

    protected override void OnUpdate() {
        if (subState == SubState.ProcessLoadFont) {
            OnProcessLoadFont();
        } else if (subState == SubState.ProcessLoadAtlas) {
            OnProcessLoadAtlas();
        } else if (subState == SubState.ProcessLoadUI) {
            OnProcessLoadUI();
        } else if (subState == SubState.ActionInitUI) {
            OnActionInitUI();
        }
    }

    private void OnProcessLoadFont() {
        if (fontManager == null) {
            return;
        }

        foreach (FontManager.FontType type in fontTypes) {
            // Max ends the real font types; any value listed from it onward is not loaded.
            if (type == FontManager.FontType.Max) {
                break;
            }

            fontManager.Load(type);
        }

        this.subState = SubState.ProcessLoadAtlas;
    }

    private void OnProcessLoadAtlas() {
        if (atlasManager == null) {
            return;
        }

        foreach (AtlasManager.AtlasType type in atlasTypes) {
            atlasManager.Load(type, true);
        }

        this.subState = SubState.ProcessLoadUI;
    }

    private void OnProcessLoadUI() {
        if (uiManager == null || wnds == null) {
            return;
        }

        foreach (WndType type in wndTypes) {
            Wnd wnd = uiManager.Create(type);
            // Types UIManager cannot create are skipped, and a type already in the table keeps its
            // first window.
            if (wnd == null) {
                continue;
            }

            if (wnds.ContainsKey(type)) {
                continue;
            }

            wnds.Add(type, wnd);
        }

        this.subState = SubState.ActionInitUI;
    }

    private void OnActionInitUI() {
        // Every dependency is required here; if any is missing the method returns without changing
        // subState.
        if (loadingWnd == null || topWnd == null || loadingManager == null 
            || receiveActionManager == null || trainingManager == null || challengeManager == null
            || tutorialStageManager == null) {
            return;
        }

        // All windows are parented under the top window before any of them is initialized.
        foreach (KeyValuePair<WndType, Wnd> wnd in wnds) {
            topWnd.AddDesendant(wnd.Value.transform);
        }

        foreach (KeyValuePair<WndType, Wnd> wnd in wnds) {
            // InitDesendant runs with the window and all nested Wnd components active. Children
            // inactive on their own (activeSelf false) are switched on, remembered and switched
            // back off afterwards, then the root is deactivated, so each window leaves setup
            // hidden with its original child visibility.
            wnd.Value.gameObject.SetActive(true);
            List<GameObject> hidden = new List<GameObject>();
            foreach (Wnd child in wnd.Value.GetComponentsInChildren<Wnd>(true)) {
                if (!child.gameObject.activeSelf) { hidden.Add(child.gameObject); child.gameObject.SetActive(true); }
            }
            topWnd.InitDesendant(wnd.Value.transform);
            foreach (GameObject child in hidden) child.SetActive(false);
            wnd.Value.gameObject.SetActive(false);
        }

        foreach (KeyValuePair<WndType, Wnd> wnd in wnds) {
            // Fonts and atlases are applied after initialization, over each window's whole
            // hierarchy.
            MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(wnd.Value.transform);
        }

        // The managers' InitWnd calls come only after every window has been created, parented and
        // set up.
        loadingWnd.Hide();
        receiveActionManager.InitWnd();
        trainingManager.InitWnd();
        loadingManager.InitWnd();
        challengeManager.InitWnd();
        tutorialStageManager.InitWnd();

        this.subState = SubState.End;
        state = BaseLoading.State.End;
    }
}
