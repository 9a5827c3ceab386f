using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prologue story wnd.
/// </summary>
public class PrologAndEndingSpeechWnd : Wnd
{
    // A game object name of updater.
    private const string GameObjectNameUpdater = "PanelSpeech/LabelAndSpriteUpdater";
    // A game object name of sprite dark.
    private const string GameObjectNameSpriteDark = "PanelSpeech/SpriteDark";
    // The name of button speech.
    private const string ButtonNameSpeech = "ButtonSpeech";
    // An updater.
    private PrologAndEndingUpdater updater;
    // A Sprite Dark.
    private UISprite spriteDark;
    // A state.
    enum State
    {
        ProcessSpeech,		               // Process speech interpretation.
        End,				               // End.
    }
    // A state.
    State state = State.End;
    /// <summary>
    /// Set a window type.
    /// </summary>
    public override void SetType()
    {
        wndType = WndType.PrologAndEndingSpeech;
    }
    /// <summary>
    /// OnInit message.
    /// </summary>
    protected override void OnInit()
    {
        spriteDark = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteDark, transform);
        updater = MonoSingleton<UtilManager>.Instance.GetChild<PrologAndEndingUpdater>(GameObjectNameUpdater, transform);
        updater.Init();
    }
    /// <summary>
    /// Called when the user presses the mouse button while over a GameObject's collider.
    /// </summary>
    /// <param name="buttonName">Name of game object collided.</param>
    /// <param name="theGameObject">The game object collided.</param>
    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for any button, before the name check.
        Sound.Type theType = (Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.CommonClick.ToString());
        MonoSingleton<SoundManager>.Instance.Play(theType, 0);
        if (buttonName.Equals(ButtonNameSpeech))
        {
            if (updater == null)
            {
                return;
            }
            // Clicks after the last line are ignored.
            if (updater.IsEnd() == false)
            {
                updater.SetNext();
            }
        }
    }
    /// <summary>
    /// Reset some necessary game objects.
    /// </summary>
    public void Reset()
    {
        if (updater == null || spriteDark == null)
        {
            return;
        }

        // Only the updater and dark sprite are reset. state keeps its value.
        updater.Reset();
        spriteDark.gameObject.SetActive(false);
    }
    /// <summary>
    /// Show a speech.
    /// </summary>
    /// <param name="theInfo">A Info.</param>
    public void ShowSpeech(List<TrainingProlog.TextInfo> theInfo)
    {
        if (updater == null)
        {
            return;
        }

        updater.Do(theInfo);

        Show();

        // Set after Show. OnUpdate switches it to End once the updater reports the end.
        state = State.ProcessSpeech;
    }
    /// <summary>
    /// Update per frame.
    /// </summary>
    protected override void OnUpdate()
    {
        // Branch a function by each state.
        switch (state)
        {
            // End needs no per-frame work.
            case State.ProcessSpeech:
                {
                    OnProcessSpeech();
                    break;
                }
        }
    }
    /// <summary>
	/// Processes the speech.
	/// </summary>
    private void OnProcessSpeech()
    {
        if (updater == null)
        {
            return;
        }

        // Can not end.
        if (updater.IsEnd() == false)
        {
            // IsEnd below can lag the updater by one frame, since state changes only here.
            return;
        }

        // Update the state.
        state = State.End;
    }
    /// <summary>
    /// Has the speech been finished.
    /// </summary>
    /// <returns>True is end.</returns>
    public bool IsEnd()
    {
        // state starts as End, so this is true before any speech is shown.
        if (state == State.End)
        {
            return true;
        }
        else 
        {
            return false;
        }
    }
    /// <summary>
    /// Show the sprite dark.
    /// </summary>
    public void ShowDark()
    {
        if (spriteDark == null)
        {
            return;
        }
        spriteDark.gameObject.SetActive(true);
    }
}
