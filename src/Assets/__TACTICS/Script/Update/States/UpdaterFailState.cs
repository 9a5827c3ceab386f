using System.Collections.Generic;		// Enum을 이용하기 위함
using UnityEngine;

/// <summary>
/// This class <c>UpdaterFailState</c>
/// </summary>
public class UpdaterFailState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
    //-------------------------------------------------------
    #region 열거 선언부
    private enum SubState
	{
        /// <summary>
        /// ActionText only moves on to ProcessWait. The timing starts in Entering.
        /// </summary>
        ActionText,			// 다나까 문구
        ProcessWait,		// 문구 기다림
        Complete = 100,		// success / fail 끝!
    }
    #endregion

    //-------------------------------------------------------
    #region 멤버 변수 선언부
	private float lapse;
	/// <summary>
	/// The failure text stays up for this many seconds before the updater is destroyed.
	/// </summary>
	private float length = 1.0f;
    private SubState subState = SubState.ProcessWait;
    #endregion

    //-------------------------------------------------------
    #region 멤버 함수 선언부
    /// <summary>
    /// This member function <c>Entering</c>
    /// </summary>
    public override void Entering()
	{
        subState = SubState.ActionText;

        // 현재 시간을 갱신한다.
		lapse = Time.time;
	}

	/// <summary>
	/// This member function <c>Reason</c>
	/// </summary>
	protected override void Reason()
	{
		if (subState == SubState.Complete)
		{
			// Clear destroys the updater's game object, so Fail never leads to another state.
			owner.Clear();
		}
		else
		{
			ErrorLogReasonSubState((int) subState);
		}
    }

    /// <summary>
    /// This member function <c>Act</c>
    /// </summary>
    protected override void Act()
	{
		switch (subState)
		{
            case SubState.ActionText:
                OnActionText();
                break;
            case SubState.ProcessWait:
                OnProcessWait();
                break;

			default:
				ErrorLogActSubState((int) subState);
				break;
		}
    }

    /// <summary>
    /// This member function <c>OnActionText</c>
    /// 문구 대기 상태로 넘어간다.
    /// </summary>
    private void OnActionText()
    {
        subState = SubState.ProcessWait;
    }

    /// <summary>
    /// This member function <c>OnProcessWait</c>
    /// 사용자가 읽을 수 있는 시간을 부여한 후, 종료한다.
    /// </summary>
    private void OnProcessWait()
    {
        if (Time.time - lapse < length)
        {
            return;
        }

        subState = SubState.Complete;
    }
    #endregion
}
