//***********************************************************
// ResumeBuffData
// 재접속(ServerResume) 때 받은 버프 하나: 유닛 아이디, 버프를 건 유닛 종류, 남은 턴, 값 (ResumeBuffs)
//***********************************************************
public class ResumeBuffData
{
	private int id;
	private Identifier.Type type;
	private int live;
	private int value;

	public ResumeBuffData(int theId, int theType, int theLive, int theValue)
	{
		id = theId;
		type = (Identifier.Type)theType;
		live = theLive;
		value = theValue;
	}

	public int Id { get { return id; } }
	public Identifier.Type Type { get { return type; } }
	public int Live { get { return live; } }
	public int Value { get { return value; } }
}
