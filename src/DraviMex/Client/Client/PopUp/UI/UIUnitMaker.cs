/*
 * Builds 3D unit models for a UI view and parents them under this object, each with a matching
 * shadow, and lets the player spin a touched unit by dragging. Init must run first: it finds the
 * cameras, the Selector and the IdentifierManager, and loads prefab prototypes. Do or
 * DoRepresentaiveUnit then loads or clones a model and hands it to AddUnit, which stores it in
 * units keyed by UnitDirection and has SetShadow store a shadow under the same key. Update runs a
 * small state machine. ActionCheckPress waits for a press on a stored unit, ProcessRotate turns
 * that unit while the touch lasts, and Stop clears everything and halts input.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUnitMaker : MonoBehaviour
{
	public enum State
	{
		Stop,
		ActionCheckPress,
		ProcessRotate,
	}

	public enum UnitDirection
	{
		Center,
		Left,
		Right,
	}

	public enum CameraDepth
	{
		Main,
		Back,
		UIUnder,
		UI,
		UI3D,
		UIEffect,
	}

    /// <summary>
    /// Degrees per unit of horizontal touch delta, negative so the unit turns against the sign of
    /// the delta. Example: a delta x of 2 gives a Y rotation of -28 degrees that frame.
    /// </summary>
    private float RotateSpeed = -14.0f;
    private Vector3 rotate = Vector3.zero;

    private Camera ui3dUnitCamera = null;
    private Camera ui3dCamera = null;
    private Selector selector = null;
    /// <summary>
    /// The unit being rotated. OnActionCheckPress sets it and Stop clears it.
    /// </summary>
    private GameObject unit = null;
    private State state = State.ActionCheckPress;
    /// <summary>
    /// Holds one model per direction. AddUnit uses Dictionary.Add, which throws on a duplicate key,
    /// so a direction must be cleared by DestroyChild or DestroyChilds before it is filled again.
    /// </summary>
    private Dictionary<UnitDirection, GameObject> units = new Dictionary<UnitDirection, GameObject>();
    private IdentifierManager identifierManager = null;
    private UnitAttacher unitAttacher = new UnitAttacher();
    private PrefabPrototypeIdentifier prefabPrototype = new PrefabPrototypeIdentifier();
    /// <summary>
    /// Keyed the same way as units, so DestroyChild and SetActiveShadow can find a unit's shadow by
    /// its direction.
    /// </summary>
    private Dictionary<UnitDirection, GameObject> gameObjectShadows = new Dictionary<UnitDirection, GameObject>();

    /// <summary>
    /// Returns null when nothing has been added for that direction.
    /// </summary>
    public GameObject GetUnit(UnitDirection direction = UnitDirection.Center)
    {
        if (!units.ContainsKey(direction))
        {
            return null;
        }

        return units[direction];
    }

    // Init
    public void Init()
    {
        // Init stops at the first lookup that fails. That field and every later one stay null, and
        // the prefab prototypes are not loaded.
        ui3dUnitCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("UI3DUnit");
        if (ui3dUnitCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        identifierManager = MonoSingleton<UtilManager>.Instance.FindComponent<IdentifierManager>("IdentifierManager");
        if (identifierManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        ui3dCamera = MonoSingleton<UtilManager>.Instance.FindComponent<Camera>("CameraUI3D");
        if (ui3dCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        prefabPrototype.Load(identifierManager.Prefabs);
    }

    // Do
    public void Do(Identifier.Type type, Vector3 position, Vector3 rotation, float cameraSize, GameObject target = null)
    {
        // Guards against Init not having run or having stopped early.
        if (identifierManager == null || ui3dUnitCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Removes every unit and shadow, so after Do the only unit left is the Center one.
        DestroyChilds();    // 기존 UI 제거

        GameObject theUnit = null;
        if (target == null)
        {
            // 유닛 만들기
            theUnit = identifierManager.Load(type, true);
        }
        else
        {
            // Clones the given object, so the caller's object stays where it is.
            theUnit = GameObject.Instantiate(target);
        }
        if (theUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        AddUnit(theUnit, UnitDirection.Center, position, rotation, cameraSize);
    }

    private void AddUnit(GameObject unit, UnitDirection direction, Vector3 position, Vector3 rotation, float cameraSize)
    {
        AnimatorUnit animatorUnit = unit.gameObject.AddComponent<AnimatorUnit>();
        if (animatorUnit == null || ui3dUnitCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
      
        // Resets input handling, so adding a unit after Stop turns rotation back on.
        state = State.ActionCheckPress;
        unitAttacher.Init(prefabPrototype);

        SetFaceTextureAnimator(unit);

        unit.transform.parent = this.transform;
        NGUITools.SetLayer(unit, this.gameObject.layer);

        unit.transform.localPosition = position;
        unit.transform.localEulerAngles = rotation;
        // All directions share this camera, so the last unit added sets the field of view.
        ui3dUnitCamera.fieldOfView = cameraSize;

        // Only works if the direction was cleared first; see units.
        units.Add(direction, unit);

        // 그림자 만들기
        SetShadow(unit, rotation, direction);
    }

    // DoRepresentaiveUnit
    public void DoRepresentaiveUnit(UnitDirection direction, Identifier.Type type, Vector3 position, Vector3 rotation, float cameraSize)
    {
        if (identifierManager == null || ui3dUnitCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        
        // Replaces only this direction; units in other directions stay.
        DestroyChild(direction);    // 기존 UI 제거

        // 유닛 만들기
        GameObject theUnit = null;
        theUnit = identifierManager.Load(type, true);
        if (theUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        AddUnit(theUnit, direction, position, rotation, cameraSize);
    }

    public void DestroyChild(UnitDirection direction)
    {
        if (!units.ContainsKey(direction))
        {
            return;
        }
        
        // Unity's Destroy takes effect at the end of the frame, but the dictionary entry is
        // removed at once.
        Destroy(units[direction]);
        units.Remove(direction);

        // A unit can exist without a shadow if SetShadow failed, so the shadow is checked
        // separately.
        if (!gameObjectShadows.ContainsKey(direction))
        {
            return;
        }

        Destroy(gameObjectShadows[direction]);
        gameObjectShadows.Remove(direction);
    }

	//	Update
	public void Update()
	{	
		if (state == State.Stop)
		{
			return;
		}
	
		if (state == State.ActionCheckPress)
		{
			OnActionCheckPress();
		}
		else if (state == State.ProcessRotate)
		{
			OnProcessRotate();
		}
	}	
	
	//	OnActionCheckPress
	private void OnActionCheckPress()
	{
		// Down 이 아니면 종료
        if (!MonoSingleton<InputManager>.Instance.DownByArray(0))
        {
            return;
        }

		// Down 체크한 거 또 체크
        GameObject gameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), ui3dUnitCamera, (1 << 8 | 1 << 13));
		if (gameObject == null || gameObject.activeInHierarchy == false || gameObject.layer != 13)
		{
			return;
		}

        // 대상을 아이디 정보 가진 거로
        Identifier theInfo = gameObject.GetComponentInParent<Identifier>();
		if (theInfo == null)
		{
			return;
		}

        // 유닛이 현재 유닛이랑 맞는 애인지
        Identifier cmpTheInfo = null;
        // Looks for a stored unit whose Identifier type matches the touched one. If none matches,
        // cmpTheInfo keeps the last unit's Identifier and the Id check below decides. A stored
        // unit without an Identifier ends the check.
        foreach (KeyValuePair<UnitDirection, GameObject> item in units)
        {
            cmpTheInfo = item.Value.GetComponentInParent<Identifier>();
            if (cmpTheInfo == null)
            {
                return;
            }

            if (theInfo.TheType == cmpTheInfo.TheType)
            {
                break;
            }
        }
        // A matching type is not enough; the Id must match too. A touch on another model of the
        // same type is ignored.
        if (cmpTheInfo == null || theInfo.Id != cmpTheInfo.Id)
        {
            return;
        }
        
        // 체크 성공하면 그 거로
        unit = cmpTheInfo.gameObject;

        state = State.ProcessRotate;
	}
	
	//	OnProcessRotate
	private void OnProcessRotate()
	{
		// Stay 이 아니거나 Up 이면 ActionCheckPress		
		if (MonoSingleton<InputManager>.Instance.IsExist(0) == false || MonoSingleton<InputManager>.Instance.Up(0) == true)
		{
			state = State.ActionCheckPress;
			return;
		}
		
		// 돌리기
        if (unit == null)
        {
            return;
        }

        // Only horizontal drag is used, and it turns the unit about its Y axis.
        rotate = new Vector3(0.0f, MonoSingleton<InputManager>.Instance.DeltaByArray(0).x, 0.0f);
        unit.transform.Rotate(rotate * RotateSpeed);
    }

    // SetFaceTextureAnimator
    void SetFaceTextureAnimator(GameObject theUnit)
    {
        if (theUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Identifier identifier = theUnit.GetComponent<Identifier>();
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
       
        // Every unit gets InitPrefab. Only a leader also gets a FaceTextureAnimator on its child
        // named Object.
        identifier.InitPrefab();

        if (identifier.IsLeader() == false)
        {
            return;
        }

        FaceTextureAnimator faceTextureAnimator = MonoSingleton<UtilManager>.Instance.AddChildComponent<FaceTextureAnimator>("Object", theUnit.transform);
        if (faceTextureAnimator == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        
        faceTextureAnimator.Init();
    }

    // SetShadow
    void SetShadow(GameObject theUnit, Vector3 Rotation, UnitDirection direction = UnitDirection.Center)
    {
        if (theUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (unitAttacher == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        GameObject gameObjectShadow = unitAttacher.AttachShadow(this.gameObject.transform, Identifier.Kind.Unit);
        if (gameObjectShadow == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // Copies the unit's local position, angles and scale so the shadow starts aligned with it.
        gameObjectShadow.transform.localPosition = new Vector3(theUnit.transform.localPosition.x, theUnit.transform.localPosition.y, theUnit.transform.localPosition.z);
        gameObjectShadow.transform.localEulerAngles = theUnit.transform.localEulerAngles;
        gameObjectShadow.transform.localScale = theUnit.transform.localScale;
        NGUITools.SetLayer(gameObjectShadow, this.gameObject.layer);

        // Then replaces those angles with the requested rotation, applied in world space.
        gameObjectShadow.transform.eulerAngles = Rotation;

        // Add throws if this direction already has a shadow.
        gameObjectShadows.Add(direction, gameObjectShadow);
    }

    public void SetActiveShadow(bool active, UnitDirection direction = UnitDirection.Center)
    {
        if (!gameObjectShadows.ContainsKey(direction))
        {
            return;
        }

        gameObjectShadows[direction].SetActive(active);
        // Moves the shadow only when showing it and a unit exists, placing it 1 unit further on z
        // than the unit.
        if (active && units.ContainsKey(direction))
        {
            // 그림자는 그림자니까 유닛 위치보다 z 좀 뒤에
            gameObjectShadows[direction].transform.localPosition = new Vector3(units[direction].transform.localPosition.x, units[direction].transform.localPosition.y, units[direction].transform.localPosition.z + 1.0f);
        }
    }

    // Stop
    public void Stop()
	{
		DestroyChilds();
        state = State.Stop;
        unit = null;
    }
	
	//	DestroyChilds
	protected void DestroyChilds()
	{
        // Destroys every child of this object, including any not stored in units or
        // gameObjectShadows.
        foreach (Transform child in this.transform)
		{
            Destroy(child.gameObject);
		}

        // Cleared at once, so new units can be added in the same frame even though Destroy is
        // deferred.
        gameObjectShadows.Clear();
        units.Clear();
    }

    // UI 카메라를 앞이나 뒤로
    public void ShowUIFront(bool uiFront)
    {
        if (ui3dCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // true sets depth 2. false sets depth 4, which is UI3D's position in CameraDepth.
        if (uiFront)
        {
            ui3dCamera.depth = 2.0f;
        }
        else
        {
            ui3dCamera.depth = (float)CameraDepth.UI3D;
        }
    }

    public void SetActiveChild(bool active)
    {
        // Toggles every child, units and shadows alike, without touching the dictionaries.
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(active);
        }
    }
}
