/*
 * Sends a range type and a value, converting the value with RealMapIndex only when the type is
 * SelectTile (2).
 */
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 패킷 - [SendActionTellUnitRange].
/// (2017.01.31) - 유효 범위를 보고합니다.
/// </summary>
public class SendActionTellUnitRange : SendAction
{
	public enum Type
	{
		SelectUnit = 0,
		Skill,
		SelectTile
	}

	private int type = 0;
	private int value = 0;

	public SendActionTellUnitRange()
	{

	}
	// 파라매터를 받는다.
	protected override void SetArguments()
	{
		type = (int)GetArgument(0);
		value = (int)GetArgument(1);
	}
	// 준비.
	protected override void OnDo()
	{
		SP2Packet packet = new SP2Packet(packetId);
		packet.Push(type);
		if (type == (int)Type.SelectTile) {
			// Values for SelectUnit and Skill are sent unchanged; for SelectTile, the converted
			// value overwrites the field before it is pushed.
			value = MonoSingleton<MapIndexChanger>.Instance.RealMapIndex(value);
		}
		packet.Push(value);
		Send(packet);
	}
}
