using UnityEngine;

//어나운스 할 게 세팅되었을 때 보낼 정보
public class SendActionAnnouncement : SendAction
{
	// hour.
	private int hour;

	// minute.
	private int minute;

	// lapseHour.
	private int lapseHour;

	// lapseMinute.
	private int lapseMinute;

	// 설정.
	protected override void SetArguments()
	{
		// Expects four boxed ints in this order: hour, minute, lapseHour, lapseMinute.
		hour = (int)GetArgument(0);
		minute = (int)GetArgument(1);
		lapseHour = (int)GetArgument(2);
		lapseMinute = (int)GetArgument(3);
	}

	// 초기화.
	protected override void OnInit()
	{
	}

	// 수행.
	protected override void OnDo()
	{
	}
}
