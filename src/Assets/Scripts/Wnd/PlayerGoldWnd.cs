/*
 * Shows the player's gold. OnInit finds the user manager and the label, and SetGold writes the
 * amount for the player's own account.
 */
using UnityEngine;

public class PlayerGoldWnd : Wnd
{
    UILabel label = null;
    UserManager userManager = null;
    
    public override void SetType() 
    {
        wndType = WndType.PlayerGold;
    }
    
    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager) 
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        AttachLabel();
    }
    
    void AttachLabel()
    {
        label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>("SpriteGold/LabelGold", transform);
    }
    
    public void SetGold()
    {
        if (null == label || null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The n0 format groups thousands with no decimals; 9876543 shows as 9,876,543 under an
        // English culture.
        label.text = string.Format("{0:n0}", userManager.Player.GetGold(userManager.MyAccount));
    }
}
