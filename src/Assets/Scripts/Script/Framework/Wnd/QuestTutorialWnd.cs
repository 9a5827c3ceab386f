/*
 * Runs a tutorial overlay on top of the quest window as a state machine that OnUpdate steps once
 * per frame. OnShow clears any previous overlay, creates the NPC effect and starts the first
 * dialogue. The sequence then waits for that dialogue to end and highlights the achievement tab.
 * It waits until the parent QuestWnd reports the Achievement view, pauses briefly, then highlights
 * the top quest item. It polls the user's quests until a matching one is reached, advances the
 * tutorial stage, plays a second dialogue and finally highlights the back button. OnInit must run
 * before OnShow, because every stage reads the panels and managers it caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestTutorialWnd : Wnd
{
    private enum PrefabType
    {
        Mask,
        Indicator,
        Notice,
        Block,
        Button,
    }

    private enum State
    {
        None,
        ProcessUpdaterEnd01,
        ProcessWaitTouchTab,
        ProcessWaitTime,
        ProcessReceiveReward,
        ProcessUpdaterEnd02,
    }

    private const string ButtonNameQuest = "QuestButton";
    private const string ButtonNameSpeech = "ButtonSpeech";
    private const string GameObjectNameBack = "ButtonBack";
    private const string GameObjectNameAchievement = "ButtonTabAchievement";
    private const string GameObjectNamePanelSpeech = "PanelSpeech";
    private const string GameObjectNamePanelBack = "PanelBack";
    private const string GameObjectNamePanelMask = "PanelMask";
    private const string GameObjectNamePanel = "Panel";
    private const string GameObjectNameQuestNPC = "QuestNPC";
    private const string GameObjectNamePanelNPC = "PanelNPC";

    // progress
    private const float Length = 0.5f;
    /// <summary>
    /// Holds the Time.time value taken when ProcessWaitTime is entered. OnProcessWaitTime compares
    /// it with Length: entered at 12.0, the stage goes on at the first frame where Time.time is
    /// 12.5 or later.
    /// </summary>
    private float lapse = 0f;    
    /// <summary>
    /// None makes OnUpdate do nothing. OnShow sets ProcessUpdaterEnd01, and the last stage sets
    /// None again.
    /// </summary>
    private State state = State.None;

    // cache
    private LobbyTrainingLabelUpdater updater = null;
    private UIPanel panel = null;
    private UIPanel panelSpeech = null;
    private UIPanel panelBack = null;
    private UIPanel panelMask = null;
    private UIPanel panelNPC = null;
    private Effect effectNPC = null;
    private EffectManager effectManager = null;
    private TutorialStageManager tutorialStageManager = null;
    private UserManager userManager = null;
    private QuestGiveManager questGiveManager = null;
    /// <summary>
    /// Builds the overlay pieces (mask, block, indicator, notice, button) under panel and
    /// panelMask. DestroyPanelChildren removes them between stages.
    /// </summary>
    private TutorialSetter setter = new TutorialSetter();

    public QuestTutorialWnd()
    {

    }

    public override void SetType()
    {
        wndType = WndType.QuestTutorial;
    }
    
    /// <summary>
    /// Each failed lookup logs its own code and returns at once, so every later field stays null.
    /// updater.Init and the label setup run only when all five lookups succeed, which is why the
    /// later stages null-check before use.
    /// </summary>
    protected override void OnInit()
    {
        panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
        panelMask = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelMask, transform);
        panel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
        panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
        panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
        // The dialogue updater is searched for only below the speech panel, not the whole window.
        updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
        if (updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        tutorialStageManager = MonoSingleton<UtilManager>.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
        if (tutorialStageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        questGiveManager = MonoSingleton<UtilManager>.Instance.FindComponent<QuestGiveManager>("QuestGiveManager");
        if (questGiveManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        updater.Init();
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        if (updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
    }

    protected override void OnShow()
    {
        // If any cached reference is missing, the window shows without starting the sequence and
        // state keeps its previous value.
        if (panelNPC == null || panelMask == null || panelSpeech == null || panelBack == null || parentWnd == null || effectManager == null)
        {
            return;
        }
        // Removes leftovers from an earlier showing first: the overlay pieces, the effect this
        // window created before, and the NPC effect under the parent's QuestNPC child. After that,
        // only the new effect under panelNPC remains active.
        DestroyPanelChildren();
        DestroyEffect();
        DestroyParentWndEffectNPC();

        effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelNPC.transform, null, true, true);
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);
        panelMask.gameObject.SetActive(true);
        panelNPC.gameObject.SetActive(true);
        // Starts the Quest02 dialogue. ProcessUpdaterEnd01 then polls updater.IsEnd every frame
        // until it finishes.
        updater.Do(LobbyTrainingLabelUpdater.Step.Quest02);
        state = State.ProcessUpdaterEnd01;
    }

    private void DestroyPanelChildren()
    {
        if (panel == null || panelMask == null)
        {
            return;
        }
        // Every stage calls this before building its next overlay, so pieces from the previous
        // stage never stack up. A quest button click during the reward stage also calls it.
        NGUITools.DestroyChildren(panel.transform);
        NGUITools.DestroyChildren(panelMask.transform);
    }

    private void DestroyEffect()
    {
        if (effectNPC == null)
        {
            return;
        }
        // Only marks the effect as not alive and leaves the reference set. A second call just sets
        // the flag again.
        effectNPC.Alive = false;
    }

    private void DestroyParentWndEffectNPC()
    {
        // Looks for a child of the parent window named QuestNPC. If that child is missing, the
        // parent's effect is left untouched and an error is logged.
        Transform tr = parentWnd.transform.FindChild(GameObjectNameQuestNPC);
        if (tr == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        Effect p = tr.GetComponentInChildren<Effect>();
        if (p == null)
        {
            return;
        }
        p.Alive = false;
    }

    /// <summary>
    /// The speech button only advances the dialogue while it has lines left. Any button whose name
    /// contains QuestButton clears the overlay, but only during ProcessReceiveReward, so the
    /// highlight disappears while the reward polling carries on.
    /// </summary>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        if (buttonName.Equals(ButtonNameSpeech))
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
            if (updater == null)
            {
                return;
            }
            if (!updater.IsEnd())
            {
                updater.SetNext();
            }
        }
        else if (buttonName.Contains(ButtonNameQuest))
        {
            if (state != State.ProcessReceiveReward)
            {
                return;
            }
            DestroyPanelChildren();
        }
    }

    /// <summary>
    /// Only the handler for the current state runs. Each handler returns early until its condition
    /// holds and then moves state on, so a stage repeats every frame until it advances.
    /// </summary>
    protected override void OnUpdate()
    {
        if (state == State.ProcessUpdaterEnd01)
        {
            OnProcessUpdaterEnd01();
        }
        else if (state == State.ProcessWaitTouchTab)
        {
            OnProcessWaitTouchTab();
        }
        else if (state == State.ProcessWaitTime)
        {
            OnProcessWaitTime();
        }
        else if (state == State.ProcessReceiveReward)
        {
            OnProcessReceiveReward();
        }
        else if (state == State.ProcessUpdaterEnd02)
        {
            OnProcessUpdaterEnd02();
        }
    }

    private void OnProcessUpdaterEnd01()
    {
        if (panelSpeech == null || panelBack == null || panel == null || parentWnd == null)
        {
            return;
        }
        // Nothing is built until the Quest02 dialogue has finished.
        if (!updater.IsEnd())
        {
            return;
        }
        panelSpeech.gameObject.SetActive(false);
        panelBack.gameObject.SetActive(false);

        // Builds the first highlight: a mask, a full block piece, an indicator and a notice,
        // placed at fixed UI coordinates near the achievement tab.
        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(405f, 230f), new Vector4(0f, 0f, 300f, 300f), 0.7f);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(315f, 220f), new Vector3(180f, 0f, 90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(55f, 205f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd01, true);
        // The achievement tab is looked up on the parent window. If it isn't found, state does not
        // advance and this whole method runs again on the next frame.
        ButtonClicker btn = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameAchievement, parentWnd.transform);
        if (btn == null)
        {
            return;
        }
        // Ties a Button prefab piece to the parent's real achievement tab button, then waits for
        // the tab to switch.
        setter.CreateButton(btn, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessWaitTouchTab;
    }

    private void OnProcessWaitTouchTab()
    {
        if (parentWnd == null || panel == null)
        {
            return;
        }
        // Advances only when the parent is a QuestWnd whose checked toggle is Achievement, which
        // happens after its Load switches to that tab.
        QuestWnd wnd = parentWnd as QuestWnd;
        if (wnd == null)
        {
            return;
        }
        if (wnd.GetCurrentViewType() != QuestWnd.ViewType.Achievement)
        {
            return;
        }
        DestroyPanelChildren();
        // During the short wait, only a block piece stays in the overlay.
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);

        lapse = Time.time;
        state = State.ProcessWaitTime;
    }

    private void OnProcessWaitTime()
    {
        if (panel == null || parentWnd == null)
        {
            return;
        }
        // Length is 0.5, so the next highlight appears half a second after the tab switch.
        if (Time.time - lapse < Length)
        {
            return;
        }

        DestroyPanelChildren();
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(505f, 115f), new Vector4(0f, 0f, 200f, 200f), 0.7f);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(515f, 190f), Vector2.zero);
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(265f, 190f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd01, true);
        QuestWnd wnd = parentWnd as QuestWnd;
        if (wnd == null)
        {
            return;
        }
        // Uses the grid item at the local origin. If there is no such item or it has no
        // ButtonClicker, the tutorial window hides itself instead of advancing.
        Transform item = wnd.GetTopItem();
        if (item == null)
        {
            Hide();
            return;
        }
        ButtonClicker btn = item.GetComponentInChildren<ButtonClicker>();
        if (btn == null)
        {
            Hide();
            return;
        }
        setter.CreateButton(btn, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        state = State.ProcessReceiveReward;
    }

    private void OnProcessReceiveReward()
    {
        if (panel == null || panelMask == null || panelSpeech == null || panelBack == null || tutorialStageManager == null)
        {
            return;
        }

        // Polled every frame until IsQuestClear reports a match. A quest button click meanwhile
        // only clears the overlay.
        if (!IsQuestClear())
        {
            return;
        }
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);
        // Runs once, since state changes at the end of this call. QuestWnd shows this child only
        // while the tutorial stage equals Quest.
        tutorialStageManager.UpdateNextStage();
        updater.Do(LobbyTrainingLabelUpdater.Step.Quest03);
        state = State.ProcessUpdaterEnd02;
    }

    /// <summary>
    /// Returns true at the first quest of the account whose give entry has type 14 and whose State
    /// is 3. Entries with no give record are skipped. A null quest list logs an error, and an empty
    /// list returns false.
    /// </summary>
    private bool IsQuestClear()
    {
        if (userManager == null || questGiveManager == null)
        {
            return false;
        }
        IList<QuestData> questDatas = userManager.Quest.GetDatas(userManager.MyAccount);
        if (questDatas == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }
        foreach (QuestData questData in questDatas)
        {
            XmlQuestGive.QuestGive give = questGiveManager.Get(questData.Type, questData.SubType);
            if (give == null)
            {
                continue;
            }
            if (give.type != 14)
            {
                continue;
            }
            if (questData.State != 3)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    private void OnProcessUpdaterEnd02()
    {
        if (panel == null || panelSpeech == null || panelMask == null || panelBack == null || panelNPC == null)
        {
            return;
        }
        // Waits for the Quest03 dialogue to end, the same way the first stage does.
        if (!updater.IsEnd())
        {
            return;
        }
        panelSpeech.gameObject.SetActive(false);
        panelBack.gameObject.SetActive(false);
        // Unlike the first stage, the NPC panel is hidden here too, because the dialogue is over.
        panelNPC.gameObject.SetActive(false); 

        setter.CreateMask(panelMask.gameObject, GetPrefab((int)PrefabType.Mask), new Vector2(-515f, 326f), new Vector4(0f, 0f, 400f, 120f), 0.7f);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Block), Vector2.zero, Vector2.zero);
        setter.CreateByType(panel.gameObject, GetPrefab((int)PrefabType.Indicator), new Vector2(-370f, 315f), new Vector3(0f, 0f, -90f));
        setter.CreateNotice(panel.gameObject, GetPrefab((int)PrefabType.Notice), new Vector2(-110f, 315f), TextType.QuestTutorialWnd_OnProcessUpdaterEnd02, true);

        // Highlights the parent's back button. QuestWnd's back handler moves to the lobby only
        // once the tutorial stage has reached Shop.
        ButtonClicker btn = MonoSingleton<UtilManager>.Instance.GetChild<ButtonClicker>(GameObjectNameBack, parentWnd.transform);
        if (btn == null)
        {
            return;
        }
        setter.CreateButton(btn, parentWnd, panel.gameObject, GetPrefab((int)PrefabType.Button));
        // Ends the sequence. The last overlay stays until the window is hidden or shown again.
        state = State.None;
    }
}
