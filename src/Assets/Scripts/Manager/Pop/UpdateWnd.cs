/*
 * Update progress window that exposes a progress slider, a progress label and a notice label for
 * another component to drive. OnInit finds the labels and back sprite, attaches the slider and
 * resets it to zero. Callers then set the progress value, notice text and progress string, and
 * CompleteUpdate hides the bar area and clears the notice. Both message prompts end the
 * application when acted on; the app-update prompt first opens the store page.
 */
using UnityEngine;

public class UpdateWnd : Wnd
{
    private const string SliderName = "SpriteBack/SpriteBar";
    private const string LabelNameProgress = "LabelProgress";
    private const string LabelNameLabelNotice = "LabelNotice";
    private const string SpriteNameBack = "SpriteBack";

    private UISlider slider;
    private UILabel labelProgress;
    private UILabel labelNotice;
    private UISprite spriteBack;

    /// <summary>
    /// Hands out the notice label itself, so callers can change it directly besides using SetText
    /// and TextClear.
    /// </summary>
    public UILabel LabelNotice
    {
        get
        {
            return labelNotice;
        }
    }

    public override void SetType()
    {
        wndType = WndType.Update;
    }

    protected override void OnInit()
    {
        labelProgress = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameProgress, transform);
        if (labelProgress == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        labelNotice = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameLabelNotice, transform);
        if (labelNotice == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        spriteBack = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameBack, transform);
        if (spriteBack == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        AttachSliders();
        // If a label or the back sprite is missing, OnInit returns before this point and the
        // slider is never attached, so SetSlider then does nothing.
        SetSlider(0f);
    }

    private void AttachSliders()
    {
        // The lookup happens only once; later calls keep the first slider found.
        if (slider != null)
        {
            return;
        }

        slider = MonoSingleton<UtilManager>.Instance.GetChild<UISlider>(SliderName, transform);
    }

    public void SetSlider(float theValue)
    {
        if (slider == null)
        {
            return;
        }

        // NGUI slider values run from 0 to 1, so callers pass a fraction, for example 0.5 for half
        // done.
        slider.value = theValue;
    }

    public void SetText(TextType textType)
    {
        if (labelNotice == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        labelNotice.text = MonoSingleton<TextManager>.Instance.GetValue(textType);
    }

    public void SetLabelProgress(string text)
    {
        if (labelProgress == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        labelProgress.text = text;
    }

    public void CompleteUpdate()
    {
        if (spriteBack == null || labelProgress == null || labelNotice == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The slider's path lies under SpriteBack, so deactivating the back sprite hides the bar
        // as well.
        spriteBack.gameObject.SetActive(false);
        labelProgress.gameObject.SetActive(false);
        
        labelNotice.text = string.Empty;
    }

    public void NeedAppUpdate()
    {
        Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.UpdateWnd_NeedAppUpdate), MessageWnd.Type.Ok, this, MessageActionType.GoMarket);
    }
    
    public void ErrorConnectWebServer()
    {
        Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.UpdateWnd_ErrorConnectWebServer), MessageWnd.Type.Ok, this, MessageActionType.ErrorConnectWebServer);
    }

    public enum MessageActionType
    {
        GoMarket,
        ErrorConnectWebServer
    }

    public override void MessageAction(object actionType)
    {
        MessageActionType type = (MessageActionType)actionType;

        if (type == MessageActionType.GoMarket)
        {
            // The store address is built from the running app's bundle identifier.
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        }

        // Quit runs for every action type; in the GoMarket case it runs after the store page is
        // opened.
        Application.Quit();
    }

    public void TextClear()
    {
        if (labelNotice == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        labelNotice.text = string.Empty;
    }
}
