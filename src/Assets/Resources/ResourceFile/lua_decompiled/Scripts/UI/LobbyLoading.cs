/*
 * Drives the lobby loading screen as a four-step state machine on BaseLoading. The steps are:
 * create all lobby UI effects, load the sounds, load card info for every Identifier.Type, then
 * wait until the user's own account reaches StateConnectComplete. Each OnUpdate call runs one
 * slice of the current step, loading at most ten sounds or ten identifiers. The steps share the
 * inherited index as their cursor and reset it to 0 before handing over. SetPercent turns the
 * running count of loaded items into the window percentage against maxCount, which is fixed in
 * OnInit.
 */
using System;
using System.Collections.Generic;
using GALRIVO;
using UnityEngine;

public class LobbyLoading : BaseLoading
{
    private enum SubState
    {
        None,
        ActionLoadEffect,
        ProcessLoadSound,
        ProcessLoadXmls,
        ProcessCheckState,
        End
    }

    /// <summary>
    /// Items loaded since OnDo. Reset there and advanced only through SetPercent.
    /// </summary>
    private int currentCount;

    /// <summary>
    /// Denominator of the progress percentage.
    /// </summary>
    private int maxCount;

    private LobbyLoading.SubState subState;

    private LoadingTipWnd loadingTipWnd;

    private UserManager userManager;

    private List<Effect.Type> effectTypes = new List<Effect.Type>();

    private List<Sound.Type> soundTypes = new List<Sound.Type>();

