/*
 * Hosts the options screen, with game, info and account tabs, each shown as a child window. OnInit
 * finds the game and info children, maps the child toggles to ViewType by their order, and writes
 * the version label. Showing or hiding the window resets it to the Game tab. A tab click calls
 * SetView, which shows one child, hides the other two and recolors the tab labels. Hiding also
 * saves the game options.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionWnd : Wnd 
{
    /// <summary>
    /// Values double as indexes into the toggle list found in OnInit; MAX is the tab count, not a
    /// tab.
    /// </summary>
    public enum ViewType : int
    {
        Game = 0,        
        Info,
        Account,
        MAX
    }

    const string ButtonNameTabGame = "ButtonTabGame";
    const string ButtonNameTabInfo = "ButtonTabInfo";
    const string ButtonNameTabAccount = "ButtonTabAccount";
    const string ButtonNameCancel = "ButtonCancel";
    OptionGameWnd optionGameWnd = null;
    OptionInfoWnd optionInfoWnd = null;
    Dictionary<ViewType, UIToggle> toggles = new Dictionary<ViewType, UIToggle>();
    const string LabelNameVersionNumber = "GameObjectForm/LabelVersionNumber";
    const string ButtonNamePractice = "ButtonPractice";
    const string ButtonNameGame = "ButtonGame";
    const string ButtonNameMyCard = "ButtonMyCard";
    const string ButtonNameShop = "ButtonShop";
    /// <summary>
    /// Tint for unselected tab labels; colorButtonOn marks the selected one. SetLabelColor applies
    /// both.
    /// </summary>
    Color colorButtonOff = new Color(0.537f, 0.541f, 0.6f);
    Color colorButtonOn = new Color(0.843f, 0.922f, 1.0f);

    public override void SetType() 
    {
        wndType = WndType.Option;
    }

    protected override void OnInit()
    {
        optionGameWnd = FindChild(WndType.OptionGame) as OptionGameWnd;
        if (null == optionGameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        optionInfoWnd = FindChild(WndType.OptionInfo) as OptionInfoWnd;
        if (null == optionInfoWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // GetComponentsInChildren returns toggles in hierarchy order, and the loop maps index i to
        // ViewType i. The first toggle must therefore be Game, the second Info and the third
        // Account. Any count other than 3 aborts init and leaves the map empty.
        UIToggle[] toggleList = transform.GetComponentsInChildren<UIToggle>();
        if (toggleList.Length != (int)ViewType.MAX)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
            
        toggles.Clear();
        for (int i = 0; i < toggleList.Length; ++i)
        {
            toggles.Add((ViewType)i, toggleList[i]);
        }

        UILabel labelVersion = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameVersionNumber, transform);
        labelVersion.text = "v" + "1.0." + "11770";

        InitUILabelSetter();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);

        // Control
        uiLabelSetter.AddLabelPathAndTextType("GameObjectForm/SpriteTitle/Label", TextType.OptionWnd_InitUILabelSetter01);

        // Tab
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameTabGame + "/LabelGame", TextType.OptionWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameTabInfo + "/LabelInfo", TextType.OptionWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType(ButtonNameTabAccount + "/LabelAccount", TextType.OptionWnd_InitUILabelSetter04);
        uiLabelSetter.AddLabelPathAndTextType("GameObjectForm/LabelVersion", TextType.OptionWnd_InitUILabelSetter05);

        uiLabelSetter.SetUILabelText();
    }

    public override void OnClick(string buttonName, GameObject gameObject)
    {
        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick, 0);

        // Hide leads to OnHide, which resets the tab and saves options.
        if (buttonName.Equals(ButtonNameCancel))
        {
            Hide();
        }
        // Tab
        else if (buttonName.Equals(ButtonNameTabGame))
        {
            SetView(ViewType.Game);
        }
        else if (buttonName.Equals(ButtonNameTabInfo))
        {
            SetView(ViewType.Info);
        }
        else if (buttonName.Equals(ButtonNameTabAccount))
        {
            SetView(ViewType.Account);
        }
    }

    /// <summary>
    /// Resets to the Game tab before saving the game options, so the next show also starts on Game.
    /// </summary>
    protected override void OnHide()
    {
        ResetView();

        if(null != optionGameWnd)
        {
            optionGameWnd.SaveXml();
        }
    }

    void ResetView()
    {
        ResetToggle();
        SetView(ViewType.Game);
    }

    /// <summary>
    /// Selects the Game toggle and recolors the labels to match; without a Game entry it logs and
    /// does nothing.
    /// </summary>
    void ResetToggle()
    {
        if (!toggles.ContainsKey(ViewType.Game))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        SetLabelColor(ViewType.Game);
        toggles[ViewType.Game].value = true;
    }

    /// <summary>
    /// Walks every tab from Game up to MAX, tinting the matching one on and the rest off. For
    /// example, Info gives Game off, Info on and Account off. A tab without a child label stops the
    /// loop and leaves later tabs untouched. It needs all three keys in toggles.
    /// </summary>
    void SetLabelColor(ViewType type)
    {
        UILabel label = null;
        for(ViewType loop = ViewType.Game ; loop < ViewType.MAX ; ++loop)
        {
            label = toggles[loop].GetComponentInChildren<UILabel>();
            if(null == label)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }
            if(loop == type)
            {
                label.color = colorButtonOn;
            }
            else
            {
                label.color = colorButtonOff;
            }
        }
    }

    /// <summary>
    /// Shows the chosen child before hiding the other two. A value outside the three tabs changes
    /// no child but still recolors, turning every label off.
    /// </summary>
    public void SetView(ViewType showType)
    {
        if (ViewType.Game == showType)
        {
            ShowChild(WndType.OptionGame);
            HideChild(WndType.OptionInfo);
            HideChild(WndType.OptionAccount);
        }
        else if (ViewType.Info == showType)
        {
            ShowChild(WndType.OptionInfo);
            HideChild(WndType.OptionGame);
            HideChild(WndType.OptionAccount);
        }
        else if (ViewType.Account == showType)
        {
            ShowChild(WndType.OptionAccount);
            HideChild(WndType.OptionGame);
            HideChild(WndType.OptionInfo);
        }
        SetLabelColor(showType);
    }

    protected override void OnShow()
    {
        ResetView();
    }

    /// <summary>
    /// False when the info tab was never found; otherwise it reports whether that tab's web view is
    /// showing.
    /// </summary>
    public bool ActiveWebView()
    {
        if (null == optionInfoWnd)
        {
            return false;
        }
        return optionInfoWnd.ActiveWebView();
    }
}
