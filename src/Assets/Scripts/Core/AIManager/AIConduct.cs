using System;
using System.Collections.Generic;

//***********************************************************
// AIConduct
// AI 가 고른 행동 하나: 보낼 패킷과 인수 (SendAction 과 같은 형태), 그리고 가중치.
//   ClientMove   (Id = 유닛, Value1 = 도착 타일)
//   ClientAttack (Id = 유닛, Value1 = 대상 유닛 아이디)
//   ClientSkill  (Id = 유닛, Value1 = 대상 타일)
//   ClientSummon (Id = 손패 카드, Value1 = 입구 타일)
//   ClientMagic  (Id = 손패 카드, Value1 = 첫 타일, Value2 = 둘째 타일)
// 먼저 보내야 하는 행동 (예: 공격 전의 이동) 은 GetDependences 에 있다.
//***********************************************************
public class AIConduct
{
	//***********************************************************
	// Fields
	//***********************************************************

	private ClientPacketID packetId;
	private int id;
	private int value1;
	private int value2;
	private int weight;

	private List<AIConduct> dependences = new List<AIConduct>();

	// 가중치가 큰 것이 앞에 온다.
	public static Comparison<AIConduct> DescendingSort = (x, y) => y.weight.CompareTo(x.weight);

	//***********************************************************
	// Properties
	//***********************************************************

	public ClientPacketID PacketId { get { return packetId; } }
	public int Id { get { return id; } }
	public int Value1 { get { return value1; } }
	public int Value2 { get { return value2; } }
	public int Weight { get { return weight; } }

	//***********************************************************
	// Functions
	//***********************************************************

	public AIConduct(ClientPacketID thePacketId, int theId, int theValue1, int theValue2, int theWeight)
	{
		packetId = thePacketId;
		id = theId;
		value1 = theValue1;
		value2 = theValue2;
		weight = theWeight;
	}

	public void AddDependence(AIConduct aiConduct)
	{
		dependences.Add(aiConduct);
	}

	public IList<AIConduct> GetDependences()
	{
		return dependences;
	}
}
