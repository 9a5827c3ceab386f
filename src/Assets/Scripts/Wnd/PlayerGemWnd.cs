/*
 * Shows the player's gem count. OnInit finds the user manager and the label, and SetGem writes the
 * count for the player's own account.
 */
using UnityEngine;

public class PlayerGemWnd : Wnd
{
    UILabel label = null;
    UserManager userManager = null;

    public override void SetType()
    {
        wndType = WndType.PlayerGem;
    }

    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        
        AttachLabel();
    }

    void AttachLabel()
    {
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(
            "SpriteGem/LabelGem",
            transform);
    }

    public void SetGem()
    {
        if (null == label || null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The n0 format groups thousands with no decimals; 25000 shows as 25,000 under an English
        // culture.
        label.text = string.Format("{0:n0}", userManager.Player.GetGem(userManager.MyAccount));
    }
}
