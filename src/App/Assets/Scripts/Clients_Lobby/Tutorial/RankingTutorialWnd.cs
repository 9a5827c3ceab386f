/*
 * Plays the ranking tutorial's NPC dialogue on top of the ranking window. OnShow spawns the NPC
 * effect, opens the speech and back panels and starts the label updater at its rank step; clicks
 * on the speech button advance the lines. OnUpdate polls until the updater ends, then removes the
 * effect and hides the window. If the ranking tutorial is still in Play, it is marked Complete and
 * the tutorial states are sent. state tracks whether a poll is pending and returns to None once it
 * finishes.
 */
using UnityEngine;

public class RankingTutorialWnd : Wnd
{
    private const string ButtonNameSpeech = "ButtonSpeech";
    private const string GameObjectNamePanelSpeech = "PanelSpeech";
    private const string GameObjectNamePanelBack = "PanelBack";

    /// <summary>
    /// ProcessUpdaterEnd01 while the dialogue runs; OnUpdate does nothing in None.
    /// </summary>
    private State state;
    private Effect effectNPC;

    private EffectManager effectManager;

    private UIPanel panelSpeech;
    private UIPanel panelBack;

    private LobbyTrainingLabelUpdater updater;

    private UserManager userManager;

    private SendActionManager sendActionManager;

    private enum State
    {
        None,
        ProcessUpdaterEnd01
    }

    public override void SetType()
    {
        wndType = WndType.RankingTutorial;
    }
    /// <summary>
    /// Dependencies are resolved in order, and a missing one logs its code and stops. The
    /// PanelSpeech child must exist, because the updater is looked up under it directly.
    /// </summary>
    protected override void OnInit()
    {
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        panelBack = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelBack, transform);

        panelSpeech = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelSpeech, transform);

        updater = panelSpeech.GetComponentInChildren<LobbyTrainingLabelUpdater>();

        if (updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        updater.Init();

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }
        
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");

        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }
        
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        if (updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        updater.SetNPCName(TextType.TrainingProlog08_AddInfos01);
    }

    protected override void OnShow()
    {
        if (effectManager == null || panelSpeech == null || panelBack == null)
        {
            return;
        }
        
        // Retires any NPC effect left from an earlier show before creating a new one.
        DestroyEffect();
        
        effectNPC = effectManager.Create(Effect.Type.UIRouletteNPC, transform);

        panelSpeech.gameObject.SetActive(true);

        panelBack.gameObject.SetActive(true);
        
        updater.Do(LobbyTrainingLabelUpdater.Step.Rank);

        state = State.ProcessUpdaterEnd01;
    }

    private void DestroyEffect()
    {
        if (effectNPC == null)
        {
            return;
        }
        
        // Marks the effect as no longer alive; the reference is kept, so later calls mark it
        // again.
        effectNPC.Alive = false;
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for every button, including ones that trigger nothing.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        if (buttonName.Equals(ButtonNameSpeech))
        {
            if (updater == null)
            {
                return;
            }

            // Clicks after the last line do nothing here; OnUpdate handles the end.
            if (!updater.IsEnd())
            {
                updater.SetNext();
            }
        }
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessUpdaterEnd01)
        {
            OnProcessUpdaterEnd01();
        }
    }

    private void OnProcessUpdaterEnd01()
    {
        if (panelSpeech == null || panelBack == null || userManager == null)
        {
            return;
        }

        if (!updater.IsEnd())
        {
            return;
        }

        DestroyEffect();

        Hide();
        
        // The ranking tutorial is set to Complete before Send, so the packet carries Complete. A
        // user already past Play only sees the window hidden and nothing is sent.
        if(userManager.Tutorial.GetRanking(userManager.MyAccount) == Tutorial.Type.Play)
        {
            userManager.Tutorial.SetRanking(userManager.MyAccount, Tutorial.Type.Complete);

            Send();
        }

        state = State.None;
    }

    private void Send()
    {
        if (sendActionManager == null || userManager == null)
        {
            return;
        }

        // Arguments go in this order: ranking tutorial state, then roulette tutorial state, both
        // for the current account.
        sendActionManager.AddArgument(userManager.Tutorial.GetRanking(userManager.MyAccount));
        sendActionManager.AddArgument(userManager.Tutorial.GetRoulette(userManager.MyAccount));

        sendActionManager.Do(ClientPacketID.ClientTutorial);
    }
}
