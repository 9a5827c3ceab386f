/*
 * Lets the player pick a nation from a grid, confirm it in a popup and pass the choice to the
 * parent nickname window. OnInit finds the panel, the popup, the grid and the parent
 * LobbyNicknameWnd, then sets the localized labels. Each OnShow rebuilds the grid with one item
 * per Nation.Type value, naming the item's sprite after the enum member and finding its label text
 * by a TextType name built from it. Clicking an item copies its sprite and label into the popup.
 * OK parses the sprite name back to a Nation.Type, sends it to the parent window and hides, while
 * Cancel only closes the popup.
 */
using System;
using UnityEngine;

public class LobbyNationWnd : Wnd
{
    enum PrefabType
    {        
        NationItem,           
    }
    
    const string GameObjectNameLabelNation = "LabelNation";
    const string GameObjectNamePanelPopup = "NationTable/PanelPopup";
    const string GameObjectNameGrid       = "NationTable/Container/ScrollView/Grid";
    const string GameObjectNameSpriteNation = "SpriteNation";

    const string ButtonNameItem     = "NationItem";
    const string ButtonNameOk       = "ButtonOk";
    const string ButtonNameCancel   = "ButtonCancel";
    const string ButtonNameClose    = "ButtonClose";

    UIPanel panel;
    UIPanel panelPopup;
    UIGrid  grid;

    SendActionManager sendActionManager;
    LobbyNicknameWnd nickNameWnd = null;

    public override void SetType()
    {
        wndType = WndType.LobbyNationWnd;
    }

    protected override void OnInit()
    {
        // If this lookup fails, OnInit returns before the panel, popup, grid and parent window are
        // set.
        sendActionManager = UtilManager.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }
            
        // Passing true finds the panel even while it is inactive.
        panel = GetComponentInChildren<UIPanel>(true);

        if (panel == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }
        // The popup and grid paths are resolved relative to the panel, not the window root.
        panelPopup = UtilManager.Instance.GetChild<UIPanel>(GameObjectNamePanelPopup, panel.transform);
        grid = UtilManager.Instance.GetChild<UIGrid>(GameObjectNameGrid, panel.transform);
        // The parent must be a LobbyNicknameWnd; otherwise the label setup below is skipped.
        nickNameWnd = parentWnd as LobbyNicknameWnd;

        if (nickNameWnd == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }
        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/Label", TextType.LobbyNicknameWnd_InitUILabelSetter05);    
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/PanelPopup/LabelTitle", TextType.LobbyNicknameWnd_InitUILabelSetter06);    
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/PanelPopup/LabelMessage", TextType.LobbyNicknameWnd_InitUILabelSetter07);    
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/PanelPopup/LabelExplanation", TextType.LobbyNicknameWnd_InitUILabelSetter08);        
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/PanelPopup/ButtonOk/Label", TextType.CouponWnd_InitUILabelSetter03);    
        uiLabelSetter.AddLabelPathAndTextType(@"Panel/NationTable/PanelPopup/ButtonCancel/Label", TextType.CouponWnd_InitUILabelSetter04);    
        uiLabelSetter.SetUILabelText();
    }

    protected override void OnShow()
    {
        CreateNations();
    }

    private void CreateNations()
    {
        // Old items are removed so repeated shows do not add duplicates.
        NGUITools.DestroyChildren(grid.transform);

        // "{00}" is argument index 0, so a member named X gives "LobbyNationWnd_AddNationTypes_X";
        // Enum.Parse throws if TextType has no member with that name.
        string format = "LobbyNationWnd_AddNationTypes_{00}";

        // Enum.GetValues returns the members in value order; the display order comes from the
        // custom sort applied after the loop.
        foreach (Nation.Type nationType in Enum.GetValues(typeof(Nation.Type)))
        {
            GameObject gameObject = AddChild(grid.gameObject, PrefabType.NationItem);

            if (gameObject == null)
            {
                // Any failure stops building the rest of the items, and the grid is then not
                // repositioned.
                return;
            }

            UISprite sprite = gameObject.GetComponent<UISprite>();
            if (sprite == null)
            {
                return;
            }
            // The sprite name is the enum member name, so the atlas needs a sprite of that name,
            // and SetNationType can parse it back later.
            sprite.spriteName = nationType.ToString();

            UILabel label = gameObject.GetComponentInChildren<UILabel>();

            if (label == null)
            {
                return;
            }
            label.text = TextManager.Instance.GetValue((TextType)Enum.Parse(typeof(TextType), string.Format(format, sprite.spriteName)));
        }
        // The comparer is set before Reposition so it decides the item order.
        grid.onCustomSort = Nation.AlphabeticSort;
        grid.Reposition();        
    }    

    private GameObject AddChild(GameObject parent, PrefabType type)
    {
        if(parent == null)
        {
            return null;
        }

        GameObject gameObject = NGUITools.AddChild(parent, GetPrefab((int)type));

        if(gameObject == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }
        UtilManager.Instance.SetFontAndAtlas(gameObject.transform);
        return gameObject;
    }

    public override void OnClick(string buttonName, GameObject theGameObject)
    {
        // The click sound plays for every button name, including names that match no branch.
        SoundManager.Instance.Play(Sound.Type.CommonClick);
        // Contains is used because instantiated items carry a "(Clone)" suffix on the prefab name.
        if (buttonName.Contains(ButtonNameItem))
        {   
            if(panelPopup == null)
            {
                return;
            }
            UISprite sprite = theGameObject.GetComponent<UISprite>();
            if(sprite == null)
            {
                return;
            }
            UISprite popupSprite = UtilManager.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, panelPopup.transform);
            if(popupSprite == null)
            {
                return;
            }
            // The selection is kept only as the popup sprite's name, which the OK branch reads
            // back.
            popupSprite.spriteName = sprite.spriteName;
            UILabel itemLabel= theGameObject.GetComponentInChildren<UILabel>();
            if(itemLabel == null)
            {
                return;
            }
            UILabel panelLabel = UtilManager.Instance.GetChild<UILabel>(GameObjectNameLabelNation, panelPopup.transform);
            if(panelLabel == null)
            {
                return;
            }
            panelLabel.text = itemLabel.text;            
            panelPopup.gameObject.SetActive(true);            
        }
        else if(buttonName.Equals(ButtonNameOk))
        {
            if(panelPopup == null)
            {
                return;
            }
            UISprite popupSprite = UtilManager.Instance.GetChild<UISprite>(GameObjectNameSpriteNation, panelPopup.transform);

            if(popupSprite == null)
            {
                return;
            }
            SetNationType(popupSprite.spriteName);            
            // The popup is closed first so it is not still open the next time the window is shown.
            panelPopup.gameObject.SetActive(false);
            Hide();
        }
        else if (buttonName.Equals(ButtonNameCancel))
        {
            if (panelPopup == null)
            {
                return;
            }
            panelPopup.gameObject.SetActive(false);
        }
        else if(buttonName.Equals(ButtonNameClose))
        {
            Hide();
        }
    }

    private void SetNationType(string spriteName)
    {
        if(nickNameWnd == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }
        // Enum.Parse throws if the name is not a Nation.Type member; names set by CreateNations
        // come from ToString, so they parse back.
        Nation.Type nationType = (Nation.Type)Enum.Parse(typeof(Nation.Type), spriteName);
        nickNameWnd.UpdateSpriteNation((int)nationType);
    }
}
