/*
 * Shows my current mana as a row of lit sprites. OnInit collects the sprites by name. UpdateMana
 * turns on as many sprites as the mana value, and SetColorMana greys them all or restores white.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 내 마나를 마나석으로 보여주는 창. (DisableFrameWnd의 자식)
/// </summary>
public class ManaWnd : Wnd
{
    private const string SpriteNameManaFormat = "SpriteMana{0:00}";

    private static readonly Color ColorDisable = new Color(0.3f, 0.3f, 0.3f, 1.0f);

    private UserManager userManager;
    private List<UISprite> sprites = new List<UISprite>();

    public override void SetType()
    {
        wndType = WndType.Mana;
    }

    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // SpriteMana01 ~ SpriteMana10
        sprites.Clear();
        MonoSingleton<UtilManager>.Instance.ClearChildNames();
        for (int i = 1; i <= UserManager.MaxMana; ++i)
        {
            // The {0:00} format pads to two digits, so 1 gives SpriteMana01.
            MonoSingleton<UtilManager>.Instance.AddChildName(string.Format(SpriteNameManaFormat, i));
        }
        MonoSingleton<UtilManager>.Instance.AddChilds(sprites, transform);
    }

    protected override void OnShow()
    {
        // Showing the window always resets the colour to white before refreshing the count.
        SetColorMana(false);
        UpdateMana();
    }

    /// <summary>
    /// 남은 마나만큼 마나석을 켠다.
    /// </summary>
    public void UpdateMana()
    {
        if (userManager == null)
        {
            return;
        }

        int mana = userManager.GetMana(userManager.MyAccount);
        for (int i = 0; i < sprites.Count; ++i)
        {
            // Sprite i is on when i < mana, so mana 3 lights the first three. A value above the
            // sprite count lights all of them; zero or below lights none.
            sprites[i].gameObject.SetActive(i < mana);
        }
    }

    /// <summary>
    /// 상대 턴에는 마나석을 어둡게 한다.
    /// </summary>
    public void SetColorMana(bool disable)
    {
        foreach (UISprite sprite in sprites)
        {
            sprite.color = disable ? ColorDisable : Color.white;
        }
    }
}
