/*
 * Loads the resources for a list of identifiers behind the loading window, with the lobby hidden
 * and the game deck shown. Identifiers arrive as arguments, and SetArguments turns them into
 * identifierTypes. OnDo checks every dependency and sets up progress, then OnUpdate runs five
 * stages in a fixed order: identifier data, identifier effects, identifier sounds, illustrations
 * and skill icons. Each stage handles at most ten identifiers per call, uses the inherited index
 * as its cursor and resets it before the next stage. The last stage switches the window to
 * matching mode and ends the loading.
 */
using System;
using GALRIVO;
using UnityEngine;

public class MyResourceLoading : BaseLoading
{
    private enum SubState
    {
        None,
        ProcessLoadIdentifier,
        ProcessLoadIdentifierEffect,
        ProcessLoadSound,
        ProcessLoadIllustration,
        ProcessLoadSkillIcon,
        End
    }

    /// <summary>
    /// Entries processed since OnDo. Each stage adds one per identifier.
    /// </summary>
    private int currentCount;

    private int maxCount;

    private MyResourceLoading.SubState subState;

    private LoadingTipWnd loadingTipWnd;

    private LobbyWnd lobbyWnd;

    private UserManager userManager;

    private StageManager stageManager;

    /// <summary>
    /// Looks up the managers that OnDo requires, logging each failure with a distinct code.
    /// </summary>
    protected override void OnInit()
    {
        this.userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (this.userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        this.stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (this.stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    /// <summary>
    /// Resolves the tip window under loadingWnd and the lobby window under TopWnd. OnDo refuses to
    /// start if either is missing.
    /// </summary>
    protected override void OnInitWnd()
    {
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
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        this.lobbyWnd = (topWnd.FindChild(WndType.Lobby) as LobbyWnd);
        if (this.lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    /// <summary>
    /// Identifier.Type.None is always placed first, so the list holds one more entry than there are
    /// arguments. Each argument is cast to Identifier.Type, so callers must pass identifier values.
    /// </summary>
    protected override void SetArguments()
    {
        this.identifierTypes.Clear();
        this.identifierTypes.Add(Identifier.Type.None);
        foreach (object current in this.arguments)
        {
            this.identifierTypes.Add((Identifier.Type)current);
        }
    }

    protected override void OnDo()
    {
        // If any dependency is missing the sub-state stays unchanged and no stage runs.
        if (this.loadingTipWnd == null || this.loadingWnd == null || this.lobbyWnd == null || this.userManager == null || this.stageManager == null)
        {
            return;
        }
        this.loadingTipWnd.LoadXmlAll();
        this.loadingWnd.SetLoading(LoadingWnd.LoadingWndType.MyResourceLoading, TextType.LoadingWnd_SetLabel02, true);
        this.lobbyWnd.Hide();
        this.loadingWnd.ShowGameDeck();
        // The tip button is shown only when the own account is in a room and the stage is not
        // resuming. Otherwise its previous setting stays.
        if (this.userManager.GetState(this.userManager.MyAccount) == User.State.StateRoom && !this.stageManager.Resume)
        {
            this.loadingTipWnd.ShowButton = true;
        }
        // Five stages each count one per entry, so progress ends at exactly 100%. For example,
        // None plus three identifiers gives 4 entries and a maxCount of 20, and each stage adds
        // 20%.
        this.maxCount = this.identifierTypes.Count * 5;
        this.currentCount = 0;
        this.subState = MyResourceLoading.SubState.ProcessLoadIdentifier;
    }

    protected override void OnUpdate()
    {
        // Stages run only in this order. None and End do nothing.
        if (this.subState == MyResourceLoading.SubState.ProcessLoadIdentifier)
        {
            this.OnProcessLoadIdentifier();
        }
        else if (this.subState == MyResourceLoading.SubState.ProcessLoadIdentifierEffect)
        {
            this.OnProcessLoadIdentifierEffect();
        }
        else if (this.subState == MyResourceLoading.SubState.ProcessLoadSound)
        {
            this.OnProcessLoadSound();
        }
        else if (this.subState == MyResourceLoading.SubState.ProcessLoadIllustration)
        {
            this.OnProcessLoadIllustration();
        }
        else if (this.subState == MyResourceLoading.SubState.ProcessLoadSkillIcon)
        {
            this.OnProcessLoadSkillIcon();
        }
    }

    private void SetPercent(int count)
    {
        if (this.loadingWnd == null)
        {
            return;
        }
        this.currentCount += count;
        float num = (float)this.currentCount / (float)this.maxCount;
        this.loadingWnd.Percent = (int)(num * 100f);
    }

    private void OnProcessLoadIdentifier()
    {
        // Loads up to ten entries per call, and index grows by ten each time. With 25 entries the
        // calls start at 0, 10 and 20, and the third ends the stage. The next four stages repeat
        // this pattern with a different loader.
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= this.identifierTypes.Count)
            {
                break;
            }
            this.LoadIdentifier(this.identifierTypes[this.index + i]);
            this.SetPercent(1);
        }
        this.index += 10;
        if (this.identifierTypes.Count > this.index)
        {
            return;
        }
        this.index = 0;
        this.subState = MyResourceLoading.SubState.ProcessLoadIdentifierEffect;
    }

    private void OnProcessLoadIdentifierEffect()
    {
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= this.identifierTypes.Count)
            {
                break;
            }
            this.LoadIdentifierEffect(this.identifierTypes[this.index + i]);
            this.SetPercent(1);
        }
        this.index += 10;
        if (this.identifierTypes.Count > this.index)
        {
            return;
        }
        this.index = 0;
        this.subState = MyResourceLoading.SubState.ProcessLoadSound;
    }

    private void OnProcessLoadSound()
    {
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= this.identifierTypes.Count)
            {
                break;
            }
            this.LoadIdentifierSound(this.identifierTypes[this.index + i]);
            this.SetPercent(1);
        }
        this.index += 10;
        if (this.identifierTypes.Count > this.index)
        {
            return;
        }
        this.index = 0;
        this.subState = MyResourceLoading.SubState.ProcessLoadIllustration;
    }

    private void OnProcessLoadIllustration()
    {
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= this.identifierTypes.Count)
            {
                break;
            }
            this.LoadIllustration(this.identifierTypes[this.index + i]);
            this.SetPercent(1);
        }
        this.index += 10;
        if (this.identifierTypes.Count > this.index)
        {
            return;
        }
        this.index = 0;
        this.subState = MyResourceLoading.SubState.ProcessLoadSkillIcon;
    }

    private void OnProcessLoadSkillIcon()
    {
        for (int i = 0; i < 10; i++)
        {
            if (this.index + i >= this.identifierTypes.Count)
            {
                break;
            }
            this.LoadSkillIcon(this.identifierTypes[this.index + i]);
            this.SetPercent(1);
        }
        this.index += 10;
        if (this.identifierTypes.Count > this.index)
        {
            return;
        }
        // loadingWnd was checked in OnDo before any stage ran. The window is switched to matching
        // mode here rather than hidden.
        this.loadingWnd.SetLoading(LoadingWnd.LoadingWndType.Matching, TextType.LoadingWnd_SetLabel01, false);
        this.subState = MyResourceLoading.SubState.End;
        // Ends the base state as well as the sub-state, finishing the whole loading.
        this.state = BaseLoading.State.End;
    }
}
