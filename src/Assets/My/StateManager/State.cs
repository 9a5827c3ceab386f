using System.Collections;

//***********************************************************
// State
// 상태 관리자(StateManager)가 가지는 상태 하나.
// 매 틱마다 Act(행동) 후 Reason(전이 판단)을 한다.
// 하위 상태(SubState)는 진행 중 < 100 <= 완료(Complete*) 로 나눈다.
//***********************************************************
public abstract class State<TID, TOwner, TMgr>
{
	private const int CompleteSubState = 100;		// 이 값 이상은 완료 하위 상태

	protected TOwner owner;						// 상태를 가진 객체
	protected TMgr manager;						// 상태 관리자

	public TOwner Owner
	{
		set { owner = value; }
	}

	public TMgr Manager
	{
		set { manager = value; }
	}

	// 상태가 추가될 때 한번 불린다.
	public virtual void Init()
	{
	}

	// 이 상태로 들어올 때.
	public virtual void Entering()
	{
	}

	// 이 상태에서 나갈 때.
	public virtual void Leaving()
	{
	}

	// 상태 변경 때 모아둔 인수를 받는다.
	public virtual void SetArguments(ArrayList theValues)
	{
	}

	// 전이 판단.
	protected abstract void Reason();

	// 행동.
	protected abstract void Act();

	// 한 틱.
	public void Update()
	{
		Act();
		Reason();
	}

	// Reason 에서 처리하지 못한 완료 하위 상태를 기록한다.
	protected void ErrorLogReasonSubState(int subState)
	{
		if (subState < CompleteSubState)
		{
			return;
		}

		MonoSingleton<CLog>.Instance.ErrorLog(GetType().Name + ".Reason:" + subState);
	}

	// Act 에서 처리하지 못한 하위 상태를 기록한다.
	protected void ErrorLogActSubState(int subState)
	{
		if (subState < CompleteSubState)
		{
			return;
		}

		MonoSingleton<CLog>.Instance.ErrorLog(GetType().Name + ".Act:" + subState);
	}
}
