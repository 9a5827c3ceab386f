/*
 * Builds unit game objects and registers them in the registries that UnitManager passes in through
 * InitArguments. Init must run first: it stores those references, loads the prefab prototypes,
 * empties the registries and destroys existing children under the manager. CreateUnit gets an
 * object by cloning a prototype or through the identifier manager, then fills in its Identifier,
 * adds a team mark and shadow, parents and places it, records it by map index, id and ability, and
 * initializes its other components. UnitManager also calls SetPosition and SetRotate on their own
 * when it summons a unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitCreator
{
	private UnitManager unitManager;

	private UnitMapIndexer unitMapIndexer;

	private UnitId unitId;

	private UserManager userManager;

	/// <summary>
	/// Ability components keyed by unit id. UnitManager owns this dictionary instance, so adding or
	/// clearing entries here changes what UnitManager.FindAbility returns.
	/// </summary>
	private Dictionary<int, Ability> idAbilitys;

	private IdentifierManager identifierManager;

	private PrefabPrototypeIdentifier prefabPrototype = new PrefabPrototypeIdentifier();
	
	private UnitAttacher unitAttacher = new UnitAttacher();

	public struct InitArguments
	{
		public UnitManager unitManager;
		
		public UnitMapIndexer unitMapIndexer;
		
		public UnitId unitId;
		
		public UserManager userManager;
		
		public Dictionary<int, Ability> idAbilitys;
        
		public IdentifierManager identifierManager;
	};
    
    /// <summary>
    /// If any argument is null, Init logs an error and returns before storing anything. The
    /// prototypes are loaded before unitAttacher.Init because the attacher is given them.
    /// </summary>
    public void Init(GameObject[] prefabs, InitArguments args)
    {
		if (args.unitManager == null || args.unitMapIndexer == null || 
			args.unitId == null || args.idAbilitys == null || 
			args.userManager == null || args.identifierManager == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		unitManager = args.unitManager;

		unitMapIndexer = args.unitMapIndexer;

		unitId = args.unitId;

		userManager = args.userManager;

		idAbilitys = args.idAbilitys;

		identifierManager = args.identifierManager;
		
		prefabPrototype.Load(prefabs);

		unitAttacher.Init(prefabPrototype);
		
		// Clearing the shared registries and children means a second Init starts from an empty
		// field.
		unitMapIndexer.Clear();

		unitId.Clear();

		idAbilitys.Clear();

		DestroyChilds(unitManager.transform);
	}

	public Identifier CreateUnit(Identifier.Type type, int account, int id, int mapIndex)
	{
		GameObject theGameObject = null;

		// Type values 20001 through 30000 are cloned from the loaded prototypes. Anything else,
		// such as 30001, is loaded through the identifier manager.
		if (((int)type >= 20001) && ((int)type < 30001))
		{
			theGameObject = prefabPrototype.Clone(type);
		}
		else
		{
			theGameObject = identifierManager.Load(type, true);
		}

		if (theGameObject == null)
		{
			CLog.Instance.ErrorLog(1);
			return null;
		}
		
		Identifier identifier = SetIdentifier(theGameObject, account, id, mapIndex);
		
		if (identifier == null)
		{
			CLog.Instance.ErrorLog(2);
			return null;
		}
		
		// The mark and shadow go on the child named "Object" when there is one, and on the root
		// otherwise. They use the team and kind that SetIdentifier filled in, so they must come
		// after it.
		Transform theObject = theGameObject.transform.FindChild("Object");
		if (theObject == null)
		{
			theObject = theGameObject.transform;
		}
		
		unitAttacher.AttachTeamMark(theObject, identifier.TheTeam, identifier.TheKind);
		unitAttacher.AttachShadow(theObject, identifier.TheKind);

		theGameObject.transform.parent = unitManager.transform;

		SetPosition(theGameObject, identifier.MapIndex, identifier.TheKind);

		// Ids and abilities are registered with Dictionary.Add, which throws on a duplicate id.
		// UnitManager.CreateUnit checks for an existing id before calling here.
		unitMapIndexer.Add(identifier);

		unitId.Add(identifier.Id, identifier);

		SetAbility(theGameObject, identifier.Id);
		
		InitComponents(theGameObject);

		return identifier;
	}

	/// <summary>
	/// Returns null when the object has no Identifier. Otherwise it resets the Identifier with
	/// Init, then sets the account, id, map index and the team looked up for the account.
	/// </summary>
	private Identifier SetIdentifier(GameObject theGameObject, int account, int id, int mapIndex)
	{
		Identifier identifier = theGameObject.GetComponent<Identifier>();
		if (identifier == null)
		{
			CLog.Instance.ErrorLog(1);
			return null;
		}

		if (userManager == null)
		{
			CLog.Instance.ErrorLog(2);
			return null;
		}

		identifier.Init();

		identifier.Account = account;

		identifier.Id = id;

		identifier.MapIndex = mapIndex;

		identifier.TheTeam = userManager.GetTeam(account);

		return identifier;
	}

	private void SetAbility(GameObject theGameObject, int id)
	{
		Ability skill = theGameObject.GetComponent<Ability>();
		if (skill == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}

		skill.Init();

		idAbilitys.Add(id, skill);
	}
	
	private void InitComponents(GameObject theGameObject)
	{
		InitComponent<Skill>(theGameObject);
		
		InitComponent<ActionManager>(theGameObject);
		
		InitComponent<Weapon>(theGameObject);

		InitComponent<Magic>(theGameObject);

		InitComponent<Death>(theGameObject);

		InitComponent<Birth>(theGameObject);
		
		InitComponent<Aimer>(theGameObject);
		
		InitComponent<PositionCorrector>(theGameObject);
		
		InitComponent<LeaderAnimationSetter>(theGameObject);
		
		InitComponents<Conduct>(theGameObject);
		
		InitComponents<Range>(theGameObject);
		
		InitComponentObject<AnimationEventSound>(theGameObject);
		
		InitComponentObject<FaceTextureAnimator>(theGameObject);
	}
	
	/// <summary>
	/// The component is cast to Basic, so a missing component, or one that doesn't derive from
	/// Basic, is skipped without a log.
	/// </summary>
	private void InitComponent<TempClass>(GameObject theGameObject) where TempClass : MonoBehaviour
	{
		Basic component = theGameObject.GetComponent<TempClass>() as Basic;
		if (component == null)
		{
			return;
		}
		component.Init();
	}

	/// <summary>
	/// Calls Init on every component of the type, for types a unit can carry more than once.
	/// </summary>
	private void InitComponents<TempClass>(GameObject theGameObject) where TempClass : MonoBehaviour
	{
		Basic[] components = theGameObject.GetComponents<TempClass>() as Basic[];
		foreach (Basic component in components)
		{
			component.Init();
		}
	}

	/// <summary>
	/// Initializes the component on the child named "Object" rather than on the root. With no such
	/// child, nothing happens.
	/// </summary>
	private void InitComponentObject<TempClass>(GameObject theGameObject) where TempClass : MonoBehaviour
	{
		Transform object3d = theGameObject.transform.FindChild("Object");
		if (object3d == null)
		{
			return;
		}
		
		GameObject gameObject = object3d.gameObject;
		
		if (gameObject == null)
		{
			CLog.Instance.ErrorLog();
			return;
		}
		
		InitComponent<TempClass>(gameObject);
	}

	/// <summary>
	/// Only Kind.Unit objects are moved to the map index's world position.
	/// </summary>
	public void SetPosition(GameObject theGameObject, int mapIndex, Identifier.Kind kind)
	{
		if (kind != Identifier.Kind.Unit)
		{
			return;
		}

		theGameObject.transform.position = MapManager.GetPosition(mapIndex);
	}

	/// <summary>
	/// My-team units face 90 degrees around Y and Opponent units face 270. Other teams and non-unit
	/// kinds keep their rotation.
	/// </summary>
	public void SetRotate(GameObject theGameObject, Identifier.Team team, Identifier.Kind kind)
	{
		if (kind != Identifier.Kind.Unit)
		{
			return;
		}

		if (team == Identifier.Team.My)
		{
			theGameObject.transform.eulerAngles = new Vector3(0, 90, 0);
		}
		else if (team == Identifier.Team.Opponent)
		{
			theGameObject.transform.eulerAngles = new Vector3(0, 270, 0);
		}
	}
	
	private void DestroyChilds(Transform theParent)
	{
		if (theParent == null)
		{
			return;
		}
		
		// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
		// and every child is visited.
		for(int i = 0; i < theParent.childCount; i++)
		{
			Transform theChild = theParent.GetChild(i);
			if (theChild == null)
			{
				continue;
			}
			
			MonoBehaviour.Destroy(theChild.gameObject);
		}
	}
}
