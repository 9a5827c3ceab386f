/*
 * Keeps one TutorialStage per stage type and steps the player through them in enum order. Init
 * finds the user and send managers, then builds and initialises the stages; InitWnd must be called
 * separately to let each stage find its windows. Do runs a requested stage when the player's saved
 * progress allows it and records it as current. UpdateNextStage later checks that stage's
 * condition, saves and sends the next stage, and clears the current one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialStageManager : MonoBehaviour
{
    private UserManager userManager;
    /// <summary>
    /// Stage last run by Do. It is None after each advance, so the next Do always runs.
    /// </summary>
    private TutorialStage.TutorialStageType currentStage;
    private SendActionManager sendActionManager;
    private Dictionary<TutorialStage.TutorialStageType, TutorialStage> tutorials = new Dictionary<TutorialStage.TutorialStageType, TutorialStage>();

    public TutorialStageManager()
    {
    }

    public void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        AddTutorials();
        InitTutorial();
    }

    private void AddTutorials()
    {
        tutorials.Clear();
        tutorials.Add(TutorialStage.TutorialStageType.Intro, new TutorialStageIntro());
        tutorials.Add(TutorialStage.TutorialStageType.NickName, new TutorialStageNickName());
        tutorials.Add(TutorialStage.TutorialStageType.Training01, new TutorialStageTraining01());
        tutorials.Add(TutorialStage.TutorialStageType.Training02, new TutorialStageTraining02());
        tutorials.Add(TutorialStage.TutorialStageType.Training03, new TutorialStageTraining03());
        tutorials.Add(TutorialStage.TutorialStageType.BronzeCrown, new TutorialStageBronze());
        tutorials.Add(TutorialStage.TutorialStageType.Reward, new TutorialStageReward());
        tutorials.Add(TutorialStage.TutorialStageType.AI01, new TutorialStageAI01());
        tutorials.Add(TutorialStage.TutorialStageType.Quest, new TutorialStageQuest());
        tutorials.Add(TutorialStage.TutorialStageType.Shop, new TutorialStageShop());
        tutorials.Add(TutorialStage.TutorialStageType.MyCard, new TutorialStageMyCard());
        tutorials.Add(TutorialStage.TutorialStageType.AI02GameBefore, new TutorialStageAI02GameBefore());
        tutorials.Add(TutorialStage.TutorialStageType.AI02GameAfter, new TutorialStageAI02GameAfter());
        tutorials.Add(TutorialStage.TutorialStageType.ChallengeGameBefore, new TutorialStageChallengeGameBefore());
        tutorials.Add(TutorialStage.TutorialStageType.ChallengeGameAfter, new TutorialStageChallengeGameAfter());
        tutorials.Add(TutorialStage.TutorialStageType.ChallengeBeginning05, new TutorialStageChallengeBeginning05());
        tutorials.Add(TutorialStage.TutorialStageType.StoryGameBefore, new TutorialStageStoryGameBefore());
        tutorials.Add(TutorialStage.TutorialStageType.StoryGameAfter, new TutorialStageStoryGameAfter());
        tutorials.Add(TutorialStage.TutorialStageType.StoryStage08, new TutorialStageStoryStage08());
    }

    public void InitTutorial()
    {
        foreach (KeyValuePair<TutorialStage.TutorialStageType, TutorialStage> pair in tutorials)
        {
            pair.Value.Init();
        }
    }

    public void InitWnd()
    {
        foreach (KeyValuePair<TutorialStage.TutorialStageType, TutorialStage> pair in tutorials)
        {
            pair.Value.InitWnd();
        }
    }

    public void Do(TutorialStage.TutorialStageType theStage)
    {
        // None and End have no stage object and are ignored without logging.
        if (theStage == TutorialStage.TutorialStageType.None || theStage == TutorialStage.TutorialStageType.End)
        {
            return;
        }

        if (!tutorials.ContainsKey(theStage))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (!IsCanTutorial(theStage))
        {
            return;
        }

        // A stage that is already current runs again only if it is repeatable.
        if (currentStage == theStage && !tutorials[currentStage].IsRepeat())
        {
            return;
        }

        currentStage = theStage;
        tutorials[currentStage].Do();
    }

    /// <summary>
    /// Allows stages up to one past the saved progress. With NickName (2) saved, Training01 (3)
    /// passes and Training02 (4) is refused. Earlier stages also pass.
    /// </summary>
    private bool IsCanTutorial(TutorialStage.TutorialStageType theStage)
    {
        if (userManager == null)
        {
            return false;
        }

        if ((int)userManager.Player.GetTutorialStage(userManager.MyAccount) + 1 < (int)theStage)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Advances only from a stage the player has not already passed and whose condition holds. For
    /// example, with Training03 (5) current and 5 saved, BronzeCrown (6) is saved and sent. From
    /// StoryStage08 (19) the step gives 20, which is replaced by End (100).
    /// </summary>
    public void UpdateNextStage()
    {
        if (userManager == null)
        {
            return;
        }

        // A current stage below the saved one was already completed, so progress is neither pushed
        // again nor lowered.
        if ((int)currentStage < (int)userManager.Player.GetTutorialStage(userManager.MyAccount))
        {
            return;
        }

        if (!tutorials.ContainsKey(currentStage))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (!tutorials[currentStage].CheckCondition())
        {
            return;
        }

        ++currentStage;

        if ((int)currentStage > (int)TutorialStage.TutorialStageType.StoryStage08)
        {
            currentStage = TutorialStage.TutorialStageType.End;
        }

        // Saves locally and sends before currentStage is reset, because Send reads currentStage.
        userManager.Player.SetTutorialStage(userManager.MyAccount, (int)currentStage);
        Send();
        currentStage = TutorialStage.TutorialStageType.None;
    }

    /// <summary>
    /// Sends the current stage value as the single argument of a ClientTutorialStage packet. Does
    /// nothing without a send manager.
    /// </summary>
    private void Send()
    {
        if (sendActionManager == null)
        {
            return;
        }

        sendActionManager.AddArgument(currentStage);
        sendActionManager.Do(ClientPacketID.ClientTutorialStage);
    }
}
