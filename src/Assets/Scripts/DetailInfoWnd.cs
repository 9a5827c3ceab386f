/*
 * Shows floating detail panels over field units and items while the player long-presses an empty
 * spot, and removes them when the press ends. OnUpdate runs a four-step state machine: wait for
 * touch 0 to go down, wait until it has been held in place for Length seconds, wait for release
 * and shrink the panels, then wait for the shrink tweens to finish. Every panel is created as a
 * child of the panel transform, so the later steps find them by iterating that transform. isActing
 * is written by AddActingIcon and read by the panel builders that run after it.
 */
using UnityEngine;

public class DetailInfoWnd : Wnd
{
    private enum PrefabName
    {
        DetailInfo,
        ActingInfo,
    }

    private enum State
    {
        ActionStart,
        ProcessPressing,
        ProcessPressEnd,
        ProcessAnimationEnd,
    }

    /// <summary>
    /// Name of the child transform that holds the created panels.
    /// </summary>
    private const string PanelName = "PanelDetailInfo";
    private const string BuffExceptName = "Conductor";
    private const float Range = 20.0f;
    /// <summary>
    /// Hold time in seconds before the panels appear.
    /// </summary>
    private const float Length = 0.5f;
    /// <summary>
    /// Length in seconds of the grow tween started by SetTweenScale.
    /// </summary>
    private const float Duration = 0.3f;
    private const int RayMask = 1057;
    private const int LayerUI = 5;

    private float lapse;
    private Vector2 pressPosition = new Vector2(0.0f, 0.0f);
    private bool isActing;
    private State state;
    private Camera uiCamera;
    private Selector selector;
    private Transform panel;
    private AnimationCurve animationCurve;
    private UnitManager unitManager;
    private ItemManager itemManager;
    private FieldUnitWnd fieldUnitWnd;
    private TurnManager turnManager;

    public override void SetType() { wndType = WndType.DetailInfo; }

