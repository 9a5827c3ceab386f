/*
 * Shows the quest NPC speech in the lobby tutorial: on each show it recreates the NPC effect,
 * opens the speech and back panels and starts the Quest01 speech. OnUpdate waits until the speech
 * updater ends, then flags the effect and switches this window to LobbyTutorialIndicate.
 */
using UnityEngine;

public class LobbyTutorialQuestNPCWnd : Wnd
{
    private const string ButtonNameSpeech = "ButtonSpeech";
    private const string GameObjectNamePanelSpeech = "PanelSpeech";
    private const string GameObjectNamePanelBack = "PanelBack";
    /// <summary>
    /// OnShow sets ProcessUpdaterEnd01, and it returns to None right after the switch, so the
    /// change runs once per show.
    /// </summary>
    private enum State { None, ProcessUpdaterEnd01 }
    private State state;
    private Effect effectNPC;
    private EffectManager effectManager;
    private UIPanel panelSpeech;
    private UIPanel panelBack;
    private LobbyTrainingLabelUpdater updater;

    public override void SetType() { this.wndType = WndType.LobbyTutorialQuestNPC; }

    protected override void OnInit()
    {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { CLog.Instance.ErrorLog(1); return; }
        panelBack = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
        panelSpeech = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
        updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
        if (updater == null) { CLog.Instance.ErrorLog(2); return; }
        updater.Init();        
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        if (updater == null) { CLog.Instance.ErrorLog(); return; }
        updater.SetNPCName(TextType.LobbyTutorialQuestNPCWnd_InitUILabelSetter);
    }

    protected override void OnShow()
    {
        if (effectManager == null || panelSpeech == null || panelBack == null || updater == null) return;
        // The effect from an earlier show is flagged through Alive before a new one is created and
        // stored in effectNPC.
        DestroyEffect();
        effectNPC = effectManager.Create(Effect.Type.UIPostNPC, transform);
        panelSpeech.gameObject.SetActive(true);
        panelBack.gameObject.SetActive(true);
        updater.Do(LobbyTrainingLabelUpdater.Step.Quest01);
        state = State.ProcessUpdaterEnd01;
    }

    private void DestroyEffect()
    {
        if (effectNPC == null) return;
        // Only the Alive flag changes; effectNPC keeps its reference, so a second call sets the
        // same flag again.
        effectNPC.Alive = false;
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        SoundManager.Instance.Play(Sound.Type.CommonClick);
        if (buttonName.Equals(ButtonNameSpeech))
        {
            if (updater == null) return;

            // The speech button pages the updater forward until it reports its end.
            if (!updater.IsEnd()) updater.SetNext();
        }
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessUpdaterEnd01) OnProcessUpdaterEnd01();
    }

    private void OnProcessUpdaterEnd01()
    {
        if (panelSpeech == null || panelBack == null) return;
        if (!updater.IsEnd()) return;
        DestroyEffect();
        // Change gets this window's own type and the next tutorial window, handing the flow to
        // LobbyTutorialIndicate.
        Change(this.wndType, WndType.LobbyTutorialIndicate);
        state = State.None;
    }
}
