/*
 * Makes a prefab's UIButton stand in for an existing ButtonClicker. Do moves the button onto the
 * clicker, routes its clicks to a window's OnClickButton with the clicker as the argument, and
 * copies the clicker's collider size and press-scale settings. Each helper checks its own
 * components and only logs when one is missing, so the other helpers still apply.
 */
using UnityEngine;

public class TouchBlockSetter
{
    public void Do(GameObject prefab, Transform theTransform, Wnd receiveWnd)
    {
        if (theTransform == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        ButtonClicker buttonClicker = theTransform.GetComponent<ButtonClicker>();
        if (buttonClicker == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The button is taken from the prefab argument itself, and that object's transform is the
        // one moved.
        UIButton button = prefab.GetComponent<UIButton>();
        if (button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // World positions are used, so the button lands on the clicker whatever the parents are.
        button.transform.position = buttonClicker.transform.position;

        SetEvent(receiveWnd, button, buttonClicker);
        SetBoxCollider(button, buttonClicker);
        SetButtonScale(button, buttonClicker);
    }

    private void SetEvent(Wnd receiveWnd, UIButton button, ButtonClicker buttonClicker)
    {
        if (receiveWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        EventDelegate.Parameter parameter = new EventDelegate.Parameter();
        parameter.obj = buttonClicker;
        parameter.expectedType = typeof(ButtonClicker);

        // NGUI finds the handler by name, so receiveWnd needs an OnClickButton method taking one
        // parameter for parameters[0] to exist; renaming the method breaks this binding.
        EventDelegate eventDelegate = new EventDelegate(receiveWnd, "OnClickButton");
        eventDelegate.parameters[0] = parameter;

        // EventDelegate.Add appends to onClick, so any handlers already on the button are kept.
        EventDelegate.Add(button.onClick, eventDelegate);
    }

    private void SetBoxCollider(UIButton button, ButtonClicker buttonClicker)
    {
        BoxCollider boxCollider = button.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        BoxCollider clickerBoxCollider = buttonClicker.GetComponent<BoxCollider>();
        if (clickerBoxCollider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Only the size is copied; the collider's center is left unchanged.
        boxCollider.size = clickerBoxCollider.size;
    }

    private void SetButtonScale(UIButton button, ButtonClicker buttonClicker)
    {
        UIButtonScale buttonScale = button.GetComponent<UIButtonScale>();
        if (buttonScale == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        UIButtonScale clickerButtonScale = buttonClicker.GetComponent<UIButtonScale>();
        if (clickerButtonScale == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // The press tween scales the clicker's transform, not the button's, so the visible clicker
        // reacts to touches on the button.
        buttonScale.tweenTarget = clickerButtonScale.transform;
        buttonScale.duration = clickerButtonScale.duration;
        buttonScale.hover = clickerButtonScale.hover;
        buttonScale.pressed = clickerButtonScale.pressed;
    }
}
