/*
 * Preloads the assets for a match in stages and drives the loading window's percentage as it goes.
 * OnInit finds the map manager and lists the grid effects, SetArguments turns the passed arguments
 * into identifier types, and OnDo computes the total step count and starts the sub-state machine.
 * The map and grid effects load in one call, then five phases each walk identifierTypes ten
 * entries per OnUpdate call, and each entry adds one step of progress. The last phase sets both
 * the sub-state and the base loading state to End.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpponentResourceLoading : BaseLoading {

    /// <summary>
    /// Phases run in declaration order; each handler moves subState to the next value itself.
    /// </summary>
    private enum SubState {
        None = 0,
        ActionLoadMap,
        ProcessLoadIdentifier,
        ProcessLoadIdentifierEffect,
        ProcessLoadSound,
        ProcessLoadIllustration,
        ProcessLoadSkillIcon,
        End,
    }

    /// <summary>
    /// currentCount over maxCount is the bar fraction; maxCount is fixed in OnDo and currentCount
    /// only grows through SetPercent.
    /// </summary>
    private int currentCount;
    private int maxCount;
    private SubState subState;

    private MapManager mapManager;

    /// <summary>
    /// Effects created once in OnActionLoadMap; their count is part of maxCount.
    /// </summary>
    private List<Effect.Type> effectTypes = new List<Effect.Type>();

    protected override void OnInit() {
        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        AddEffects();
    }

    private void AddEffects() {
        effectTypes.Clear();
        effectTypes.Add(Effect.Type.GridMyTeam);
        effectTypes.Add(Effect.Type.GridOpponentTeam);
    }

    protected override void SetArguments() {
        identifierTypes.Clear();
        // None is always the first entry, so the list holds one more item than there were
        // arguments and every identifier phase also processes None.
        identifierTypes.Add(Identifier.Type.None);

        foreach (object argument in arguments) {
            identifierTypes.Add((Identifier.Type)argument);
        }
    }

    protected override void OnDo() {
        if (loadingWnd == null) {
            return;
        }

        loadingWnd.SetLoading(LoadingWnd.LoadingWndType.OpponentResourceLoading, TextType.LoadingWnd_SetLabel03, false);

        // One step per map-loader type plus one per grid effect, both credited in OnActionLoadMap,
        // and five per identifier, one for each identifier phase. Example: two arguments give
        // three identifier types, so with the two grid effects maxCount is the map-type count + 15
        // + 2.
        maxCount = System.Enum.GetValues(typeof(MapLoader.Type)).Length + (identifierTypes.Count * 5) + (effectTypes.Count);
        currentCount = 0;

        index = 0;
        this.subState = SubState.ActionLoadMap;
    }

    protected override void OnUpdate() {
        if (subState == SubState.ActionLoadMap) {
            OnActionLoadMap();
        } else if (subState == SubState.ProcessLoadIdentifier) {
            OnProcessLoadIdentifier();
        } else if (subState == SubState.ProcessLoadIdentifierEffect) {
            OnProcessLoadIdentifierEffect();
        } else if (subState == SubState.ProcessLoadSound) {
            OnProcessLoadSound();
        } else if (subState == SubState.ProcessLoadIllustration) {
            OnProcessLoadIllustration();
        } else if (subState == SubState.ProcessLoadSkillIcon) {
            OnProcessLoadSkillIcon();
        }
    }

    private void OnActionLoadMap() {
        if (mapManager == null) {
            return;
        }

        mapManager.TheMapLoader.Load();

        if (effectManager == null) {
            return;
        }

        foreach (var effectType in effectTypes.ToArray()) {
            effectManager.Create(effectType, null, null, true, true);
        }

        // Credits the whole map and effect share at once, matching the first and last terms of
        // maxCount.
        SetPercent(System.Enum.GetValues(typeof(MapLoader.Type)).Length + effectTypes.Count);

        index = 0;
        this.subState = SubState.ProcessLoadIdentifier;
    }

    private void OnProcessLoadIdentifier() {
        // Batches of ten per call spread the work over frames. With 25 entries the calls cover
        // indices 0-9, 10-19 and 20-24; index then becomes 30, so the third call also switches to
        // the next phase.
        for (int i = 0; i < 10; i++) {
            if ((index + i) >= identifierTypes.Count) {
                break;
            }

            LoadIdentifier(identifierTypes[index + i]);
            SetPercent(1);
        }

        index = index + 10;
        if (identifierTypes.Count > index) {
            return;
        }

        index = 0;
        this.subState = SubState.ProcessLoadIdentifierEffect;
    }

    private void SetPercent(int count) {
        if (loadingWnd == null) {
            return;
        }

        currentCount = currentCount + count;

        // The integer percent truncates: 7 of 22 steps is 0.318, shown as 31.
        float percent = (float)currentCount / (float)maxCount;
        loadingWnd.Percent = (int)(percent * 100.0f);
    }

    private void OnProcessLoadIdentifierEffect() {
        for (int i = 0; i < 10; i++) {
            if ((index + i) >= identifierTypes.Count) {
                break;
            }

            LoadIdentifierEffect(identifierTypes[index + i]);
            SetPercent(1);
        }

        index = index + 10;
        if (identifierTypes.Count > index) {
            return;
        }

        index = 0;
        this.subState = SubState.ProcessLoadSound;
    }

    private void OnProcessLoadSound() {
        if (mapManager == null) {
            return;
        }
        
        for (int i = 0; i < 10; i++) {
            if ((index + i) >= identifierTypes.Count) {
                break;
            }

            LoadIdentifierSound(identifierTypes[index + i]);
            SetPercent(1);
        }
        
        index = index + 10;
        if (identifierTypes.Count > index) {
            return;
        }

        index = 0;
        // The track is picked by adding the map type's integer value to BGMGameDarkForest, so the
        // sound enum has to list the map tracks in the same order as the map types. It is loaded
        // once, after the last sound batch.
        MonoSingleton<SoundManager>.Instance.Load((Sound.Type)((int)Sound.Type.BGMGameDarkForest + (int)mapManager.TheMapLoader.MapType), true);
        this.subState = SubState.ProcessLoadIllustration;
    }

    private void OnProcessLoadIllustration() {
        for (int i = 0; i < 10; i++) {
            if ((index + i) >= identifierTypes.Count) {
                break;
            }

            LoadIllustration(identifierTypes[index + i]);
            SetPercent(1);
        }

        index = index + 10;
        if (identifierTypes.Count > index) {
            return;
        }

        index = 0;
        this.subState = SubState.ProcessLoadSkillIcon;
    }

    private void OnProcessLoadSkillIcon() {
        for (int i = 0; i < 10; i++) {
            if ((index + i) >= identifierTypes.Count) {
                break;
            }

            LoadSkillIcon(identifierTypes[index + i]);
            SetPercent(1);
        }

        index = index + 10;
        if (identifierTypes.Count > index) {
            return;
        }

        // Both the local and the base state become End, and the closing label replaces the one set
        // in OnDo.
        this.subState = SubState.End;
        state = BaseLoading.State.End;
        loadingWnd.SetLoading(LoadingWnd.LoadingWndType.OpponentResourceLoading, TextType.LoadingWnd_SetLabel04, false);
    }
}
