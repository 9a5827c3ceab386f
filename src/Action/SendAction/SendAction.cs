/*
 * Base for outgoing client requests: a caller sets PacketId, calls Init once to find the Network
 * component and let the subclass cache what it needs, queues values with AddArgument, then calls
 * Do. Do lets the subclass copy the queued values into its fields, empties the queue, and then
 * runs the subclass step that builds and sends the packet.
 */
using System.Collections;
using UnityEngine;

public abstract class SendAction
{
	// 패킷 아이디.
	protected ClientPacketID packetId;
	// PacketId.
	public ClientPacketID PacketId { set { packetId = value; } }

	// Network.
	protected Network network;

	// 초기화.
	public void Init()
	{
		BaseInit();
		OnInit();
	}

	// 기본 초기화.
	protected void BaseInit()
	{
		network = MonoSingleton<UtilManager>.Instance.FindComponent<Network>("Network");

		if (network == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	// 초기화.
	protected virtual void OnInit()
	{
	}

	// 추가.
	public void AddArgument(object argument)
	{
		arguments.Add(argument);
	}

	// 실행.
	public void Do()
	{
		SetArguments();
		
		// Clearing after SetArguments has copied the values means each Do needs fresh AddArgument
		// calls; without it, values from earlier calls would stay in front and shift every index.
		arguments.Clear();

		OnDo();
	}

	// 리스트.
	protected ArrayList arguments = new ArrayList();

	// 설정.
	protected abstract void SetArguments();

	// 자식.
	protected abstract void OnDo();

	// 리턴.
	protected object GetArgument(int array)
	{
		// An index outside 0..Count-1 gives null, and a subclass that casts it with (int) then
		// throws, so every index a subclass reads must be added before Do.
		if (array < 0)
			return null;

		if (array >= arguments.Count)
			return null;

		return arguments[array];
	}

	// Send.
	protected void Send(SP2Packet packet)
	{
		if (network == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		network.Send(packet);
	}
}
