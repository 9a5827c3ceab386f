/*
 * Shows the training tutorial's NPC speech window and hides it when the speech is done. ShowSpeech
 * creates the NPC effect if none exists, starts the label updater on a step and enters
 * ProcessSpeech. In that state, each OnUpdate polls IsEnd and hides the window once the lines run
 * out. Taps on the speech button advance the updater, and OnHide releases the effect so the next
 * ShowSpeech makes a new one.
 */
using UnityEngine;

public class GameTrainingTutorialSpeechWnd : Wnd
{
    private enum State
    {
        None = 0,
        ProcessSpeech
    }

    private const string ButtonNameSpeech = "ButtonSpeech";
    private const string GameObjectNameNPC = "PanelNPC";

    State state = State.None;
    GameTrainingTutorialLabelUpdater updater = null;
    Effect effectNPC = null;
    EffectManager effectManager = null;
    UIPanel panelNPC = null;

    //////////////////////////////////////////////////////////////////////////
    //////////////////////////////* event methods *///////////////////////////
    //////////////////////////////////////////////////////////////////////////
    public override void SetType()
    {
        wndType = WndType.GameTrainingTutorialSpeech;
    }

    protected override void OnInit()
    {
        // If the updater or EffectManager is missing, OnInit returns early, leaving fields null so
        // ShowSpeech does nothing.
        updater = GetComponentInChildren<GameTrainingTutorialLabelUpdater>();
        if(updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        updater.Init();
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if(effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        panelNPC = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNameNPC, transform);
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        if(updater == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        updater.SetNPCName(TextType.GameTrainingLabelUpdater_InitUILabelSetter01);
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for any button, not only the speech button.
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        if (buttonName.Equals(ButtonNameSpeech))
        {
            if(updater == null)
            {
                return;
            }
            if (updater.IsEnd() == false)
            {
                updater.SetNext();
            }
        }
    }
    
    public void ShowSpeech(GameTrainingTutorialLabelUpdater.Step step)
    {
        if(updater == null || effectManager == null || panelNPC == null)
        {
            return;
        }
        // The effect is reused across steps until OnHide clears it.
        if(effectNPC == null)
        {
            effectNPC = effectManager.Create(Effect.Type.UIQuestNPC, panelNPC.transform, null, true, true);
        }
        updater.Do(step);
        Show();
        state = State.ProcessSpeech;
    }

    protected override void OnUpdate()
    {
        if(state == State.ProcessSpeech)
        {
            OnProcessSpeech();
        }
    }

    private void OnProcessSpeech()
    {
        if(updater == null)
        {
            return;
        }

        if(updater.IsEnd() == false)
        {
            return;
        }
        Hide();
        state = State.None;
    }

    protected override void OnHide()
    {
        if(effectNPC != null)
        {
            // Setting Alive to false and dropping the reference lets ShowSpeech create a fresh
            // effect next time.
            effectNPC.Alive = false;
            effectNPC = null;
        }
    }
}
