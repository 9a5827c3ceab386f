/*
 * Shows each hand card's attack and health as pop-up icons while the player holds a press on an
 * empty spot, and removes them on release. OnUpdate runs a four-state loop. ActionStart records a
 * new press. ProcessPressing waits for the press to stay put for Length seconds and then checks
 * the spot under it. ProcessPressEnd waits for release and shrinks the icons, and
 * ProcessAnimationEnd destroys them once every shrink tween has stopped. The icons list is shared
 * by these steps and is rebuilt on each long press.
 */
using UnityEngine;
using System.Collections.Generic;
public class HandCardIconWnd : Wnd
{
    private enum State
    {
        ActionStart,
        ProcessPressing,
        ProcessPressEnd,
        ProcessAnimationEnd,
    }

    private enum Label
    {
        LabelAttack,
        LabelHealth,
    }

    /// <summary>
    /// Range is passed to IsStationary along with the press position. Length is the hold time in
    /// seconds, and Duration is the icon grow time.
    /// </summary>
    private const float Range = 20.0f;
    private const float Length = 0.5f;
    private const float Duration = 0.30f;
    private const int Width = 47;
    private const int Height = 49;
    private const string SpriteNameGameCardBow = "GameCardBow";

    /// <summary>
    /// Time.time at the moment the current press began.
    /// </summary>
    private float lapse;
    private Vector2 pressPosition = new Vector2(0.0f, 0.0f);
    private AnimationCurve animationCurve;
    private State state;
    private Camera uiCamera;
    private Selector selector;
    private GameWnd gameWnd;
    private UnitManager unitManager;
    private ItemManager itemManager;
    private List<GameObject> icons = new List<GameObject>();

    public HandCardIconWnd()
    {
    }

    public override void SetType()
    {
        wndType = WndType.HandCardIcon;
    }

    protected override void OnInit()
    {
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (null == selector)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (null == itemManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        AttachCamera();

        // Curve rising from 0 at time 0 to 1 at Duration; it is assigned to every icon's scale
        // tween.
        Keyframe[] keyframes = new Keyframe[2];
        keyframes[0] = new Keyframe(0, 0);
        keyframes[1] = new Keyframe(Duration, 1);
        animationCurve = new AnimationCurve(keyframes);
    }

    private void AttachCamera()
    {
        GameObject gameObject = GameObject.Find("UI Root/Camera");
        if (null == gameObject)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        uiCamera = gameObject.GetComponent<Camera>();
        if (null == uiCamera)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    protected override void OnUpdate()
    {
        if (State.ActionStart == state)
        {
            OnActionStart();
        }
        else if (State.ProcessPressing == state)
        {
            OnProcessPressing();
        }
        else if (State.ProcessPressEnd == state)
        {
            OnProcessPressEnd();
        }
        else if (State.ProcessAnimationEnd == state)
        {
            OnProcessAnimationEnd();
        }
    }

    private void OnActionStart()
    {
        if (false == MonoSingleton<InputManager>.Instance.DownByArray(0))
        {
            return;
        }

        pressPosition.x = MonoSingleton<InputManager>.Instance.Position(0).x;
        pressPosition.y = MonoSingleton<InputManager>.Instance.Position(0).y;

        lapse = Time.time;

        state = State.ProcessPressing;
    }

    private void OnProcessPressing()
    {
        // A lost touch, a release or an IsStationary failure before the hold time ends drops back
        // to waiting for a new press.
        if (false == MonoSingleton<InputManager>.Instance.IsExist(0) ||
            true == MonoSingleton<InputManager>.Instance.Up(0) ||
            false == MonoSingleton<InputManager>.Instance.IsStationary(0, pressPosition, Range))
        {
            state = State.ActionStart;
            return;
        }

        // For example, a press that began at 10.0 s keeps waiting until Time.time reaches 10.5 s.
        if (Length > (Time.time - lapse))
        {
            return;
        }

        // A long press over a layer-5 UI hit, a hit without an Identifier, or a map index holding
        // a unit or item cancels; only an empty spot shows the icons.
        if (false == IsEmpty())
        {
            state = State.ActionStart;
            return;
        }

        AddIcons();

        state = State.ProcessPressEnd;
    }

    private bool IsEmpty()
    {
        // Uses the touch position at this moment, not the recorded press position. The first ray
        // goes through the UI camera, and a hit on layer 5 there counts as occupied.
        GameObject theGameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera, 1057);
        if (theGameObject)
        {
            if (5 == theGameObject.layer)
            {
                return false;
            }
        }

        theGameObject = selector.GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, 1057);
        // The second ray goes through the main camera. Hitting nothing counts as empty, and a hit
        // without an Identifier counts as occupied.
        if (null == theGameObject)
        {
            return true;
        }

        Identifier identifier = theGameObject.GetComponent<Identifier>();
        if (null == identifier)
        {
            return false;
        }

        // The hit's map index counts as occupied if a unit or an item is registered there.
        Identifier find = unitManager.MapIndex.Find(identifier.MapIndex);
        if (null != find)
        {
            return false;
        }

        find = itemManager.FindIdentifier(identifier.MapIndex);
        if (null != find)
        {
            return false;
        }

        return true;
    }

