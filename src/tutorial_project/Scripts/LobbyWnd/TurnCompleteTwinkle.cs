/*
 * Shows a highlight effect on a button on a timer. After Do(true) starts the count, OnUpdate shows
 * the button's effect each time 15 seconds pass without a new touch. A touch hides the effect and
 * restarts the count, and Do(false) stops the cycle. Init must run first so that OnEffect has the
 * effect manager and the button.
 */
using UnityEngine;

public class TurnCompleteTwinkle
{
    /// <summary>
    /// Seconds without a new touch before the effect is shown; e.g. Do(true) at 10 s shows it at 25
    /// s, and a touch at 30 s hides it until 45 s.
    /// </summary>
    private const float Length = 15.0f;

    private EffectManager effectManger = null;
    private UIButton      button       = null;
    /// <summary>
    /// Time.time when the count last restarted; 0 means the cycle is stopped, and OnUpdate then
    /// does nothing.
    /// </summary>
    private float         lapse        = 0.0f;

    public TurnCompleteTwinkle()
    {
    }

    public void Init(Transform theTransform)
    {
        effectManger = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        button = theTransform.GetComponentInChildren<UIButton>();
        if (button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public void OnUpdate()
    {
        if (lapse == 0.0f)
        {
            return;
        }

        OnUpdateInput();
        OnUpdateEffect();
    }

    private void OnUpdateInput()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.touches[i];

            // Only the first touch that began this frame counts: it hides the effect and restarts
            // the wait.
            if (touch.phase == TouchPhase.Began)
            {
                lapse = Time.time;
                OnEffect(false);

                break;
            }
        }
    }

    private void OnUpdateEffect()
    {
        if (Time.time - lapse < Length)
        {
            return;
        }

        lapse = Time.time;
        OnEffect(true);
    }

    public void Do(bool active)
    {
        if (active)
        {
            lapse = Time.time;
        }
        else
        {
            lapse = 0.0f;
        }
    }

    public void OnEffect(bool active)
    {
        if (effectManger == null || button == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Reuses an effect already under the button, including an inactive one, so a new one is
        // created only when none exists yet.
        Effect effect = button.GetComponentInChildren<Effect>(true);
        if (effect == null)
        {
            effect = effectManger.Create(Effect.Type.UITrainingButton, button.transform, null, true, true);
        }
        if (effect == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        effect.gameObject.SetActive(active);
    }
}
