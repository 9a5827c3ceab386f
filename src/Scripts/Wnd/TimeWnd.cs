/*
 * Turn timer window that counts down the seconds left in a turn and also shows the turn number and
 * a double-draw marker. StartTime or SetLapsedTime sets the time the turn counts from. Every
 * OnUpdate recomputes the rest from Time.time and writes it, rounded up, to the label. IsEnd reads
 * the same value, so the label and the end check always agree.
 */
using UnityEngine;

/// <summary>
/// 턴 남은 시간, 턴 수, 더블 드로우 표시 창.
/// </summary>
public class TimeWnd : Wnd
{
    private const string LabelNameTime = "LabelTime";
    private const string LabelNameTurn = "LabelTurn";
    private const string GameObjectNameDoubleDraw = "SpriteDoubleDraw";

    /// <summary>
    /// 턴 시작 시간
    /// </summary>
    private float lapse;

    /// <summary>
    /// 턴 시간(초)
    /// </summary>
    private int turnTime;

    private UILabel labelTime;
    private UILabel labelTurn;
    private GameObject gameObjectDoubleDraw;

    public override void SetType()
    {
        wndType = WndType.Time;
    }

    protected override void OnInit()
    {
        // Lookups stop at the first missing child after logging code 1, 2 or 3. Later fields stay
        // null, which is why SetTurn, ShowDoubleDraw and UpdateTime check for null.
        labelTime = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameTime, transform);
        if (labelTime == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        labelTurn = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameTurn, transform);
        if (labelTurn == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        Transform doubleDraw = transform.FindChild(GameObjectNameDoubleDraw);
        if (doubleDraw == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        gameObjectDoubleDraw = doubleDraw.gameObject;
    }

    /// <summary>
    /// 턴 시간을 잰다.
    /// </summary>
    /// <param name="team">턴을 가진 팀</param>
    /// <param name="theTurnTime">턴 시간(초)</param>
    public void StartTime(Identifier.Team team, int theTurnTime)
    {
        turnTime = theTurnTime;
        lapse = Time.time;
        UpdateTime();
    }

    /// <summary>
    /// 이미 지난 시간(초). 재접속(Resume) 때 쓴다.
    /// </summary>
    public void SetLapsedTime(int elapsed)
    {
        // Example: with elapsed 5 at Time.time 100, lapse becomes 95, so those 5 seconds already
        // count against turnTime.
        lapse = Time.time - elapsed;
        UpdateTime();
    }

    /// <summary>
    /// 턴 시간이 다 되었는지
    /// </summary>
    public bool IsEnd()
    {
        return GetRestTime() <= 0.0f;
    }

    public void SetTurn(int turn)
    {
        if (labelTurn == null)
        {
            return;
        }
        labelTurn.text = turn.ToString();
    }

    public void ShowDoubleDraw(bool active)
    {
        if (gameObjectDoubleDraw == null)
        {
            return;
        }
        gameObjectDoubleDraw.SetActive(active);
    }

    protected override void OnUpdate()
    {
        UpdateTime();
    }

    private float GetRestTime()
    {
        // Example: with turnTime 30, lapse 100 and Time.time 112.3, rest is 17.7 and the label
        // shows 18. After 130, rest is clamped to 0, so the label never goes negative and IsEnd
        // stays true.
        float rest = turnTime - (Time.time - lapse);
        if (rest < 0.0f)
        {
            rest = 0.0f;
        }
        return rest;
    }

    private void UpdateTime()
    {
        if (labelTime == null)
        {
            return;
        }

        labelTime.text = Mathf.CeilToInt(GetRestTime()).ToString();
    }
}
