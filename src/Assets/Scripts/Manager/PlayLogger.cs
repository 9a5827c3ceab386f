/*
 * Writes one log line per game event and keeps the list of card types picked this game. Every Log
 * method funnels into Log, which rebuilds a shared StringBuilder as "Play <turn> <action>",
 * followed by the identifier's type, id and team when one is given, then the value when it is not
 * empty. The turn comes only from the Turn setter, so each line carries whatever turn was last
 * set. Picks accumulate until ClearPicks is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

//***********************************************************
// PlayLogger
// 게임 진행을 로그로 남긴다 (턴, 소환, 이동, 공격, 피해, 죽음 ...).
// 이번 게임에 내가 뽑은 카드 (AddPick) 는 결과창이 보여 준다 (ResultWnd).
//***********************************************************
public class PlayLogger : MonoBehaviour
{
	//***********************************************************
	// Fields
	//***********************************************************

	private int turn = 0;
	/// <summary>
	/// Only ClearPicks empties this list; nothing here clears it between games.
	/// </summary>
	private List<Identifier.Type> picks = new List<Identifier.Type>();
	private StringBuilder stringBuilder = new StringBuilder();

	//***********************************************************
	// Properties
	//***********************************************************

	public int Turn { set { turn = value; } }

	//***********************************************************
	// Picks
	//***********************************************************

	public void AddPick(Identifier.Type type)
	{
		picks.Add(type);
	}

	public IList<Identifier.Type> GetPicks()
	{
		// AsReadOnly wraps the same list rather than copying it, so picks added later show through
		// a result taken earlier.
		return picks.AsReadOnly();
	}

	public void ClearPicks()
	{
		picks.Clear();
	}

	//***********************************************************
	// Logs
	//***********************************************************

	public void LogSummon(Identifier identifier)
	{
		Log("Summon", identifier, string.Empty);
	}

	public void LogTokenSummon(Identifier identifier)
	{
		Log("TokenSummon", identifier, string.Empty);
	}

	public void LogMove(Identifier identifier, int mapIndex)
	{
		Log("Move", identifier, mapIndex.ToString());
	}

	public void LogAttack(Identifier identifier, int damage)
	{
		Log("Attack", identifier, damage.ToString());
	}

	public void LogMagic(Identifier identifier, int mapIndexFirst, int mapIndexSecond)
	{
		// Both indices go into one value separated by a space; for example, 4 and 9 give "4 9".
		Log("Magic", identifier, mapIndexFirst + " " + mapIndexSecond);
	}

	public void LogItem(Identifier identifier)
	{
		Log("Item", identifier, string.Empty);
	}

	public void LogDie(Identifier identifier)
	{
		Log("Die", identifier, string.Empty);
	}

	public void LogDamaged(GameObject theGameObject, int damage)
	{
		// A null object, or one without an Identifier, logs the line with no unit part.
		Log("Damaged", FindIdentifier(theGameObject), damage.ToString());
	}

	public void LogBuffCollide(GameObject theGameObject)
	{
		Log("BuffCollide", FindIdentifier(theGameObject), string.Empty);
	}

	private Identifier FindIdentifier(GameObject theGameObject)
	{
		if (theGameObject == null) { return null; }

		return theGameObject.GetComponent<Identifier>();
	}

	private void Log(string action, Identifier identifier, string value)
	{
		// Setting Length to 0 empties the shared builder so each line starts fresh while the
		// builder keeps its capacity.
		stringBuilder.Length = 0;
		stringBuilder.Append("Play ");
		stringBuilder.Append(turn);
		stringBuilder.Append(' ');
		stringBuilder.Append(action);

		if (identifier != null)
		{
			stringBuilder.Append(' ');
			stringBuilder.Append(identifier.TheType);
			stringBuilder.Append('(');
			stringBuilder.Append(identifier.Id);
			stringBuilder.Append(") ");
			stringBuilder.Append(identifier.TheTeam);
		}

		// Example: on turn 3, LogAttack with damage 5 gives "Play 3 Attack <type>(<id>) <team> 5".
		if (string.IsNullOrEmpty(value) == false)
		{
			stringBuilder.Append(' ');
			stringBuilder.Append(value);
		}

		MonoSingleton<CLog>.Instance.Log(stringBuilder.ToString());
	}
}
