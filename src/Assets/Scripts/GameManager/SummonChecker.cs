/*
 * Decides whether a unit or other identifier may be summoned now, returning its Identifier when
 * allowed and null otherwise. Do runs the checks in a fixed order: turn, unit count, free
 * entrance, then mana. The first check that fails shows its notice text and stops. Init stores the
 * given managers and looks up the rest; if a lookup fails, the later fields stay null and Do
 * returns null for every id.
 */
using System.Collections.Generic;

public class SummonChecker
{
	private UnitManager unitManager;
	private GameWnd gameWnd;
	private UserManager userManager;
	private MapManager mapManager;
	private TurnManager turnManager;

	//----- method -----

	public SummonChecker()
	{
	}

	public void Init(UnitManager theUnitManager, GameWnd theGameWnd)
	{
		unitManager = theUnitManager;
		gameWnd		= theGameWnd;

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
		if(mapManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
		if(turnManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
	}

	public Identifier Do(int unitID)
	{
		//Error Check
		if(gameWnd == null || unitManager == null || userManager == null || mapManager == null || turnManager == null)
			return null;

		// Id 0 returns null with no notice and no log.
		if(unitID == 0)
			return null;

		Identifier theIdentifier = unitManager.Id.Find(unitID);
		if(theIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		//내턴이 아니여서 소환 체크 실패
		if(turnManager.ActiveTeam != theIdentifier.TheTeam)
		{
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SummonChecker_Do01), 25);
			return null;
		}

		//소환아이템이 부족해서 소환 체크 실패
		if(IsCanSummonCharacters(theIdentifier.TheTeam, theIdentifier.TheKind) == false)
		{
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SummonChecker_Do02), 25);
			return null;
		}

		//소환입구가 없어서 소환 체크 실패
		if(IsCanSummonEntrances(theIdentifier.TheTeam, theIdentifier.TheKind) == false)
		{
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SummonChecker_Do03), 25);
			return null;
		}

		//마나가 부족해서 소환 체크 실패
		if(IsCanSummonMana(theIdentifier) == false)
		{
			gameWnd.TheNoticeWnd.Do(MonoSingleton<TextManager>.Instance.GetValue(TextType.SummonChecker_Do04), 25);
			return null;
		}

		return theIdentifier;
	}

	/// <summary>
	/// Only Kind.Unit is capped: with 15 active units on the team a summon passes, and with 16 it
	/// fails.
	/// </summary>
	private bool IsCanSummonCharacters(Identifier.Team team, Identifier.Kind kind)
	{
		if(kind != Identifier.Kind.Unit)
			return true;

		//소환캐릭수를 초과해서 체크 실패
		int summonUnitCount = unitManager.MapIndex.CountActive(team);
		if(summonUnitCount >= 16)
			return false;

		return true;
	}

	/// <summary>
	/// A unit needs at least one entrance index whose map cell is empty, so an empty entrance list
	/// fails; a null list also fails and is logged.
	/// </summary>
	private bool IsCanSummonEntrances(Identifier.Team team, Identifier.Kind kind)
	{
		if(kind != Identifier.Kind.Unit)
			return true;

		IList<int> theEnteranceIndexes = mapManager.TheEnteranceComputer.GetEntranceIndexes(team);
		if(theEnteranceIndexes == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		bool isEmpty = false;
		foreach(int theIndex in theEnteranceIndexes)
		{
			if(unitManager.MapIndex.IsEmpty(theIndex) == false)
				continue;

			isEmpty = true;
			break;
		}

		//소환입구가 점유되어있으므로 체크 실패
		if(isEmpty == false)
			return false;

		return true;
	}

	/// <summary>
	/// The account's mana must be at least the unit's CurrentMana: mana 4 against CurrentMana 4
	/// passes, and mana 3 fails. A missing Ability also fails.
	/// </summary>
	private bool IsCanSummonMana(Identifier identifier)
	{
		if(identifier == null)
			return false;

		Ability theAbility = identifier.GetComponent<Ability>();
		if(theAbility == null)
			return false;

		//소환에 필요한 마나가 부족해서 소환 체크 실패
		if(userManager.GetMana(identifier.Account) < theAbility.CurrentMana)
			return false;

		return true;
	}
}
