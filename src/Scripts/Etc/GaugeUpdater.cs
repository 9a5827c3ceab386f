using System;
using UnityEngine;

/// @file GaugeUpdater.cs
/// @brief 게이지 정보를 갱신할 가이지 업데이트 클래스 파일.
/// @remarks 게이지 정보를 갱신할 가이지 업데이트 클래스.
/// 
/// @date 2014-05-20
/// @version 0.0
/// @ingroup Wnd
/// <summary>
/// @class GaugeUpdater
/// @brief 게이지 정보를 갱신할 가이지 업데이트 클래스.
/// </summary>
public class GaugeUpdater : MonoBehaviour
{
    /// <summary>
    /// @brief 상태 타입.<br>
    /// 재생화면에 나타날 화면에 대해 선언된 상태들을 제공.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Play advances the gauge on each FixedUpdate call. Every other state leaves it untouched
        /// until Play is called again.
        /// </summary>
        Play,              
        Stop,              
        /// <summary>
        /// Set once when the gauge fills or empties while a tier gap is still pending. The gauge
        /// then holds until Play resumes it.
        /// </summary>
        TypeChange,        
        Complete,          
    }

    /// <summary>
    /// @brief 재생 시간.
    /// </summary>
    private const float PlayTime = 1.2f;

    /// <summary>
    /// @brief 게이지 길이.
    /// </summary>
    private const float Length = 0.01f;

    /// <summary>
    /// @brief 상태.
    /// </summary>
    private State state = State.Stop;

    /// <summary>
    /// @brief 가속 시간.
    /// </summary>
    private float variation;

    /// <summary>
    /// @brief 시작 지점.
    /// </summary>
    private float startPoint;

    /// <summary>
    /// @brief 끝 지점.
    /// </summary>
    private float endPoint;

    /// <summary>
    /// @brief 갭 랭크 타입.
    /// </summary>
    private int gapRankType;

    /// <summary>
    /// @brief 슬라이더.
    /// </summary>
    private UISlider slider;

    /// <summary>
    /// @brief 플레이어 정보 윈도우.
    /// </summary>
    private PlayerInfoWnd playerInfoWnd;

    /// <summary>
    /// @brief 유저 매니저.
    /// </summary>
    private UserManager userManager;

    /// <summary>
    /// @brief 게이지 타입.
    /// </summary>
    private PlayerInfoWnd.GaugeType gaugeType;

    /// <summary>
    /// @brief 상태에 대한 접근을 허락한다.
    /// @remarks 재생화면에 나타날 화면을 보여준다.
    /// </summary>
    /// <returns>The State</returns>
    public State TheState
    {
        get
        {
            return state;
        }
    }

    /// <summary>
    /// @brief 게이지 타입을 반환한다.
    /// </summary>
    public PlayerInfoWnd.GaugeType TheGuageType
    {
        get { return gaugeType; }
    }

    /// <summary>
    /// @brief 초기화.
    /// </summary>
    public void Init()
    {
        // Each lookup returns early on failure, so the later fields stay null. SetInfo and
        // FixedUpdate do nothing while userManager or playerInfoWnd is null.
        slider = GetComponent<UISlider>();
        if (null == slider)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        LobbyWnd lobbyWnd = topWnd.Find(WndType.Lobby) as LobbyWnd;
        if (null == lobbyWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        playerInfoWnd = lobbyWnd.FindChild(WndType.PlayerInfo) as PlayerInfoWnd;
        if (null == playerInfoWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
    }

    /// <summary>
    /// @brief 정보를 반영한다.
    /// </summary>
    /// <param name="gapPoint">갭 포인트</param>
    /// <param name="gapType">랭크 타입</param>
    /// <param name="theGaugeType">레벨 또는 승급 정보</param>
    public virtual void SetInfo(float gapPoint, int gapType, PlayerInfoWnd.GaugeType theGaugeType)
    {
        if (null == userManager || null == playerInfoWnd)
        {
            return;
        }

        int type = 0;
        gaugeType = theGaugeType;

        if (PlayerInfoWnd.GaugeType.Rank == theGaugeType)
        {
            // endPoint is the current value and startPoint lies gapPoint below it. Current points
            // of 500 with gapPoint 80 give a start of 420.
            endPoint = userManager.Rank.Point(userManager.MyAccount);
            startPoint = endPoint - gapPoint;
            gapRankType = gapType;
            // The first frame is drawn for the tier gapType steps below the current one.
            // ReturnGaugeValue keeps this offset until the type change clears it.
            type = (int)userManager.Rank.Type(userManager.MyAccount) - gapType;
        }
        else if (PlayerInfoWnd.GaugeType.Level == theGaugeType)
        {
            endPoint = userManager.Level.Exp(userManager.MyAccount);
            startPoint = endPoint - gapPoint;
            gapRankType = gapType;
            type = userManager.Level.Level(userManager.MyAccount) - gapType;
        }

        // For a gauge type other than Rank or Level, type stays 0 and the points are the ones left
        // from the previous call.
        slider.value = playerInfoWnd.ComputeGauge(theGaugeType, startPoint, type);
        // This is the amount added to startPoint on each FixedUpdate call. A gapPoint of 120 gives
        // (120 / 1.2) * 0.01 = 1.0. A negative gapPoint gives a negative step, so the gauge runs
        // down.
        variation = (gapPoint / PlayTime) * Length;
    }

    /// <summary>
    /// @brief 재생한다.
    /// </summary>
    public void Play()
    {
        state = State.Play;
    }

    /// <summary>
    /// @brief 정지한다.
    /// </summary>
    public void Stop()
    {
        state = State.Stop;
    }

    /// <summary>
    /// @brief 갱신 프레임마다 호출된다.
    /// </summary>
    private void FixedUpdate()
    {
        if (null == userManager || null == playerInfoWnd)
        {
            return;
        }

        if (state != State.Play)
        {
            return;
        }

        // The gauge finishes when less than one step remains and both points share an integer
        // part. With a negative step the distance can never fall below it, so the check below ends
        // that case.
        if (Mathf.Abs(endPoint - startPoint) < variation && (int)endPoint == (int)startPoint)
        {
            state = State.Complete;
            return;
        }

        // When going downward, the run ends once startPoint has dropped below endPoint.
        if (variation < 0f)
        {
            if (endPoint > startPoint)
            {
                state = State.Complete;
                return;
            }
        }

        startPoint += variation;
        slider.value = ReturnGaugeValue();

        // A full or empty gauge with a tier gap left switches to the current tier. gapRankType is
        // cleared here, so this happens at most once per SetInfo.
        if (slider.value >= 1.0f || slider.value == 0.0f)
        {
            if (gapRankType != 0)
            {
                gapRankType = 0;
                state = State.TypeChange;
                slider.value = ReturnGaugeValue();
                return;
            }
        }

        // Once the gauge is full and startPoint is past endPoint, startPoint restarts at 0 for the
        // following steps.
        if (slider.value >= 1.0f)
        {
            if (endPoint < startPoint)
            {
                startPoint = 0.0f;
                return;
            }
        }
    }

    /// <summary>
    /// @brief 게이지 값을 반환한다.
    /// </summary>
    /// <returns>게이지 값</returns>
    private float ReturnGaugeValue()
    {
        int type = 0;
        if (PlayerInfoWnd.GaugeType.Rank == gaugeType)
        {
            type = (int)userManager.Rank.Type(userManager.MyAccount) - gapRankType;
        }
        else if (PlayerInfoWnd.GaugeType.Level == gaugeType)
        {
            type = userManager.Level.Level(userManager.MyAccount) - gapRankType;
        }

        return playerInfoWnd.ComputeGauge(gaugeType, startPoint, type);
    }
}
