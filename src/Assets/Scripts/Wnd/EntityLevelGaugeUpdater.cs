using UnityEngine;

/// <summary>
/// Entity Level Gauge Updater Class.
/// </summary>
public class EntityLevelGaugeUpdater : MonoBehaviour 
{
    /// <summary>
    /// State of Gauge States.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Complete has no handler in FixedUpdate, so reaching it ends all gauge movement.
        /// </summary>
        Play = 0,
        Stop,
        TypeChange,
        Complete
    }

    /// <summary>
    /// Flow speed of Gauge point Const
    /// </summary>
    private const float PlayTime = 1.2f;
    /// <summary>
    /// Seconds of one Play step. variation is scaled by this, so the gauge covers the exp gap in
    /// about PlayTime.
    /// </summary>
    private const float Length = 0.01f;

    /// <summary>
    /// Gauge Stop time Const
    /// </summary>
    private const float StopLength = 0.2f;

    /// <summary>
    /// Gauge point Flow Variables
    /// </summary>
    private float variation;
    private float startPoint;
    private float endPoint;

    /// <summary>
    /// Starts in Stop, so after SetInfo the gauge holds for StopLength before moving.
    /// </summary>
    private State state = State.Stop;

    /// <summary>
    /// Lapse Variable
    /// </summary>
    private float lapse;

    /// <summary>
    /// Gap Level from current level and prev level before get exp
    /// </summary>
    private int gapLevel;

    /// <summary>
    /// Prev Level Variable
    /// </summary>
    private int prevLevel;

    /// <summary>
    /// UISlider Variable
    /// </summary>
    private UISlider slider;

    /// <summary>
    /// Other Classes Variables
    /// </summary>
    private EntityLevelWnd entityLevelWnd;
    private GameEntityLevelCardItemSmall entityLevelCardItem;

    /// <summary>
    /// To initialize the variables and offsets used.
    /// </summary>
    public void Init()
    {
        slider = GetComponent<UISlider>();
        if (slider == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Walks TopWnd, then Game, then Result, then EntityLevel; any missing link leaves
        // entityLevelWnd null.
        GameWnd gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        ResultWnd resultWnd = gameWnd.FindChild(WndType.Result) as ResultWnd;
        if (resultWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        entityLevelWnd = resultWnd.FindChild(WndType.EntityLevel) as EntityLevelWnd;
        if (entityLevelWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        // GetComponentInParent also checks this GameObject itself.
        entityLevelCardItem = transform.GetComponentInParent<GameEntityLevelCardItemSmall>();
        if (entityLevelCardItem == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
    }

    /// <summary>
    /// Set the information required for Gauge Update.
    /// </summary>
    /// <param name="thePrevLevel"></param>
    /// <param name="thePrevExp"></param>
    /// <param name="theLevel"></param>
    /// <param name="thExp"></param>
    public void SetInfo(int thePrevLevel, float thePrevExp, int theLevel, float thExp)
    {
        if (entityLevelWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        prevLevel = thePrevLevel;
        endPoint = thExp;
        startPoint = thePrevExp;
        // Number of levels gained. All of them are applied in one jump by SetGapLevel.
        gapLevel = theLevel - thePrevLevel;

        slider.value = entityLevelWnd.ComputeGauge(thePrevLevel, startPoint);
        // Example: exp 100 to 220 gives (120 / 1.2) * 0.01 = 1.0 per step, so 120 steps.
        variation = ((thExp - thePrevExp) / PlayTime) * Length;

        lapse = Time.time;
    }

    /// <summary>
    /// State management method every fixed Time. - Fix Upate
    /// </summary>
    private void FixedUpdate()
    {
        if(state == State.Stop)
        {
            ProcessStop();
        }
        else if(state == State.TypeChange)
        {
            ProcessTypeChange();
        }
        else if (state == State.Play)
        {
            ProcessPlay();
        }
    }

    /// <summary>
    /// State Stop, It count to Stop Length time.
    /// </summary>
    private void ProcessStop()
    {
        if (Time.time - lapse < StopLength)
        {
            return;
        }

        state = State.Play;
    }

    /// <summary>
    /// State TypChange, It Show Level Up Effect.
    /// </summary>
    private void ProcessTypeChange()
    {
        if (entityLevelCardItem == null)
        {
            return;
        }

        entityLevelCardItem.ShowLevelUp();
        state = State.Play;
    }

    /// <summary>
    /// State Play, It Update Gauge Value!
    /// </summary>
    private void ProcessPlay()
    {
        if (Time.time - lapse < Length)
        {
            return;
        }

        startPoint += variation;
        slider.value = ReturnGaugeValue();

        // A full gauge, or 0 (which ComputeGauge also returns for a level outside the table),
        // triggers the pending level jump.
        if (slider.value >= 1f || slider.value == 0)
        {
            if (gapLevel != 0)
            {
                SetGapLevel();
                return;
            }
        }

        // Overshot the target while full: snap to endPoint and finish.
        if (slider.value >= 1.0f && endPoint < startPoint)
        {
            startPoint = endPoint;
            slider.value = ReturnGaugeValue();

            state = State.Complete;
            return;
        }

        // Keeps stepping while more than one step remains.
        if (Mathf.Abs(endPoint - startPoint) > variation)
        {
            return;
        }

        if (gapLevel != 0)
        {
            SetGapLevel();
            return;
        }

        state = State.Complete;
    }

    /// <summary>
    /// Identify current level and Stop status and Initialize the gauge.
    /// </summary>
    private void SetGapLevel()
    {
        // Example: level 3 with gapLevel 2 jumps straight to 5, with only one level-up effect.
        prevLevel += gapLevel;
        gapLevel = 0;

        state = State.TypeChange;
        // The gauge is recomputed for the new level before TypeChange runs.
        slider.value = ReturnGaugeValue();
    }

    /// <summary>
    /// Request computed gauge value from EntityLevelWnd.
    /// </summary>
    /// <returns>Gauge Value</returns>
    private float ReturnGaugeValue()
    {
        if (entityLevelWnd == null)
        {
            return 0f;
        }

        return entityLevelWnd.ComputeGauge(prevLevel, startPoint);
    }
}