    /// <summary>
    /// Each lookup logs its own error code and returns on failure, so any references after a failed
    /// lookup stay null. The UI camera is attached first because IsEmpty and ComputeUIPosition
    /// depend on it.
    /// </summary>
    protected override void OnInit()
    {
        AttachCamera();

        panel = transform.FindChild(PanelName);
        if (panel == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }

        // Gives the grow tween a curve that rises from 0 to 1 between time 0 and 0.3.
        animationCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f), new Keyframe(0.3f, 1.0f));

        fieldUnitWnd = parentWnd.FindChild(WndType.FieldUnit) as FieldUnitWnd;
        if (fieldUnitWnd == null) { MonoSingleton<CLog>.Instance.ErrorLog(5); return; }
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null) { MonoSingleton<CLog>.Instance.ErrorLog(6); return; }
    }

    private void AttachCamera()
    {
        GameObject camera = GameObject.Find("UI Root/Camera");
        if (camera == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        uiCamera = camera.GetComponent<Camera>();
        if (uiCamera == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
    }

    protected override void OnUpdate()
    {
        if (state == State.ActionStart) OnActionStart();
        else if (state == State.ProcessPressing) OnProcessPressing();
        else if (state == State.ProcessPressEnd) OnProcessPressEnd();
        else if (state == State.ProcessAnimationEnd) OnProcessAnimationEnd();
    }

    /// <summary>
    /// Records where and when touch 0 went down, so the next state can measure drift and hold time
    /// from that point.
    /// </summary>
    private void OnActionStart()
    {
        if (!MonoSingleton<InputManager>.Instance.DownByArray(0)) {
            return;
        }
        pressPosition.x = MonoSingleton<InputManager>.Instance.Position(0).x;
        pressPosition.y = MonoSingleton<InputManager>.Instance.Position(0).y;
        lapse = Time.time;
        state = State.ProcessPressing;
    }

    private void OnProcessPressing()
    {
        // The press is cancelled if touch 0 disappears, is released, or moves outside Range of the
        // recorded press position.
        if (!MonoSingleton<InputManager>.Instance.IsExist(0) ||
             MonoSingleton<InputManager>.Instance.Up(0) ||
            !MonoSingleton<InputManager>.Instance.IsStationary(0, pressPosition, Range))
        {
            state = State.ActionStart;
            return;
        }

        // Example: a press recorded at 10.0s returns here at 10.3s and passes at 10.5s or later.
        if (Time.time - lapse < Length) {
            return;
        }
        // Panels open only over empty ground; a long press on UI, a unit or an item drops back to
        // waiting.
        if (!IsEmpty()) {
            state = State.ActionStart;
            return;
        }

        // The field unit window is hidden while the detail panels are shown, and
        // OnProcessAnimationEnd shows it again.
        SetInfo();
        fieldUnitWnd.Hide();
        state = State.ProcessPressEnd;
    }

    /// <summary>
    /// Casts from the current touch position, first through the UI camera and then through the main
    /// camera. It returns true when the main-camera ray hits nothing, or when it hits an object
    /// whose Identifier map index holds no unit and no item. It returns false on a UI-layer hit or
    /// when the hit object has no Identifier.
    /// </summary>
    private bool IsEmpty()
    {
        GameObject gameObject = selector.GetGameObjectByInputRay(
            MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, RayMask);
        if (gameObject && gameObject.layer == LayerUI) {
            return false;
        }
        gameObject = selector.GetGameObjectByInputRay(
            MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, RayMask);
        if (!gameObject) {
            return true;
        }
        Identifier identifier = gameObject.GetComponent<Identifier>();
        if (identifier == null) {
            return false;
        }
        Identifier temp = unitManager.MapIndex.Find(identifier.MapIndex);
        if (temp != null) {
            return false;
        }
        temp = itemManager.FindIdentifier(identifier.MapIndex);
        if (temp != null) {
            return false;
        }
        return true;
    }

    private void OnProcessPressEnd()
    {
        // Waits for touch 0 to be released. Each panel is then set to full scale and its scale
        // tween is played in reverse, so it shrinks away.
        if (!MonoSingleton<InputManager>.Instance.UpByArray(0)) {
            return;
        }
        foreach (Transform child in panel) {
            TweenScale tweenScale = child.GetComponent<TweenScale>();
            if (tweenScale == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
            tweenScale.enabled = true;
            tweenScale.transform.localScale = Vector3.one;
            tweenScale.PlayReverse();
        }
        state = State.ProcessAnimationEnd;
    }

    /// <summary>
    /// Returns while any child's scale tween is still enabled, so this step repeats every frame
    /// until all tweens have stopped. With no children the loop is skipped and the window resets at
    /// once.
    /// </summary>
    private void OnProcessAnimationEnd()
    {
        foreach (Transform child in panel) {
            TweenScale tweenScale = child.GetComponent<TweenScale>();
            if (tweenScale == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }
            if (tweenScale.enabled) {
                return;
            }
        }
        fieldUnitWnd.Show();
        DestroyPanelChilds();
        state = State.ActionStart;
    }

    private void DestroyPanelChilds()
    {
        foreach (Transform transform in panel) {
            Destroy(transform.gameObject);
        }
    }

    /// <summary>
    /// Units are handled before items, so SetItemInfo sees the isActing value left by the last
    /// AddActingIcon call.
    /// </summary>
    public void SetInfo()
    {
        SetUnitInfo();
        SetItemInfo();
    }

    private void SetUnitInfo()
    {
        GameObject prefab = GetPrefab((int)PrefabName.DetailInfo);
        if (prefab == null) { MonoSingleton<CLog>.Instance.ErrorLog(); return; }

        // Only units in the Field state get entries. Each one first gets a chance at an acting
        // icon. Units carrying a buff that hides UI get no detail panel, although the acting icon
        // may already have been added.
        var identifiers = unitManager.Id.GetIdentifiers();
        while (identifiers.MoveNext()) {
            Identifier identifier = identifiers.Current.Value;
            if (identifier == null) {
                continue;
            }
            if (identifier.TheState != Identifier.State.Field) {
                continue;
            }
            AddActingIcon(identifier);
            if (IsHaveHiddenBuff(identifier)) {
                continue;
            }

            AddDetailUnitInfo(prefab, identifier);
        }
    }

    private void AddActingIcon(Identifier identifier)
    {
        // No icon is shown for Monster or any later type value, for opponent units, or while the
        // opponent is the active team. isActing is cleared in those cases so the following panel
        // is initialised accordingly.
        if (identifier.TheType >= Identifier.Type.Monster ||
            identifier.TheTeam == Identifier.Team.Opponent ||
            turnManager.ActiveTeam == Identifier.Team.Opponent) {
            isActing = false;
            return;
        }
        GameObject gameObject = NGUITools.AddChild(panel.gameObject, GetPrefab((int)PrefabName.ActingInfo));
        if (gameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        ActingInfoItem item = gameObject.GetComponent<ActingInfoItem>();
        if (item == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
        item.Init();
        item.SetSprite(identifier);
        gameObject.transform.position = ComputeUIPosition(identifier.transform.position);
        SetTweenScale(gameObject);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
        isActing = true;
    }

    /// <summary>
    /// A null identifier counts as hidden, so the caller skips it.
    /// </summary>
    private bool IsHaveHiddenBuff(Identifier identifier)
    {
        if (identifier == null) {
            return true;
        }

        Buff[] buffs = identifier.GetComponents<Buff>();
        foreach (Buff buff in buffs) {
            if (buff.IsHideUI()) {
                return true;
            }
        }
        return false;
    }

    private void AddDetailUnitInfo(GameObject prefab, Identifier identifierUnit)
    {
        GameObject gameObject = NGUITools.AddChild(panel.gameObject, prefab);
        if (gameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }
        gameObject.transform.position = ComputeUIPosition(identifierUnit.transform.position);
        DetailInfoItem item = gameObject.GetComponent<DetailInfoItem>();
        if (item == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
        item.Init(true, isActing);
        item.SetDetailUnitInfo(identifierUnit);

        SetTweenScale(gameObject);
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
    }

    /// <summary>
    /// Projects a world point to the screen through the main camera, then back into the UI camera's
    /// world space. Storing the result in a Vector2 drops the screen depth, and the final z is
    /// forced to 0 so the panel sits on the UI plane.
    /// </summary>
    private Vector3 ComputeUIPosition(Vector3 targetPosition)
    {
        Vector2 position = Camera.main.WorldToScreenPoint(targetPosition);
        position = uiCamera.ScreenToWorldPoint(position);
        return new Vector3(position.x, position.y, 0.0f);
    }

    /// <summary>
    /// Starts the panel at zero scale and grows it to full scale over Duration, shaped by the
    /// shared curve.
    /// </summary>
    private void SetTweenScale(GameObject theGameObject)
    {
        TweenScale tweenScale = theGameObject.GetComponent<TweenScale>();
        if (tweenScale == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
        tweenScale.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        tweenScale = TweenScale.Begin(tweenScale.gameObject, Duration, Vector3.one);
        tweenScale.animationCurve = animationCurve;
    }

    private void SetItemInfo()
    {
        GameObject prefab = GetPrefab((int)PrefabName.DetailInfo);
        if (prefab == null) { MonoSingleton<CLog>.Instance.ErrorLog(1); return; }

        // Items that hide UI are skipped. A missing Identifier or a failed instantiation stops the
        // whole loop, not just the current item.
        var items = itemManager.GetItems();
        while (items.MoveNext()) {
            Item item = items.Current.Value;
            Identifier identifier = item.GetComponent<Identifier>();
            if (identifier == null) { MonoSingleton<CLog>.Instance.ErrorLog(2); return; }
            if (item.IsHideUI()) {
                continue;
            }

            GameObject gameObject = NGUITools.AddChild(panel.gameObject, prefab);
            if (gameObject == null) { MonoSingleton<CLog>.Instance.ErrorLog(3); return; }
            gameObject.transform.position = ComputeUIPosition(item.transform.position);
            DetailInfoItem detailItem = gameObject.GetComponent<DetailInfoItem>();
            if (detailItem == null) { MonoSingleton<CLog>.Instance.ErrorLog(4); return; }
            detailItem.Init(true, isActing);
            // The panel text is the localized format string filled with the item's GetLive value.
            detailItem.SetDetailItemInfo(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.DetailInfoItem_SetSkill), item.GetLive()));

            SetTweenScale(gameObject);
            MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(gameObject.transform);
        }
    }

    /// <summary>
    /// Clears panels left from a previous showing.
    /// </summary>
    protected override void OnShow()
    {
        DestroyPanelChilds();
    }
}
