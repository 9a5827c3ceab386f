/*
 * Drives the lobby tutorial reward scene as an OnUpdate state machine whose starting point depends
 * on the player's tutorial stage. At the Reward stage the NPC speech plays; then the speech panels
 * are hidden, a result-box effect is created, and once its Destroy animation has finished, the
 * box-open effect and a tweened base card appear. One second after that, the back button is
 * allowed to clear the result effects, advance the tutorial stage and start the AI speech; at the
 * AI01 stage, OnShow starts that speech directly. When the AI speech ends, Send sends a ClientJoin
 * packet.
 */
using UnityEngine;

public class LobbyTutorialRewardWnd : Wnd
{
    private const string GameObjectNameResultBaseCard = "ResultBaseCard";
    private const string GameObjectNamePanel = "Panel";
    private const string GameObjectNamePanelSpeech = "PanelSpeech";
    private const string GameObjectNamePanelBack = "PanelBack";
    private const string GameObjectNamePanelNPC = "NPC";
    private const string LabelNameCard = "LabelCard";
    private const string AnimationNameDestroy = "Destroy";
    private const string ButtonNameSpeech = "ButtonSpeech";
    private const string ButtonNameBack = "ButtonBack";
    /// <summary>
    /// Time.time when the card reveal started; the back button is ignored until one second after
    /// it.
    /// </summary>
    private float lapse = 0.0f;
    private Transform baseCard = null;
    /// <summary>
    /// ProcessWaitEnd has no OnUpdate branch: in that state the window only waits for the back
    /// button.
    /// </summary>
    private enum State { None, ProcessUpdaterEnd, ProcessCreateEffect, ProcessShowWindow, ProcessWaitEnd, ProcessInduceAI }
    private State state;
    private UIPanel panel;
    private UIPanel panelSpeech;
    private UIPanel panelBack;
    private UIPanel panelNPC;
    private Effect effectNPC;
    private Effect effectResultBox;
    private Effect effectResultBoxOpen;
    private Animator animator;
    private EffectManager effectManager;
    private GameObject objectResult;
    private UserManager userManager;
    private LobbyTrainingLabelUpdater updater;
    private TutorialStageManager tutorialStageManager;
    private SendActionManager sendActionManager;

    public override void SetType() { this.wndType = WndType.LobbyTutorialReward; }

