using System;
using System.Collections;
using System.Collections.Generic;

//***********************************************************
// StateManager
// TID 의 값마다 상태를 하나씩 만들어 가지고, 현재 상태 하나를 돌린다.
// 시작 상태는 TID 의 첫 값(0)이다.
//***********************************************************
public abstract class StateManager<TID, TOwner, TMgr>
{
	private Dictionary<TID, State<TID, TOwner, TMgr>> states = new Dictionary<TID, State<TID, TOwner, TMgr>>();
	private ArrayList arguments = new ArrayList();
	private State<TID, TOwner, TMgr> current = null;
	private TID currentID;

	protected TOwner owner;

	// 상태를 만든다. 없는 ID 면 null.
	protected abstract State<TID, TOwner, TMgr> Create(TID theID);

	protected virtual void OnInit()
	{
	}

	// 모든 상태를 만들고 시작 상태를 정한다.
	public void AddStates(TOwner theOwner, TMgr theManager)
	{
		owner = theOwner;

		states.Clear();
		arguments.Clear();
		current = null;

		foreach (TID id in Enum.GetValues(typeof(TID)))
		{
			if (states.ContainsKey(id))
			{
				continue;
			}

			State<TID, TOwner, TMgr> state = Create(id);
			if (state == null)
			{
				continue;
			}

			state.Owner = theOwner;
			state.Manager = theManager;
			state.Init();

			states.Add(id, state);
		}

		OnInit();

		// 시작 상태.
		currentID = default(TID);
		if (states.ContainsKey(currentID))
		{
			current = states[currentID];
		}
	}

	// 상태를 바꾼다: 나가기 -> 들어가기 -> 인수 전달. (상태들은 들어갈 때 인수로 받는 값들을 지운다)
	public void ChangeState(TID theID)
	{
		if (!states.ContainsKey(theID))
		{
			MonoSingleton<CLog>.Instance.ErrorLog(theID.ToString());
			arguments.Clear();
			return;
		}

		if (current != null)
		{
			current.Leaving();
		}

		currentID = theID;
		current = states[theID];

		current.Entering();

		current.SetArguments(arguments);
		arguments.Clear();
	}

	// 다음 상태에 넘길 인수를 추가한다.
	public void AddArgument(object argument)
	{
		arguments.Add(argument);
	}

	public TID GetCurrentID()
	{
		return currentID;
	}

	// 현재 상태의 한 틱.
	public void OnFixedUpdate()
	{
		if (current == null)
		{
			return;
		}

		current.Update();
	}
}
