using UnityEngine;

// 타일에서 지뢰를 제거하고 몬스터 넥서스 소환을 명령했을 때는 TriggerManager에서 stop을 시켜야 하지만 이때 바로 그 타일의 도착 처리를 하면 안된다.
// 이 Class는 그런 경우에 유예시간을 주기 위해 생긴것이다.
public class ItemTriggerInfo
{
	private const float Length = 5.0f;

	private Identifier identifier = null;
	private float lapse = 0;

	public ItemTriggerInfo(Identifier theIdentifier, float theTime)
	{
		identifier = theIdentifier;
		lapse      = theTime;
	}

	public Identifier TheIdentifier
	{
		get { return identifier; }
	}

	public bool	IsDone()
	{
		// theTime is a Time.time stamp; stamped at 12.0, this turns true from 17.0 on.
		if (Time.time - lapse < Length)
		{
			return false;
		}
		return true;
	}
}
