using System.Collections.Concurrent;

//***********************************************************
// ReceivePackets
//  받은 패킷 큐.
//  Add : 소켓 콜백 스레드(TCPClientSocket.ProcessPacket)에서 호출.
//  Pop : 메인 스레드(ReceiveActionManager.FixedUpdate)에서 호출.
//  두 스레드가 함께 쓰므로 ConcurrentQueue 로 감싼다.
//***********************************************************
public class ReceivePackets
{
	//***********************************************************
	// Fields
	//***********************************************************

	private ConcurrentQueue<SP2Packet> packets = new ConcurrentQueue<SP2Packet>();

	//***********************************************************
	// Properties
	//***********************************************************

	public int Count
	{
		get { return packets.Count; }
	}

	//***********************************************************
	// Functions
	//***********************************************************

	public ReceivePackets()
	{
	}

	// 소켓 스레드 : 복호화, 검사가 끝난 패킷을 넣는다.
	public void Add(SP2Packet packet)
	{
		if (packet == null)
		{
			return;
		}

		packets.Enqueue(packet);
	}

	// 메인 스레드 : 패킷을 하나 꺼낸다. 없으면 false.
	// 꺼낸 패킷의 읽기 위치는 헤더 뒤(16, 페이로드 처음)에 둔다.
	public bool Pop(ref SP2Packet packet)
	{
		SP2Packet front;
		if (packets.TryDequeue(out front) == false)
		{
			return false;
		}

		front.SetPosBegin();
		packet = front;
		return true;
	}

	// 재접속 등에서 남은 패킷을 버릴 때 쓴다.
	public void Clear()
	{
		SP2Packet dummy;
		while (packets.TryDequeue(out dummy))
		{
		}
	}
}