    private void AddIcons()
    {
        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The previous cycle has already destroyed its icons in DestroyLabels before the state
        // loop returns here.
        icons.Clear();
        IList<HandCardInfo> infos = gameWnd.TheHandCardWnd.GetHandCardInfos();
        foreach (HandCardInfo info in infos)
        {
            AddAttackIcon(info);
            AddHealthIcon(info);
        }
    }

    private void AddAttackIcon(HandCardInfo info)
    {
        if (null == info ||
            null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Ability ability = unitManager.FindAbility(info.Id);
        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Cards with no attack count get no attack icon.
        if (0 == ability.GetAttackCount())
        {
            return;
        }

        GameObject theGameObject = CreateIcon(Label.LabelAttack, info.gameObject, new Vector3(-52.0f, 18.0f, 0.0f), ability.Attack.ToString());
        if (null == theGameObject)
        {
            return;
        }

        // A range of 1 or less keeps the prefab sprite; longer ranges switch it to the bow sprite.
        if (1 >= ability.AttackRange)
        {
            return;
        }

        UISprite upSprite = theGameObject.GetComponent<UISprite>();
        if (null == upSprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        upSprite.spriteName = SpriteNameGameCardBow;
    }

    private int GetIndex(Label currentLabel)
    {
        if (Label.LabelAttack == currentLabel)
        {
            return 0;
        }

        if (Label.LabelHealth == currentLabel)
        {
            return 1;
        }

        // Any other label gives -1, which is passed on to GetPrefab unchanged.
        return -1;
    }

    private GameObject CreateIcon(Label label, GameObject parent, Vector3 position, string text)
    {
        GameObject prefab = GetPrefab(GetIndex(label));
        if (null == prefab)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return null;
        }

        // NGUITools.AddChild instantiates the prefab under the hand card object, so the icon moves
        // with that card.
        GameObject theGameObject = NGUITools.AddChild(parent, prefab);
        if (null == theGameObject)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return null;
        }

        UISprite upSprite = theGameObject.GetComponent<UISprite>();
        if (null == upSprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return null;
        }

        upSprite.width = HandCardIconWnd.Width;
        upSprite.height = HandCardIconWnd.Height;

        AddComponent(theGameObject);

        theGameObject.transform.localPosition = position;

        UILabel upLabel = theGameObject.GetComponentInChildren<UILabel>();
        if (null == upLabel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return null;
        }

        upLabel.text = text;

        // Must come after AddComponent, because SetTweenScale looks up the TweenScale added there.
        SetTweenScale(theGameObject);

        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(theGameObject.transform);

        // Only icons that were fully set up are tracked for later shrinking and destruction.
        icons.Add(theGameObject);
        return theGameObject;
    }

    private void AddComponent(GameObject theGameObject)
    {
        if (null == theGameObject)
        {
            return;
        }

        theGameObject.AddComponent<TweenScale>();
    }

    private void SetTweenScale(GameObject theGameObject)
    {
        TweenScale tweenScale = theGameObject.GetComponent<TweenScale>();
        if (null == tweenScale)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The scale is set to zero first so that TweenScale.Begin, which starts from the current
        // scale, grows the icon from nothing to full size over Duration.
        tweenScale.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        tweenScale = TweenScale.Begin(tweenScale.gameObject, HandCardIconWnd.Duration, Vector3.one);
        tweenScale.animationCurve = animationCurve;
    }

    private void AddHealthIcon(HandCardInfo info)
    {
        if (null == info ||
            null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Ability ability = unitManager.FindAbility(info.Id);
        if (null == ability)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // A health of 0 gets no health icon.
        if (0 == ability.Health)
        {
            return;
        }

        CreateIcon(Label.LabelHealth, info.gameObject, new Vector3(-52.0f, -22.0f, 0.0f), ability.Health.ToString());
    }

    private void OnProcessPressEnd()
    {
        if (false == MonoSingleton<InputManager>.Instance.UpByArray(0))
        {
            return;
        }

        // Unity reports destroyed objects as null, so icons already destroyed, for example along
        // with their parent card, are dropped before use.
        icons.RemoveAll(x => null == x);
        foreach (GameObject icon in icons)
        {
            TweenScale upTweenScale = icon.GetComponent<TweenScale>();
            if (null == upTweenScale)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // Each icon is re-enabled at full scale and played in reverse, so it shrinks back to
            // zero along the same tween.
            upTweenScale.enabled = true;
            upTweenScale.transform.localScale = Vector3.one;
            upTweenScale.PlayReverse();
        }

        state = State.ProcessAnimationEnd;
    }

    private void OnProcessAnimationEnd()
    {
        icons.RemoveAll(x => null == x);
        foreach (GameObject icon in icons)
        {
            TweenScale upTweenScale = icon.GetComponent<TweenScale>();
            if (null == upTweenScale)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                return;
            }

            // NGUI disables a tweener when it finishes, so any tween still enabled means a shrink
            // is still running, and the check repeats next frame.
            if (true == upTweenScale.enabled)
            {
                return;
            }
        }

        DestroyLabels();

        state = State.ActionStart;
    }

    private void DestroyLabels()
    {
        foreach (GameObject icon in icons)
        {
            // Destroyed entries stay in the list until the next RemoveAll or Clear.
            UnityEngine.Object.Destroy(icon);
        }
    }
}
