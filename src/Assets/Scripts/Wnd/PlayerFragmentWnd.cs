/*
 * Shows the player's fragment count. OnInit finds the user manager and the label, and SetFragment
 * writes the count for the player's own account.
 */
using UnityEngine;

public class PlayerFragmentWnd : Wnd
{
    UILabel label = null;
    UserManager userManager = null;

    public override void SetType()
    {
        wndType = WndType.PlayerFragment;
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
            "SpriteFragment/LabelFragment",
            transform);
    }

    public void SetFragment()
    {
        if (null == label || null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The n0 format groups thousands and drops decimals; 1234567 becomes 1,234,567 under an
        // English culture.
        label.text = string.Format("{0:n0}", userManager.Player.GetFragment(userManager.MyAccount));
    }
}
