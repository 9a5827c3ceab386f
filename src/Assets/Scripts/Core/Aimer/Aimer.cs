using UnityEngine;

// 조준기
public abstract class Aimer : Basic {
    /// <summary>
    /// None until the first Do, Active between Do and Stop, Inactive after Stop. Reason and Act run
    /// each frame only while Active.
    /// </summary>
    private enum State { None, Active, Inactive }
    private State state = State.None; // 상태
    protected Selector selector = null;                 // 스크립트 참조
    protected MapManager mapManager = null;             // 스크립트 참조
    protected Camera uiCamera = null;                   // 스크립트 참조
    protected MarkSelector markSelector = null;         // 스크립트 참조
    protected GameWnd gameWnd = null;                   // 스크립트 참조
    protected Identifier identifier = null;             // 스크립트 참조
    protected AimerInput input = new AimerInput();      // 조절기 입력
    protected abstract void OnInit();                   // 초기화 함수
    protected abstract void Reason();					// 추리함수
	protected abstract void Act();						// 행동함수
    protected virtual void Entering() {}                // 착수함수
    protected virtual void Leaving() {}                 // 이석함수

	/// <summary>
	/// Stops at the first missing reference, and OnInit is then never called. Do, Stop and Update
	/// check only identifier and selector.
	/// </summary>
	public override void Init() {
		identifier = GetComponent<Identifier>();
		if (identifier == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		} // 널 체크
		selector = MonoSingleton<UtilManager>.Instance.
            FindComponent<Selector>("Selector");
		if (selector == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		} // 널 체크
		mapManager = MonoSingleton<UtilManager>.Instance.
            FindComponent<MapManager>("MapManager");
		if (mapManager == null) {
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		} // 널 체크
        uiCamera = NGUITools.FindCameraForLayer(5);
		if (uiCamera == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        } // 널 체크
        markSelector = MonoSingleton<UtilManager>.Instance.
            FindComponent<MarkSelector>("MarkSelector");
        if (markSelector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
		} // 널 체크
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.
			FindComponent<TopWnd>("TopWnd");
		if (topWnd == null) {
            MonoSingleton<CLog>.Instance.
                ErrorLog(6);
			return;
		}
		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null) {
            MonoSingleton<CLog>.Instance.
                ErrorLog(7);
			return;
		} // 널 체크
		OnInit();
	} // 초기화
    public void Do() {
        if (identifier == null || selector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        } // 널 체크
        state = State.Active;
        // Clears a tap latched in an earlier session so it is not taken as the first aim input.
        input.Off();
		Entering();
    } // 작동
    public void Stop() {
        if (identifier == null || selector == null) {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        } // 널 체크
        state = State.Inactive;
		Leaving();
    } // 중지
    private void Update() {
        if (identifier == null || selector == null) {
            return;
        } // 널 체크
        OnUpdate();
    } // 갱신
    protected virtual void OnUpdate() {
		if (state == State.Active) {
			// Reason runs before Act, so a Complete substate set by Act stops the aimer on the
			// next frame.
			Reason();
			Act();
		}
    } // 갱신
    /// <summary>
    /// Returns 0 when there is no identifier.
    /// </summary>
    public int GetIdentifierId() {
        if (identifier == null) {
            return 0;
        } // 널 체크
        return identifier.Id;
    } // 식별자 정보를 얻는다
    public virtual bool IsAttackConducting() { return false; } // 공격이 시행중인가
    public bool IsActive() {
        if (state == State.Active) {
            return true;
        } // 활성화 상태
        return false;
    } // 활성화 상태인가
}

// 조절기 입력
public class AimerInput {
    /// <summary>
    /// Latches true on a down of input index 0 and stays true until Off. Position keeps the last
    /// down position.
    /// </summary>
    private bool input = false;            // 입력 유무
    private Vector3 position = Vector3.zero;// 입력 위치
    public Vector3 Position { get { return position; } } // 입력 위치 Get
    public void OnUpdate()
	{
		// Without a down, neither the flag nor the position changes.
		if (MonoSingleton<InputManager>.Instance.DownByArray(0) == false)
		{
			return;
		} // 입력 체크
        input = true;
		position = MonoSingleton<InputManager>.Instance.PositionByArray(0);
    } // 갱신
    public bool On() { return input; } // 입력값을 얻는다
    public void Off() { input = false; } // 입력값을 끈다
}
