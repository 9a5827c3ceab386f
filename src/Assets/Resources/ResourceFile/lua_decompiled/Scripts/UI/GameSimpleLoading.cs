/*
 * Preloads a fixed set of UI effects and sounds for a game screen behind a simple loading window,
 * as a two-step state machine on BaseLoading. OnInit builds the effect and sound lists, and OnDo
 * shows the window and arms the first step. Each OnUpdate call then runs the current step. The
 * first call creates every effect in one pass, and the next call loads every sound, hides the
 * window and sets both the sub-state and the base state to End.
 */
using System;
using System.Collections.Generic;
using GALRIVO;
using UnityEngine;

public class GameSimpleLoading : BaseLoading
{
    /// <summary>
    /// Steps of the load. None means OnDo has not armed it, or found no window, so OnUpdate does
    /// nothing.
    /// </summary>
    private enum SubState
    {
        None,
        ActionLoadEffect,
        ActionLoadSound,
        End
    }

    private GameSimpleLoading.SubState subState;

    /// <summary>
    /// Filled by AddEffects with 23 entries, all created in a single OnUpdate call.
    /// </summary>
    private List<Effect.Type> effectTypes = new List<Effect.Type>();

    /// <summary>
    /// Filled by AddSounds with 14 shared sounds. When the language is Korean, 8 speech clips come
    /// first, giving 22 entries instead of 14.
    /// </summary>
    private List<Sound.Type> soundTypes = new List<Sound.Type>();

    protected override void OnInit()
    {
        this.AddEffects();
        this.AddSounds();
    }

    private void AddEffects()
    {
        // Clearing first keeps repeated calls from duplicating entries.
        this.effectTypes.Clear();
        this.effectTypes.Add(Effect.Type.UIGameAcquireMana);
        this.effectTypes.Add(Effect.Type.UIGameSkillButtonGreen);
        this.effectTypes.Add(Effect.Type.UIGameSkillButtonSelected);
        this.effectTypes.Add(Effect.Type.UIGameUsableCard);
        this.effectTypes.Add(Effect.Type.UIGameResultWin01);
        this.effectTypes.Add(Effect.Type.UIGameResultWin02);
        this.effectTypes.Add(Effect.Type.UIGameMatch);
        this.effectTypes.Add(Effect.Type.UIGameOpponent);
        this.effectTypes.Add(Effect.Type.UIGameCountTime);
        this.effectTypes.Add(Effect.Type.UIGameResultBronze);
        this.effectTypes.Add(Effect.Type.UIGameResultSilver);
        this.effectTypes.Add(Effect.Type.UIGameResultGold);
        this.effectTypes.Add(Effect.Type.UIGameResultPlatinum);
        this.effectTypes.Add(Effect.Type.UIGameResultDiamond);
        this.effectTypes.Add(Effect.Type.UIGameResultMillenniumStar);
        this.effectTypes.Add(Effect.Type.UIGameResultRankChange);
        this.effectTypes.Add(Effect.Type.UIGameResultTierUp);
        this.effectTypes.Add(Effect.Type.UIGameResultTierDown);
        this.effectTypes.Add(Effect.Type.UIGameResultBox);
        this.effectTypes.Add(Effect.Type.UIGameResultWinStreak);
        this.effectTypes.Add(Effect.Type.UIGameResultLose);
        this.effectTypes.Add(Effect.Type.UIGameLeaderDead);
        this.effectTypes.Add(Effect.Type.UIGameSkill);
    }

    /// <summary>
    /// Rebuilt from scratch on each call and reads TextManager at call time, so SetSound picks up
    /// the language in effect when it runs.
    /// </summary>
    private void AddSounds()
    {
        this.soundTypes.Clear();
        // Only in the Korean case are speech clips added. Each name is the base enum name followed
        // by TheLanguage, parsed back into Sound.Type, so Enum.Parse throws ArgumentException if
        // no member has that combined name.
        if (MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
        {
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce01.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce02.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce03.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce04.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce05.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce06.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce07.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
            this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRank01.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
        }
        // These are queued for every language, after any speech clips.
        this.soundTypes.Add(Sound.Type.GameMatch);
        this.soundTypes.Add(Sound.Type.GameTurn);
        this.soundTypes.Add(Sound.Type.GameCount);
        this.soundTypes.Add(Sound.Type.GameConfirmTile);
        this.soundTypes.Add(Sound.Type.GameSkillLock);
        this.soundTypes.Add(Sound.Type.GameSkillButton);
        this.soundTypes.Add(Sound.Type.GameResultNumber);
        this.soundTypes.Add(Sound.Type.GameResultRank);
        this.soundTypes.Add(Sound.Type.GameLose);
        this.soundTypes.Add(Sound.Type.GameNegative);
        this.soundTypes.Add(Sound.Type.GameSelectTile);
        this.soundTypes.Add(Sound.Type.GameWin);
        this.soundTypes.Add(Sound.Type.GameAcquireMana);
        this.soundTypes.Add(Sound.Type.BGMStoryStageEnd);
    }

    protected override void OnDo()
    {
        // With no window the sub-state is left unchanged, so no step ever runs.
        if (this.loadingWnd == null)
        {
            return;
        }
        this.loadingWnd.SetLoading(LoadingWnd.LoadingWndType.Simple, TextType.None, false);
        this.subState = GameSimpleLoading.SubState.ActionLoadEffect;
    }

    protected override void OnUpdate()
    {
        // Only the two working steps dispatch. None and End fall through, so calls after
        // completion do nothing.
        if (this.subState == GameSimpleLoading.SubState.ActionLoadEffect)
        {
            this.OnProcessLoadEffect();
        }
        else if (this.subState == GameSimpleLoading.SubState.ActionLoadSound)
        {
            this.OnActionLoadSound();
        }
    }

    private void OnProcessLoadEffect()
    {
        // Returns without advancing, so the step is retried on the next call rather than skipped.
        if (this.effectManager == null)
        {
            return;
        }
        foreach (Effect.Type current in this.effectTypes)
        {
            // Passes null for both object arguments and true as the last flag, where LobbyLoading
            // passes false.
            this.effectManager.Create(current, null, null, false, true);
        }
        this.subState = GameSimpleLoading.SubState.ActionLoadSound;
    }

    private void OnActionLoadSound()
    {
        // The window is needed because it is hidden at the end. A missing window leaves this step
        // pending.
        if (this.loadingWnd == null)
        {
            return;
        }
        foreach (Sound.Type current in this.soundTypes)
        {
            MonoSingleton<SoundManager>.Instance.Load(current, true);
        }
        // Hiding comes only after every sound has been handed to SoundManager.
        this.loadingWnd.Hide();
        this.subState = GameSimpleLoading.SubState.End;
        // Ends the base state as well, marking the whole loading as finished and not just this
        // class's sub-state.
        this.state = BaseLoading.State.End;
    }

    /// <summary>
    /// Rebuilds the sound list. LoadingManager.SetLoadSoundType reaches this through the base
    /// class.
    /// </summary>
    public override void SetSound()
    {
        this.AddSounds();
    }
}
