/*
 * Handles the respawn reply for a unit and keeps the set of unit ids that have been respawned.
 * Init caches the game window and the unit manager and empties the set. RespawnUnit with a
 * non-zero id resets that unit's ability and skill, records the id, loads its hand cards and shows
 * the respawn window; id 0 only hides that window.
 */
using System.Collections.Generic;
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
	// GameWnd.
	private GameWnd gameWnd;

	// UnitManager.
	private UnitManager unitManager;

	// 리스폰 아이디.
	private List<int> respawnIds = new List<int>();

	// 초기화.
	public void Init()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;

		if (gameWnd == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

		if (unitManager == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Clearing here means each call to Init starts a fresh set.
		respawnIds.Clear();
	}

	// 응답.
	public void RespawnUnit(int newId)
	{
		if (gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if (newId == 0)
		{
			gameWnd.TheRespawnWnd.Hide();
		}
		else
		{
			InitInfo(newId);
			gameWnd.TheHandCardWnd.Load(newId);
			gameWnd.TheRespawnWnd.Show();
		}
	}

	// 정보 초기화.
	private void InitInfo(int id)
	{
		if (unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		Identifier identifier = unitManager.Id.Find(id);

		if (identifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// A unit without an Ability is logged and its id is not recorded; a missing Skill further
		// down is allowed.
		Ability ability = identifier.GetComponent<Ability>();

		if (ability == null)
		{
		    MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		ability.Init();

		Skill skill = identifier.GetComponent<Skill>();

		if (skill != null) 
			skill.Init();

		AddRespawnId(id);
	}

	// 리스폰 아이디 추가.
	public void AddRespawnId(int id)
	{
		if(unitManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// 이미 들어가 있다면 무시.
		if(IsRespawnUnit(id))
			return;

		Identifier outIdentifier = unitManager.Id.Find(id);

		if(outIdentifier == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		// Units whose IsToken() is true are never added to the set.
		if(outIdentifier.IsToken())
			return;

		respawnIds.Add(id);
	}

	// 해당 유닛의 아이디가 한번 소환된 아이디면 true.
	public bool IsRespawnUnit(int id)
	{
		// List.Exists scans the whole list, so the cost grows with the number of recorded ids.
		if (respawnIds.Exists(delegate(int x) { return x == id; }) == false)
			return false;

		return true;
	}
}
