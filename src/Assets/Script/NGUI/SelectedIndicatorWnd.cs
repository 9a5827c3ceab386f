/*
 * Places a selection marker and per-tile skill indicators over the 3D map, converting world
 * positions into the NGUI camera's space. OnInit finds the UI camera, the marker and indicator
 * parents and the user manager, then fills a pool of hidden indicator objects keyed by map index.
 * SelectTile shows the marker only for mark types that IsCanIndicate accepts, with explosion marks
 * also checked against the unit's skill range. ActiveSkillIndicator shows pooled indicators once
 * the player's training level reaches 3, and OnShow hides the marker and all indicators again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectedIndicatorWnd : Wnd
{
	public enum PrefabType
	{
		SkillIndicator = 0,
	}
	private const float HeightTile	= 0.27f;
	private const float HeightUnit	= 0.27f;

	private const string GameObjectNameDecide			= "DecideSelectedIndicator";
	private const string GameObjectNameUnit				= "UnitSelectedIndicator";
	private const string GameObjectNameIndicators		= "SkillIndicators";

	private Transform transformTile				= null;
	private Camera uiCamera						= null;
	private GameObject gameObjectIndicators		= null;

	private UserManager userManager = null;

	/// <summary>
	/// Pooled indicator objects keyed by map index, created once in AddIndicators.
	/// </summary>
	private Dictionary<int, GameObject> indicators = new Dictionary<int, GameObject>();

	/// <summary>
	/// Tag used by the Wnd framework to identify this window.
	/// </summary>
	public override void SetType()
	{
		wndType = WndType.SelectedIndicator;
	}

	protected override void OnInit()
	{
		GameObject theGameObject = GameObject.Find ("UI Root/Camera");
		if (theGameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog (1);
			return;
		}

		uiCamera = theGameObject.GetComponent<Camera>();
		if (uiCamera == null) 
		{
			MonoSingleton<CLog>.Instance.ErrorLog (2);
			return;
		}

		transformTile = transform.FindChild (GameObjectNameDecide);
		if (transformTile == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog (3);
			return;
		}

		Transform transformIndicators = transform.FindChild (GameObjectNameIndicators);
		if (transformIndicators == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog (4);
			return;
		}
		gameObjectIndicators = transformIndicators.gameObject;

		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if (userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog (5);
			return;
		}

		AddIndicators ();
	}

	private void AddIndicators()
	{
		indicators.Clear ();
		// Builds a 6 by 6 block keyed by x * MapManager.Width + y; e.g. x = 2, y = 3 gives 2 *
		// Width + 3. Indices outside this block have no indicator, and ActiveSkillIndicator
		// ignores them.
		for (int x = 0; x < 6; x++)
		{
			for (int y = 0; y < 6; y++)
			{
				int theMapIndex = x * MapManager.Width + y;
				indicators.Add(theMapIndex, AddChild(theMapIndex));
			}
		}
	}

	private GameObject AddChild(int mapIndex)
	{
		GameObject theGameObject = NGUITools.AddChild (gameObjectIndicators, GetPrefab ((int)PrefabType.SkillIndicator));
		if (theGameObject == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		MonoSingleton<UtilManager>.Instance.SetFontAndAtlas (theGameObject.transform);
		// Each indicator is scaled to 0.7 and starts hidden until ActiveSkillIndicator shows it.
		theGameObject.transform.localScale = Vector3.one * 0.7f;
        theGameObject.gameObject.SetActive(false);
		return theGameObject;
	}

	protected override void OnShow ()
	{
		UnselectTile ();
        InActiveSkillIndicators();
	}

	public void UnselectTile()
	{
		if (transformTile == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog ();
			return;
		}

		transformTile.gameObject.SetActive (false);
	}

	public void SelectTile(Identifier theIdentifierTile, Identifier.Type markType, Identifier theidentifierUnit)
	{
		if (transformTile == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		// Rejected marks hide any marker left from an earlier selection.
		if (!IsCanIndicate(theIdentifierTile.MapIndex, markType, theidentifierUnit))
		{
			UnselectTile();
			return;
		}

		transformTile.gameObject.SetActive(true);
		// Lifted by HeightTile in UI space so it sits above the tile.
		transformTile.position = Compute2DPosition(theIdentifierTile.transform.position) + (Vector3.up * HeightTile);

		Animator animator = transformTile.GetComponent<Animator>();
		if (animator == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		// Restarts the animation from time 0 on each selection.
		animator.Play("TileSelectedIndicator", 0, 0);
	}

	private bool IsCanIndicate(int mapIndex, Identifier.Type markType, Identifier theIdentifierUnit)
	{
		// These five mark types always show the marker; explosion marks need the skill checks, and
		// any other type returns false.
		if (markType == Identifier.Type.MarkAttack)
		{
			return true;
		}

		if (markType == Identifier.Type.MarkAttackHalf)
		{
			return true;
		}

		if (markType == Identifier.Type.MarkMagic)
		{
			return true;
		}

		if (markType == Identifier.Type.MarkSkill)
		{
			return true;
		}

		if (markType == Identifier.Type.MarkEntrance)
		{
			return true;
		}

		if (IsCanSkillExplosion(mapIndex, markType, theIdentifierUnit))
		{
			return true;
		}

		return false;
	}

	private bool IsCanSkillExplosion(int mapIndex, Identifier.Type markType, Identifier theIdentifierUnit)
	{
		if (markType != Identifier.Type.MarkSkillExplosion && markType != Identifier.Type.MarkSkillExplosionOff)
		{
			return false;
		}

		Skill skill = theIdentifierUnit.GetComponent<Skill> ();
		if (skill == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		// For Confirm skills, the Off variant of the explosion mark does not show a marker.
		if (skill.SelectType == SelectType.Confirm && markType == Identifier.Type.MarkSkillExplosionOff)
		{
			return false;
		}

		if (!IsRangeSkill(mapIndex, theIdentifierUnit))
		{
			return false;
		}

		return true;
	}

	private bool IsRangeSkill(int mapIndex, Identifier theIdentifierUnit)
	{
		Ability ability = theIdentifierUnit.GetComponent<Ability> ();
		if (ability == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return false;
		}

		IList<Coordinate> coordinates = ability.GetSkillCoordinates();
		if (coordinates == null)
		{
			return false;
		}

		Coordinate unitCoordinate = new Coordinate();
		unitCoordinate.SetCoordinate(theIdentifierUnit.MapIndex);

		// Offsets are relative to the unit's own coordinate; those landing outside the map are
		// skipped before the index comparison.
		foreach (Coordinate coordinate in coordinates)
		{
			if (MapManager.IsOutMap(coordinate.PlusX(unitCoordinate.X), coordinate.PlusY(unitCoordinate.Y)))
			{
				continue;
			}
			int theMapIndex = coordinate.PlusMapIndex (unitCoordinate);
			if (theMapIndex == mapIndex)
			{
				return true;
			}
		}

		return false;
	}

	// 3d 세상의 position을 2d position으로 변환합니.
	private Vector3 Compute2DPosition(Vector3 targetPosition)
	{
		if (uiCamera == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return Vector3.zero;
		}
		
		// Projects with the main camera to screen pixels; the cast to Vector2 drops screen depth,
		// then the UI camera maps the point back into its world space, and z is set to 0.
		var screenPosition = (Vector2)Camera.main.WorldToScreenPoint(targetPosition);
		screenPosition = uiCamera.ScreenToWorldPoint(screenPosition);
		return new Vector3(screenPosition.x, screenPosition.y, 0f);
	}

	public bool IsActiveIndicate()
	{
		return transformTile.gameObject.activeInHierarchy;
	}

	public void ActiveSkillIndicator(int mapIndex)
	{
		if (gameObjectIndicators == null || userManager == null)
		{
			return;
		}

		// Indicators appear only from training level 3 upward.
		if (userManager.Player.GetTrainingLevel(userManager.MyAccount) < 3)
		{
			return;
		}

		if (!indicators.ContainsKey(mapIndex))
		{
			return;
		}

		// An already visible indicator is left as is, so its position and color are not reset.
		if (indicators[mapIndex].activeInHierarchy)
		{
			return;
		}
        indicators[mapIndex].SetActive(true);

		// Offset by half the marker's height.
		indicators[mapIndex].transform.position = Compute2DPosition(MapManager.GetPosition(mapIndex)) + (Vector3.up * HeightTile / 2f);

        UISprite uitween = indicators[mapIndex].GetComponent<UISprite>();
        if (uitween == null)
            return;
        // Resets the tint to white each time it is shown.
        uitween.color = Color.white;
        
    }

	public void InActiveSkillIndicators()
	{
        // Nothing to hide if OnInit returned before AddIndicators filled the pool.
        if (indicators.Count == 0)
            return;
                        foreach (KeyValuePair<int,GameObject> a in indicators)
                        {
                            a.Value.SetActive(false);
                        }
	}
}