    protected override void OnInit()
    {
        effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null) { CLog.Instance.ErrorLog(1); return; }
        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null) { CLog.Instance.ErrorLog(2); return; }        
        panel = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanel, transform);
        panelSpeech = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);
        panelBack = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);
        panelNPC = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelNPC, transform);
        baseCard = panel.transform.FindChild(GameObjectNameResultBaseCard); 
        updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();
        if (updater == null) { CLog.Instance.ErrorLog(3); return; }
        updater.Init();
        tutorialStageManager = UtilManager.Instance.FindComponent<TutorialStageManager>("TutorialStageManager");
        if (tutorialStageManager == null) { CLog.Instance.ErrorLog(4); return; }
        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null) { CLog.Instance.ErrorLog(5); return; }
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        if (updater == null) { CLog.Instance.ErrorLog(); return; }
        // Label paths are relative to this window's transform, which uiLabelSetter receives
        // through Init before the paths are added.
        updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/ResultBaseCard/LabelCard", TextType.LobbyTutorialRewardWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelTouch", TextType.LobbyTutorialRewardWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/RewardTitle/LabelTitle", TextType.LobbyTutorialRewardWnd_InitUILabelSetter04);
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        if (effectManager == null || panel == null || userManager == null || updater == null)  return;
        // All four panels are turned on and the result panel is then turned off again, so the
        // speech, back and NPC panels show while the reward area stays hidden.
        SetActivePanels(true);
        panel.gameObject.SetActive(false);
        DestroyEffect();
        effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform);
        // Only the Reward and AI01 stages start a speech; any other stage leaves state as it was
        // before.
        if(userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.Reward)
        {
            updater.Do(LobbyTrainingLabelUpdater.Step.ReceiveDefaultDeck);
            state = State.ProcessUpdaterEnd;
        }else if(userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.AI01)
        {
            updater.Do(LobbyTrainingLabelUpdater.Step.InduceAI01);
            state = State.ProcessInduceAI;
        }        
    }

    private void SetActivePanels(bool active)
    {
        // If any panel is missing, none of them is changed.
        if (panel == null || panelBack == null || panelSpeech == null || panelNPC == null) return;
        panel.gameObject.SetActive(active);
        panelBack.gameObject.SetActive(active);
        panelSpeech.gameObject.SetActive(active);
        panelNPC.gameObject.SetActive(active);
    }

    private void DestroyEffect()
    {
        if (effectNPC == null) return;
        effectNPC.Alive = false;
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        SoundManager.Instance.Play(Sound.Type.CommonClick);
        if (buttonName.Equals(ButtonNameSpeech))
        {
            if (updater == null) return;

            if (!updater.IsEnd()) updater.SetNext();
        }else if (buttonName.Equals(ButtonNameBack))
        {
            if (tutorialStageManager == null || userManager == null || panel == null) return;
            // Example: with lapse = 10.0, a click at 10.6 gives 0.6 < 1.0 and is ignored, while a
            // click at 11.0 is accepted.
            if (Time.time - lapse < 1.0f) return;
            
            // Outside ProcessWaitEnd, the back button does nothing beyond the click sound.
            if(state == State.ProcessWaitEnd)
            {
                if (effectResultBox != null) effectResultBox.Alive = false;
                if (objectResult != null) Destroy(objectResult);
                if (effectResultBoxOpen != null) Destroy(effectResultBoxOpen.gameObject);

                // The stage is advanced before it is read back for Do; the panels are then reset
                // as in OnShow and the AI speech begins.
                tutorialStageManager.UpdateNextStage();
                tutorialStageManager.Do(userManager.Player.GetTutorialStage(userManager.MyAccount));
                SetActivePanels(true);
                panel.gameObject.SetActive(false);
                updater.Do(LobbyTrainingLabelUpdater.Step.InduceAI01);
                state = State.ProcessInduceAI;
            }
        }
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessUpdaterEnd) OnProcessUpdaterEnd();
        else if (state == State.ProcessCreateEffect) OnProcessCreateEffect();
        else if (state == State.ProcessShowWindow) OnProcessShowWindow();
        else if (state == State.ProcessInduceAI) OnProcessInduceAI();
    }

    private void OnProcessUpdaterEnd()
    {
        if (updater == null || panel == null) return;
        if (!updater.IsEnd()) return;

        // Hides the speech, back and NPC panels and shows only the reward panel that will hold the
        // result box.
        SetActivePanels(false);
        panel.gameObject.SetActive(true);
        state = State.ProcessCreateEffect;
    }

    private void OnProcessCreateEffect()
    {
        if (effectManager == null) return;
        effectResultBox = effectManager.Create(Effect.Type.UIGameResultBox, panel.transform);
        // If creation returns null, state is unchanged, so creation is tried again on the next
        // update.
        if (effectResultBox == null) return;
        animator = effectResultBox.GetComponentInChildren<Animator>();
        if (animator == null) { CLog.Instance.ErrorLog(); return; }
        state = State.ProcessShowWindow;
    }

    private void OnProcessShowWindow()
    {
        if (animator == null || effectResultBox == null) return;
        // Waits until layer 0 is in the Destroy state and its normalizedTime has reached 1.0,
        // meaning one full play of that state has finished.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(AnimationNameDestroy)) return;
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) return;

        // A box-open effect kept from an earlier pass is reactivated rather than created again.
        if (effectResultBoxOpen == null) effectResultBoxOpen = effectManager.Create(Effect.Type.UIGameResultBoxOpen, panel.transform);
        else effectResultBoxOpen.gameObject.SetActive(true);
        AddBaseCard();
        // Disabling the animator stops it updating the result box after its Destroy state has
        // played.
        animator.enabled = false;
        lapse = Time.time;
        state = State.ProcessWaitEnd;
    }

    private void AddBaseCard()
    {
        if (baseCard == null) return;
        TweenScale[] tweences = baseCard.GetComponents<TweenScale>();
        if (tweences == null) return;
        // Exactly two TweenScale components are expected; with any other count the card is neither
        // chained nor activated.
        if (tweences.Length != 2) return;
        // Chains the tweens: when the first finishes it starts the second forward, and when the
        // second finishes ActiveCardLabel shows LabelCard.
        tweences[0].SetOnFinished(tweences[1].PlayForward);
        SoundManager.Instance.Play(Sound.Type.BookPage);
        tweences[1].SetOnFinished(ActiveCardLabel);
        baseCard.gameObject.SetActive(true);
    }

    private void ActiveCardLabel()
    {
        if (baseCard == null) return;
        UILabel label = UtilManager.Instance.GetChild<UILabel>(LabelNameCard, baseCard);
        if (label == null) return;
        label.gameObject.SetActive(true);
    }

    private void OnProcessInduceAI()
    {
        if (updater == null) return;
        if (!updater.IsEnd()) return;

        // Send runs once, because state becomes None right after and later updates do nothing.
        Send();
        state = State.None;
    }

    private void Send()
    {
        if (sendActionManager == null || userManager == null) return;
        // Four arguments are added in this order before Do sends ClientJoin: normal game type, no
        // identifier, 0, and the account's training level.
        sendActionManager.AddArgument(StageManager.GameType.TypeNormal);
        sendActionManager.AddArgument(Identifier.Type.None);
        sendActionManager.AddArgument(0);
        sendActionManager.AddArgument(userManager.Player.GetTrainingLevel(userManager.MyAccount));
        sendActionManager.Do(ClientPacketID.ClientJoin);
    }
}
