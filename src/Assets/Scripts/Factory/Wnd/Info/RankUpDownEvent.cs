using UnityEngine;

/// <summary>
/// Defines the <see cref="RankUpDownEvent" />
/// </summary>
public class RankUpDownEvent
{
    #region Variables

    #region Constant Variables

    /// <summary>
    /// TweenPosition에서 사용될 이름
    /// </summary>
    private const string tweenPositionNamePanel = "Panel";

    /// <summary>
    /// Panel 이름
    /// </summary>
    private const string PanelNameRankUp = "PanelRankUp";

    #endregion

    /// <summary>
    /// EventState를 나타냅니다.
    /// </summary>
    public enum EventState
    {
        /// <summary>
        /// In PlayPositionMoveEvent, PlayRank plays the panel tween in reverse and returns true,
        /// Playing returns true only, and None returns false.
        /// </summary>
        None = 0,
        PlayRank = 1,
        Playing = 2,
    }

    /// <summary>
    /// EffectManager
    /// </summary>
    private EffectManager effectManager = null;

    /// <summary>
    /// TweenPosition
    /// </summary>
    private TweenPosition tweenPosition = null;

    /// <summary>
    /// RankUpDownSetter
    /// </summary>
    private RankUpDownSetter rankUpDownSetter = new RankUpDownSetter();

    #endregion

    /// <summary>
    /// 초기화를 진행합니다.
    /// </summary>
    /// <param name="theTransform">
    /// The theTransform <see cref="Transform"/>
    /// </param>
    public void Init(Transform theTransform)
    {
        if (theTransform == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        this.effectManager = UtilManager.Instance.FindComponent<EffectManager>("EffectManager");
        if (this.effectManager == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        // Both lookups search under theTransform. If any lookup fails, Init returns before
        // rankUpDownSetter.Init, leaving the setter uninitialised.
        this.tweenPosition = UtilManager.Instance.GetChild<TweenPosition>(tweenPositionNamePanel, theTransform);
        if (this.tweenPosition == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        var panel = UtilManager.Instance.GetChild<UIPanel>(PanelNameRankUp, theTransform);
        if (panel == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        this.rankUpDownSetter.Init(panel.transform);
    }

    /// <summary>
    /// OnUpdate를 진행합니다.
    /// </summary>
    public void OnUpdate()
    {
        if (this.rankUpDownSetter == null)
        {
            return;
        }

        this.rankUpDownSetter.OnUpdate();
    }

    /// <summary>
    /// LabelRankNotice를 셋팅합니다.
    /// </summary>
    /// <param name="gapType">
    /// The gapType <see cref="int"/>
    /// </param>
    /// <param name="type">
    /// The type <see cref="Rank.Type"/>
    /// </param>
    public void SetLabelRankNotice(int gapType, Rank.Type type = Rank.Type.None)
    {
        if (this.rankUpDownSetter == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        this.rankUpDownSetter.SetLabelRankNotice(gapType, type);
    }

    /// <summary>
    /// PositionMoveEvent를 플레이합니다.
    /// </summary>
    /// <param name="theResultInfo">
    /// The theResultInfo <see cref="ResultInfo"/>
    /// </param>
    /// <returns>
    /// The <see cref="bool"/>
    /// </returns>
    public bool PlayPositionMoveEvent(ResultInfo theResultInfo)
    {
        if (theResultInfo == null || this.rankUpDownSetter == null || this.tweenPosition == null)
        {
            CLog.Instance.ErrorLog();
            return false;
        }

        // The result stays true for as long as the event runs, so callers can keep polling until
        // it returns false. The reverse tween is started only on PlayRank.
        var state = this.rankUpDownSetter.PlayEvent(theResultInfo);
        if (state == EventState.PlayRank)
        {
            this.tweenPosition.PlayReverse();
            return true;
        }
        else if (state == EventState.Playing)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 클리어합니다.
    /// </summary>
    public void Clear()
    {
        if (this.rankUpDownSetter == null || this.tweenPosition == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Rewinds the panel tween to its start before the setter clears its own state.
        this.tweenPosition.ResetToBeginning();
        this.rankUpDownSetter.Clear();
    }
}
