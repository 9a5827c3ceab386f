/*
 * Lets the player view and change their nation from the profile. OnShow shows the current nation
 * sprite, closes the list and popup, and rebuilds the list with one item per Nation.Type. Clicks
 * drive a small flow: the nation button opens the list, an item fills the confirmation popup, OK
 * sends a nation-change packet and locks the button for seven seconds, and Cancel and Close hide
 * the popup or the list. The lock is timed in OnUpdate through state and lapse.
 */
using UnityEngine;
using System;

public class ProfileNationWnd : Wnd
{
    enum PrefabType
    {
        NationItem,
    }

    /// <summary>
    /// ProcessDelayButton means the nation button is locked after a send and OnUpdate is waiting to
    /// unlock it.
    /// </summary>
    enum State
    {
        None,
        ProcessDelayButton,
    };

    private const string GameObjectNameLabelNation = "LabelNation";
    private const string GameObjectNamePanelButton = "PanelButton";
    private const string GameObjectNamePanelPopup = "NationTable/PanelPopup";
    private const string GameObjectNameGrid = "NationTable/Container/ScrollView/Grid";
    private const string GameObjectNameSpriteNation = "SpriteNation";
   
    private const string ButtonNameItem = "NationItem";
    private const string ButtonNameOk = "ButtonOk";
    private const string ButtonNameCancel = "ButtonCancel";
    private const string ButtonNameNation = "ButtonNation";
    private const string ButtonNameClose = "ButtonClose";

    /// <summary>
    /// Seconds the nation button stays locked after OK.
    /// </summary>
    private const float Length = 7.0f;

    /// <summary>
    /// Time.time when OK was pressed; compared against Length each frame.
    /// </summary>
    private float lapse = 0.0f;

    private UIButton button = null;
    private State state = State.None;
    private UIPanel panel;
    private UIPanel panelPopup;
    private UIGrid grid;
    private UISprite spriteNation;

    private SendActionManager sendActionManager;
    private UserManager userManager;

    public ProfileNationWnd()
        : base()
    {
    }

    public override void SetType()
    {
        wndType = WndType.ProfileNation;
    }

