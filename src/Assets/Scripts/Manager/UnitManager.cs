/*
 * Owns the unit registries (by map index, by id, and abilities by id) and the UnitCreator that
 * fills them. Init must run first: it finds the identifier, user and game-window objects by name
 * and hands the registries to the creator. Units enter through CreateUnit and move onto the field
 * through SummonUnit. DieUnit takes them out of the registries, and ActionTurn destroys their
 * objects later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitManager : MonoBehaviour
{
	public const int MaxTeamUnitsWithLeader = 25;
	
	public const int MaxSummonUnitsWithLeader = 16;

	/// <summary>
	/// Source of map indexes for units created without one. Init resets it to 360, and each
	/// GetNextInactiveMapIndexer call returns the current value and then increments it.
	/// </summary>
	private int inactiveMapIndexer;

	private IdentifierManager identifierManager; 	
	
	private UserManager userManager; 	

	private GameWnd gameWnd; 	

	private Dictionary<int, Ability> idAbilitys = new Dictionary<int, Ability>();

	private UnitCreator unitCreator = new UnitCreator();
	
	/// <summary>
	/// Source of instance ids. The first call after Init returns int.MaxValue, and the next
	/// increment wraps to int.MinValue under C#'s default unchecked arithmetic.
	/// </summary>
	private int instanceId = int.MaxValue;

	private UnitMapIndexer unitMapIndexer = new UnitMapIndexer();

	private UnitId unitId = new UnitId();

    public IdentifierManager TheIdentifierManager
    {
        get
        {
            return identifierManager;
        }
    }

	public UnitMapIndexer MapIndex
	{
		get
		{
			return unitMapIndexer;
		}
	}
	
	public UnitId Id
	{
		get
		{
			return unitId;
		}
	}

	public UnitCreator Creator
	{
		get
		{
			return unitCreator;
		}
	}

    /// <summary>
    /// Each failed lookup logs its own error code from 1 to 4 and returns before the creator is
    /// initialized.
    /// </summary>
    public void Init()
    {
		UtilManager.Instance.DestroyChilds(transform);

		inactiveMapIndexer = 360;

		instanceId = int.MaxValue;

		identifierManager = UtilManager.Instance.FindComponent<IdentifierManager>("IdentifierManager");
		if (identifierManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
        }

		userManager = UtilManager.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			CLog.Instance.ErrorLog(2);
			return;
        }

		TopWnd topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			CLog.Instance.ErrorLog(3);
			return;
		}

		gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
		if (gameWnd == null)
		{
			CLog.Instance.ErrorLog(4);
			return;
        }

		UnitCreator.InitArguments initArguments = new UnitCreator.InitArguments();

		initArguments.unitManager = this;

		initArguments.unitMapIndexer = unitMapIndexer;

		initArguments.unitId = unitId;
		
		initArguments.idAbilitys = idAbilitys;
		
		initArguments.userManager = userManager;
		
		initArguments.identifierManager = identifierManager;

		unitCreator.Init(identifierManager.Prefabs, initArguments);
	}

    /// <summary>
    /// Dead units are removed first. Departure indexes are then refreshed only for units in Field
    /// state.
    /// </summary>
    public void ActionTurn()
    {
		RemoveDieUnits();

		UpdateDepartureMapIndexes();
    }

	/// <summary>
	/// A dead unit whose Skill is still firing is kept and checked again on a later turn. Destroy
	/// is deferred, so destroying children inside this loop is allowed.
	/// </summary>
	private void RemoveDieUnits()
	{
		foreach(Transform child in transform)
		{
			Identifier identifier = child.GetComponent<Identifier>();
			if (identifier == null)
			{
				continue;
			}

			if (identifier.TheState != Identifier.State.Die)
			{
				continue;
			}

			Skill skill = identifier.GetComponent<Skill>();
			if (skill && skill.IsFiring())
			{
				continue;
			}

			Destroy(identifier.gameObject);
		}
	}
	
	private void UpdateDepartureMapIndexes()
	{
		foreach(Transform child in transform)
		{
			Identifier identifier = child.GetComponent<Identifier>();
			if (identifier == null)
			{
				continue;
			}
			
			if ( identifier.TheState != Identifier.State.Field)
			{
				continue;
			}
			
			identifier.UpdateDepartureMapIndex();
		}
	}

    /// <summary>
    /// Hides the unit and removes it from the id, ability and map-index registries. Its object
    /// stays a child in Die state until RemoveDieUnits destroys it.
    /// </summary>
    public void DieUnit(int id)
    {
		if (gameWnd == null)
		{
			return;
		}

		Identifier identifier = unitId.Find(id);
		if (identifier == null)
		{
			return;
        }

		UtilManager.Instance.SetActiveObject(identifier.transform, false);

		identifier.TheState = Identifier.State.Die;

		unitId.Remove(identifier.Id);

		idAbilitys.Remove(identifier.Id);

		unitMapIndexer.Remove(identifier.MapIndex);

		gameWnd.TheFieldUnitWnd.RemoveLabel(identifier.Id);
    }

	/// <summary>
	/// Takes mapIndex before id, the reverse of UnitCreator.CreateUnit. A repeated id is rejected
	/// here, since the creator's Dictionary.Add would throw on it. A mapIndex of -1 is replaced by
	/// the next off-field index, for example 360 for the first such unit after Init.
	/// </summary>
	public Identifier CreateUnit(Identifier.Type type, int account, int mapIndex, int id)
	{
		if (unitCreator == null || identifierManager == null || userManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return null;
		}

		if (unitId.Find(id) != null)
		{
			CLog.Instance.ErrorLog(2);
			return null;
		}

		if (mapIndex == -1)
		{
			mapIndex = GetNextInactiveMapIndexer();
		}

		Identifier identifier = unitCreator.CreateUnit(type, account, id, mapIndex);
		if (identifier == null)
		{
			return null;
		}
		
		unitCreator.SetRotate(identifier.gameObject, identifier.TheTeam, identifier.TheKind);
		
		identifier.TheState = Identifier.State.Field;

		identifier.UpdateDepartureMapIndex();
        
        return identifier;
    }

    public Ability FindAbility(int id)
    {
        if (idAbilitys.ContainsKey(id) == false)
        {
            return null;
        }
        
        return idAbilitys[id];
    }

    /// <summary>
    /// The unit must already be registered by id. It is reactivated, moved from its current map
    /// index to the new one, placed, turned and set to Field.
    /// </summary>
    public void SummonUnit(int id, int mapIndex)
    {
		if (unitMapIndexer == null || unitCreator == null || userManager == null)
		{
			CLog.Instance.ErrorLog(1);
			return;
		}

		Identifier identifier = unitId.Find(id);
		if (identifier == null)
		{
            return;
        }

		identifier.gameObject.SetActive(true);

		if(unitMapIndexer.Change(identifier.MapIndex, mapIndex) == false)
		{
			CLog.Instance.ErrorLog(2);
			return;
		}

		unitCreator.SetPosition(identifier.gameObject, mapIndex, identifier.TheKind);
		
		unitCreator.SetRotate(identifier.gameObject, identifier.TheTeam, identifier.TheKind);
		
		identifier.TheState = Identifier.State.Field;

		identifier.UpdateDepartureMapIndex();

		// A unit with no ability entry stops here. Otherwise its acting state is reset, and its
		// Skill, if it has one, starts gaining energy.
		if(idAbilitys.ContainsKey(id) == false)
		{
			return;
		}

		idAbilitys[id].InitActing();
       
		Skill skill = idAbilitys[id].GetComponent<Skill>();
        if (skill == null)
		{
			return;
		}

        skill.StartEnergy();
    }

	public int GetNextInactiveMapIndexer()
	{
		return inactiveMapIndexer++;
	}
	
	public int GetNextInstanceId()
	{
		return instanceId++;
	}

	/// <summary>
	/// Only destroys the child objects. The registries keep their entries until Init clears them.
	/// </summary>
	public void Clear()
	{
		foreach(Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
}
