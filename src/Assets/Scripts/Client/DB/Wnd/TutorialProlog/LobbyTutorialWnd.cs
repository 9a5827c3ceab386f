/*
 * Acts as the lobby tutorial container: when shown, it hides itself once the tutorial stage is
 * End, and otherwise hides its five tutorial child windows.
 */
using UnityEngine;

public class LobbyTutorialWnd : Wnd
{
    private UserManager userManager;

    protected override void OnInit()
    {
        userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null) { CLog.Instance.ErrorLog(); return; }
    }

    public override void SetType() { this.wndType = WndType.LobbyTutorial; }

    protected override void OnShow()
    {
        if (userManager == null) return;
        // The stage is read for the player's own account; without a UserManager, showing does
        // nothing.
        if(userManager.Player.GetTutorialStage(userManager.MyAccount) == TutorialStage.TutorialStageType.End)
        {
            Hide();
            return;
        }
        HideChild(WndType.LobbyTutorialNickNameNPC);
        HideChild(WndType.LobbyTutorialReward);
        HideChild(WndType.LobbyTutorialQuestNPC);
        HideChild(WndType.LobbyTutorialIndicate);
        HideChild(WndType.LobbyTutorialAI);
    }
}