    protected override void OnInit()
    {
        // Each missing dependency is logged with its own code and stops initialisation before the
        // lists and maxCount are built.
        if (this.loadingWnd == null)
        {
            return;
        }
        this.loadingTipWnd = (this.loadingWnd.FindChild(WndType.LoadingTip) as LoadingTipWnd);
        if (this.loadingTipWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (this.userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        this.AddEffects();
        this.AddSounds();
        // The constant terms sum to 156. Added to 22 effects and 22 sounds, maxCount comes to 200.
        this.maxCount = this.effectTypes.Count + this.soundTypes.Count + 143 - 1 + 30015 - 30001;
    }

    private void AddEffects()
    {
        this.effectTypes.Clear();
        this.effectTypes.Add(Effect.Type.UIMyCardSelect);
        this.effectTypes.Add(Effect.Type.UIMyCardSelectOut);
        this.effectTypes.Add(Effect.Type.UIMyCardResolve);
        this.effectTypes.Add(Effect.Type.UIMyCardDeckFull);
        this.effectTypes.Add(Effect.Type.UIMyCardOpenPack);
        this.effectTypes.Add(Effect.Type.UIMyCardRarityRare);
        this.effectTypes.Add(Effect.Type.UIMyCardRarityHero);
        this.effectTypes.Add(Effect.Type.UIMyCardRarityLegend);
        this.effectTypes.Add(Effect.Type.UIMyCardOpenCard);
        this.effectTypes.Add(Effect.Type.UIBookCard);
        this.effectTypes.Add(Effect.Type.UIBook);
        this.effectTypes.Add(Effect.Type.UILobbyRankGold);
        this.effectTypes.Add(Effect.Type.UILobbyRankDiamond);
        this.effectTypes.Add(Effect.Type.UITrainingButton);
        this.effectTypes.Add(Effect.Type.UIGameResultBoxOpen);
        this.effectTypes.Add(Effect.Type.Summon);
        this.effectTypes.Add(Effect.Type.ItemDestroy);
        this.effectTypes.Add(Effect.Type.UIShopNPC);
        this.effectTypes.Add(Effect.Type.UIQuestNPC);
        this.effectTypes.Add(Effect.Type.UIRouletteNPC);
        this.effectTypes.Add(Effect.Type.UIGameResultBronze);
        this.effectTypes.Add(Effect.Type.UIGameChangeCardSelected);
    }

    private void AddSounds()
    {
        this.soundTypes.Clear();
        this.soundTypes.Add(Sound.Type.BGMIntro);
        this.soundTypes.Add(Sound.Type.BGMLobby);
        this.soundTypes.Add(Sound.Type.BGMCredit);
        this.soundTypes.Add(Sound.Type.BookPage);
        this.soundTypes.Add(Sound.Type.MyCardOutCard);
        this.soundTypes.Add(Sound.Type.MyCardInCard);
        this.soundTypes.Add(Sound.Type.MyCardOpenPack);
        this.soundTypes.Add(Sound.Type.CommonGold);
        this.soundTypes.Add(Sound.Type.GameSummon);
        this.soundTypes.Add(Sound.Type.LobbyMatchClick);
        this.soundTypes.Add(Sound.Type.GameMatch);
        // The rarity speech clips are queued for both suffixes whatever the current language. Each
        // combined name must exist in Sound.Type, or Enum.Parse throws.
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity01.ToString() + "_kr"));
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity02.ToString() + "_kr"));
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity03.ToString() + "_kr"));
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity01.ToString() + "_en"));
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity02.ToString() + "_en"));
        this.soundTypes.Add((Sound.Type)Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechRarity03.ToString() + "_en"));
        this.soundTypes.Add(Sound.Type.MadScientistSkillFire);
        this.soundTypes.Add(Sound.Type.PeltastSkillFire);
        this.soundTypes.Add(Sound.Type.GameSelectTile);
        this.soundTypes.Add(Sound.Type.LobbyRoulette);
        this.soundTypes.Add(Sound.Type.GameResultRank);
    }

    protected override void OnDo()
    {
        // If any of the three objects is missing the sub-state stays unchanged, so no step runs.
        if (this.loadingWnd == null || this.effectManager == null || this.loadingTipWnd == null)
        {
            return;
        }
        // effectManager is cleared before the lobby effects are created in the first step.
        this.effectManager.Clear();
        this.loadingWnd.SetLoading(LoadingWnd.LoadingWndType.LobbyLoading, TextType.LoadingWnd_SetLabel02, true);
        // This loading hides the tip window's button, whereas MyResourceLoading may show it.
        this.loadingTipWnd.ShowButton = false;
        this.currentCount = 0;
        this.subState = LobbyLoading.SubState.ActionLoadEffect;
    }

    protected override void OnUpdate()
    {
        if (this.subState == LobbyLoading.SubState.ActionLoadEffect)
        {
            this.OnActionLoadEffect();
        }
        else if (this.subState == LobbyLoading.SubState.ProcessLoadSound)
        {
            this.OnProcessLoadSound();
        }
        else if (this.subState == LobbyLoading.SubState.ProcessLoadXmls)
        {
            this.OnProcessLoadXmls();
        }
        else if (this.subState == LobbyLoading.SubState.ProcessCheckState)
        {
            this.OnProcessCheckState();
        }
    }

    /// <summary>
    /// All effects are created in one call and then counted at once. For example, 22 effects
    /// against a maxCount of 200 make the window read 11%.
    /// </summary>
    private void OnActionLoadEffect()
    {
        if (this.effectManager == null)
        {
            return;
        }
        foreach (Effect.Type current in this.effectTypes)
        {
            this.effectManager.Create(current, null, null, false, false);
        }
        this.SetPercent(this.effectTypes.Count);
        // Gives the sound step a fresh cursor.
        this.index = 0;
        this.subState = LobbyLoading.SubState.ProcessLoadSound;
    }

    private void OnProcessLoadSound()
    {
        // Loads up to ten sounds per call. With 22 sounds the calls cover 0 to 9, 10 to 19 and 20
        // to 21, and only the third reaches the end and moves on.
        int num = this.index + 10;
        if (num > this.soundTypes.Count)
        {
            num = this.soundTypes.Count;
        }
        for (int i = this.index; i < num; i++)
        {
            MonoSingleton<SoundManager>.Instance.Load(this.soundTypes[i], false);
            this.SetPercent(1);
            this.index++;
        }
        if (this.index < this.soundTypes.Count)
        {
            return;
        }
        this.index = 0;
        this.subState = LobbyLoading.SubState.ProcessLoadXmls;
    }

    private void SetPercent(int count)
    {
        if (this.loadingWnd == null)
        {
            return;
        }
        this.currentCount += count;
        float num = (float)this.currentCount / (float)this.maxCount;
        // The percentage is truncated, so 23 of 200 gives 11.5 and shows 11.
        this.loadingWnd.Percent = (int)(num * 100f);
    }

    private void OnProcessLoadXmls()
    {
        // Waits without advancing while cardInfoManager is null.
        if (this.cardInfoManager == null)
        {
            return;
        }
        // Every value of Identifier.Type, in the order Enum.GetValues returns them, gets its card
        // info loaded.
        Array values = Enum.GetValues(typeof(Identifier.Type));
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= values.Length)
            {
                break;
            }
            this.cardInfoManager.Load((Identifier.Type)values.GetValue(this.index + i));
            this.SetPercent(1);
        }
        // index jumps by ten even after a short last batch. With 25 values the calls start at 0,
        // 10 and 20, and the third, reaching 30, ends the step.
        this.index += 10;
        if (values.Length > this.index)
        {
            return;
        }
        this.index = 0;
        this.subState = LobbyLoading.SubState.ProcessCheckState;
    }

    private void OnProcessCheckState()
    {
        if (this.userManager == null)
        {
            return;
        }
        // Polled on every call until the own account's state is StateConnectComplete, so the
        // loading stays active until then.
        if (this.userManager.GetState(this.userManager.MyAccount) != User.State.StateConnectComplete)
        {
            return;
        }
        this.subState = LobbyLoading.SubState.End;
        this.state = BaseLoading.State.End;
    }

    /// <summary>
    /// Rebuilds soundTypes from the same fixed names.
    /// </summary>
    public override void SetSound()
    {
        this.AddSounds();
    }
}
