/*
 * Shows the lobby tutorial reward screen and lets the tutorial advance once a matching quest
 * exists. OnInitWnd caches the lobby tutorial window and its reward child, Do shows the lobby,
 * that window and the reward child in turn, and CheckCondition scans the player's quests.
 */
using System.Collections.Generic;

public class TutorialStageAI01 : TutorialStage
{
    private Wnd lobbyTutorialWnd;
    private Wnd lobbyTutorialRewardWnd;

    public TutorialStageAI01()
    {
    }

    /// <summary>
    /// Needs lobbyWnd from InitWnd. Each missing window logs its own code and leaves the later
    /// fields null, which makes Do return.
    /// </summary>
    protected override void OnInitWnd()
    {
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }

        lobbyTutorialWnd = lobbyWnd.FindChild(WndType.LobbyTutorial);
        if (lobbyTutorialWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        lobbyTutorialRewardWnd = lobbyTutorialWnd.FindChild(WndType.LobbyTutorialReward);
        if (lobbyTutorialRewardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)3);
            return;
        }
    }

    /// <summary>
    /// Windows that are already showing are not shown again.
    /// </summary>
    public override void Do()
    {
        if (lobbyWnd == null || lobbyTutorialWnd == null || lobbyTutorialRewardWnd == null)
        {
            return;
        }

        if (!lobbyWnd.IsShow())
        {
            lobbyWnd.Show();
        }

        if (!lobbyTutorialWnd.IsShow())
        {
            lobbyTutorialWnd.Show();
        }

        if (!lobbyTutorialRewardWnd.IsShow())
        {
            lobbyTutorialRewardWnd.Show();
        }
    }

    /// <summary>
    /// Returns true as soon as one quest has give data of type 14 and a state of 2 or 3. Quests
    /// without give data are skipped, and a null quest list or no match gives false.
    /// </summary>
    public override bool CheckCondition()
    {
        if (userManager == null || questGiveManager == null)
        {
            return false;
        }

        IList<QuestData> allQuests = userManager.Quest.GetDatas(userManager.MyAccount);
        if (allQuests == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return false;
        }

        foreach (QuestData quest in allQuests)
        {
            XmlQuestGive.QuestGive data = questGiveManager.Get(quest.Type, quest.SubType);
            if (data == null)
            {
                continue;
            }

            if (data.type != 14)
            {
                continue;
            }

            if (quest.State != 2 && quest.State != 3)
            {
                continue;
            }

            return true;
        }

        return false;
    }
}
