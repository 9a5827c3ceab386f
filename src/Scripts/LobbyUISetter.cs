/*
 * Sets up the lobby screen: Init looks up and caches the child windows, managers, background and
 * ticket widgets, and ShowUI, called after it, fills them in from the local account's data. Init
 * stops at the first lookup that fails and logs a numbered error, so every field after that point
 * stays null. ShowUI and SetTicket check those fields before use and only log when something is
 * missing. The lobby effect is created at most once per instance, and DeleteEffectLobbyUI destroys
 * it.
 */
using UnityEngine;

public class LobbyUISetter : MonoBehaviour
{
    const string SpriteNameTicket = "SpriteTicket";
    const string LabelNameDate = "SpriteTicket/LabelDate";
    const string LabelNameGame = "ButtonGame/Label";
    const string LabelNamePractice = "ButtonPractice/Label";

    const string PrefixName = "ShopTicket";

    /// <summary>
    /// Cached in Init from the lobby window's children and used by ShowUI; the gold, gem, fragment
    /// and info windows are looked up the same way.
    /// </summary>
    PlayerGoldWnd playerGoldWnd = null;

    PlayerGemWnd playerGemWnd = null;

    PlayerFragmentWnd playerFragmentWnd = null;

    PlayerInfoWnd playerInfoWnd = null;

    EffectManager effectManager = null;

    UserManager userManager = null;

    TrainingManager trainingManager = null;

    UILegacyBack uiLegacyBack = null;

    /// <summary>
    /// Lobby effect instance; CreateUIEffectLobby returns early while this is set, which keeps a
    /// second effect from being created.
    /// </summary>
    Effect effectLobby = null;

    UISprite spriteTicket = null;

    UILabel labelDate = null;

    /// <summary>
    /// Must run before ShowUI or SetTicket; each step depends on the host object carrying a
    /// LobbyWnd.
    /// </summary>
    public void Init()
    {
        LobbyWnd lobbyWnd = gameObject.GetComponent<LobbyWnd>();
        if (lobbyWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        playerInfoWnd = lobbyWnd.FindChild(WndType.PlayerInfo) as PlayerInfoWnd;
        if (playerInfoWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        playerGoldWnd = lobbyWnd.FindChild(WndType.PlayerGold) as PlayerGoldWnd;
        if (playerGoldWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        playerGemWnd = lobbyWnd.FindChild(WndType.PlayerGem) as PlayerGemWnd;
        if (playerGemWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        Camera cameraUIBack = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("CameraUIBack");
        if (cameraUIBack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        uiLegacyBack = cameraUIBack.GetComponentInChildren<UILegacyBack>();
        if (uiLegacyBack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        playerFragmentWnd = lobbyWnd.FindChild(WndType.PlayerFragment) as PlayerFragmentWnd;
        if (playerFragmentWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }

        // These two child lookups are not checked here; ShowUI and SetTicket check them for null
        // before using them.
        labelDate = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameDate, transform);

        spriteTicket = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameTicket, transform);
    }

    public void ShowUI()
    {
        // A missing field means Init stopped early, so the screen is left as it is rather than
        // partly filled.
        if (playerInfoWnd == null || userManager == null || playerGoldWnd == null || playerGemWnd == null || uiLegacyBack == null || spriteTicket == null ||
            labelDate == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Background is switched first, then the player info is shown and filled with the
        // account's name, rank (points and type) and level (experience and level).
        uiLegacyBack.ChangBackGround(UILegacyBack.BackGroundName.LobbyBack);

        playerInfoWnd.Show();

        playerInfoWnd.SetLabel(userManager.GetName(userManager.MyAccount));
        playerInfoWnd.SetRank(userManager.Rank.Point(userManager.MyAccount), userManager.Rank.Type(userManager.MyAccount));
        playerInfoWnd.SetLevel(userManager.Level.Exp(userManager.MyAccount), userManager.Level.Level(userManager.MyAccount));

        playerGoldWnd.SetGold();
        playerGemWnd.SetGem();
        playerFragmentWnd.SetFragment();

        // Ticket and effect come last; SetTicket can also be called alone to refresh only the
        // ticket.
        SetTicket();

        CreateUIEffectLobby();
    }

    public void SetTicket()
    {
        if (userManager == null || spriteTicket == null || labelDate == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // A product ID of 0 means the account has no ticket, and the ticket sprite is hidden; the
        // date label is left unchanged in that case.
        int productID = userManager.Ticket.ProductID(userManager.MyAccount);
        if (productID == 0)
        {
            spriteTicket.gameObject.SetActive(false);
        }
        else
        {
            // The sprite name is the prefix plus the enum member name for the ID; an ID with no
            // named member turns into its digits, so 7 would give "ShopTicket7".
            spriteTicket.spriteName = PrefixName + ((ShopTicketWnd.TicketName) productID).ToString();
            spriteTicket.gameObject.SetActive(true);

            // The remaining days are put into the localized format string from the text manager.
            labelDate.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyWnd_SetLabel02),
                userManager.Ticket.RestDate(userManager.MyAccount).ToString());
        }
    }

    void CreateUIEffectLobby()
    {
        if (effectLobby != null) return;

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // The effect is parented under the effect manager's transform, not under this window.
        effectLobby = effectManager.Create(Effect.Type.UILobby, effectManager.transform, null, true, false);

        if (effectLobby == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public void DeleteEffectLobbyUI()
    {
        if (effectLobby == null) return;

        Destroy(effectLobby.gameObject);
    }
}