    protected override void OnInit()
    {
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = GetComponentInChildren<UIPanel>(true);
        if (panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The popup and grid are fetched without a null check.
        panelPopup = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelPopup, panel.transform);
        grid = MonoSingleton<UtilManager>.Instance.GetChild<UIGrid>(GameObjectNameGrid, panel.transform); 

        // A missing PanelButton returns without logging and skips InitUILabelSetter.
        UIPanel theUIPanel = MonoSingleton<UtilManager>.Instance.GetChild<UIPanel>(GameObjectNamePanelButton, transform);
        if (theUIPanel == null)
        {
            return;
        }
        spriteNation = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, theUIPanel.transform);
        // The first UIButton under PanelButton; this is the button SetActiveButton locks and
        // unlocks.
        button = theUIPanel.GetComponentInChildren<UIButton>();
        if (button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/Label", TextType.LobbyNicknameWnd_InitUILabelSetter05);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/PanelPopup/LabelTitle", TextType.LobbyNicknameWnd_InitUILabelSetter06);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/PanelPopup/LabelMessage", TextType.LobbyNicknameWnd_InitUILabelSetter07);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/PanelPopup/LabelExplanation", TextType.LobbyNicknameWnd_InitUILabelSetter08);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/PanelPopup/ButtonOk/Label", TextType.CouponWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/NationTable/PanelPopup/ButtonCancel/Label", TextType.CouponWnd_InitUILabelSetter04);

        uiLabelSetter.SetUILabelText();
    }

    /// <summary>
    /// Clears the lock on every show, so a pending lock from an earlier visit is dropped.
    /// </summary>
    protected override void OnShow()
    {
        UpdateSpriteNation();
        CreateNations();

        SetActiveButton(true, Color.white);
        state = State.None;
    }

    public void UpdateSpriteNation()
    {   
        if (spriteNation == null || userManager == null || panelPopup == null || panel == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Hiding both panels here means the window opens with the list and popup closed.
        panelPopup.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        // The stored nation is an int; its enum name doubles as the sprite name.
        Nation.Type type = (Nation.Type)userManager.GetNation(userManager.MyAccount);
        spriteNation.spriteName = type.ToString();
    }

    private void CreateNations()
    {
        // Old items are destroyed first so repeated shows do not stack duplicates.
        NGUITools.DestroyChildren(grid.transform);

        // "{00}" is placeholder 0, so a nation named X looks up the TextType member
        // "LobbyNationWnd_AddNationTypes_X"; Enum.Parse throws if that member does not exist.
        string message = "LobbyNationWnd_AddNationTypes_{00}";
        foreach (Nation.Type nationType in Enum.GetValues(typeof(Nation.Type)))
        {
            GameObject item = AddChild(grid.gameObject, PrefabType.NationItem);
            // Any failure ends the whole method before the grid is sorted and repositioned.
            if (item == null)
            {
                return;
            }

            UISprite theUISprite = item.GetComponent<UISprite>();
            if (theUISprite == null)
            {
                return;
            }
            // The sprite name is the enum name, which GetNationType later parses back into the
            // nation value.
            theUISprite.spriteName = nationType.ToString();

            UILabel theUILabel = item.GetComponentInChildren<UILabel>(true);
            if (theUILabel == null)
            {
                return;
            }
            theUILabel.text = MonoSingleton<TextManager>.Instance.GetValue((TextType)Enum.Parse(typeof(TextType), string.Format(message, theUISprite.spriteName)));
        }

        // Items are ordered with Nation.AlphabeticSort, then laid out.
        grid.onCustomSort = Nation.AlphabeticSort;
        grid.Reposition();
    }

    private GameObject AddChild(GameObject parent, PrefabType type)
    {
        if (parent == null)
        {
            return null;
        }

        // Instantiates the prefab registered for the type under parent and applies the shared font
        // and atlas.
        GameObject childGameObject = NGUITools.AddChild(parent, GetPrefab((int)type));
        if (childGameObject == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(childGameObject.transform);

        return childGameObject;
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

        // Item buttons are matched with Contains, so any button whose name includes NationItem
        // counts as a nation entry.
        if (buttonName.Equals(ButtonNameNation))
        {
            if (panel == null)
            {
                return;
            }

            panel.gameObject.SetActive(true);
        }
        else if (buttonName.Contains(ButtonNameItem))
        {
            if (panelPopup == null)
            {
                return;
            }

            // Copies the chosen item's sprite and caption into the popup; the popup sprite name is
            // what OK later sends.
            UISprite sprite = theGameObject.GetComponent<UISprite>();
            if (sprite == null)
            {
                return;
            }

            UISprite spriteNation = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, panelPopup.transform);
            if (spriteNation == null)
            {
                return;
            }
            spriteNation.spriteName = sprite.spriteName;

            UILabel theUILabel = theGameObject.GetComponentInChildren<UILabel>();
            if (theUILabel == null)
            {
                return;
            }

            UILabel labelNation = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(GameObjectNameLabelNation, panelPopup.transform);
            if (labelNation == null)
            {
                return;
            }
            labelNation.text = theUILabel.text;

            panelPopup.gameObject.SetActive(true);
        }
        else if (buttonName.Equals(ButtonNameOk))
        {
            if (panelPopup == null)
            {
                return;
            }

            UISprite spriteNation = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, panelPopup.transform);
            if (spriteNation == null)
            {
                return;
            }

            // Sends the nation parsed from the popup sprite, then greys out and disables the
            // button and starts the seven-second lock.
            Send(GetNationType(spriteNation.spriteName));

            SetActiveButton(false, Color.gray);

            lapse = Time.time;
            state = State.ProcessDelayButton;
        }
        else if (buttonName.Equals(ButtonNameCancel))
        {
            if (panelPopup == null)
            {
                return;
            }

            panelPopup.gameObject.SetActive(false);
        }
        else if (buttonName.Equals(ButtonNameClose))
        {
            if (panel == null)
            {
                return;
            }

            panel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws if spriteName is not a Nation.Type name;
    /// CreateNations sets item sprite names from the enum.
    /// </summary>
    private int GetNationType(string spriteName)
    {
        Nation.Type type = (Nation.Type)Enum.Parse(typeof(Nation.Type), spriteName);
        return (int)type;
    }

    private void Send(int nation)
    {
        if (sendActionManager == null)
        {
            return;
        }
        sendActionManager.AddArgument(nation);
        sendActionManager.Do(ClientPacketID.ClientNationChange);
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessDelayButton)
        {
            OnProcessDelayButton();
        }
    }

    /// <summary>
    /// Unlocks once Length seconds have passed since OK; e.g. pressed at 10.0, it unlocks on the
    /// first frame at or after 17.0.
    /// </summary>
    private void OnProcessDelayButton()
    {
        if (Time.time - lapse < Length)
        {
            return;
        }

        SetActiveButton(true, Color.white);
        state = State.None;
    }

    /// <summary>
    /// Applies one color to every button state so hover and press do not change its look, tints all
    /// child sprites, and toggles the BoxCollider so clicks stop reaching the button while it is
    /// locked.
    /// </summary>
    private void SetActiveButton(bool active, Color color)
    {
        if (button == null)
        {
            return;
        }

        button.defaultColor = color;
        button.hover = color;
        button.pressed = color;
        button.disabledColor = color;

        UISprite[] sprites = button.GetComponentsInChildren<UISprite>();
        if (sprites == null)
        {
            return;
        }

        foreach (UISprite sprite in sprites)
        {
            sprite.color = color;
        }

        BoxCollider theBoxCollider = button.GetComponent<BoxCollider>();
        if (theBoxCollider == null)
        {
            return;
        }
        theBoxCollider.enabled = active;
    }
}
