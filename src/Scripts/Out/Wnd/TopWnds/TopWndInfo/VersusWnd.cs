/*
 * Plays the pre-match versus presentation and then hands over to the start-card window. OnInit
 * caches the managers, the Vs scale and alpha tweens, and every position tween two levels below
 * the root, and routes their finish callbacks by method name. For try and challenge games, OnShow
 * skips straight to the start-card window; otherwise it disables the tweened objects and enters
 * ProcessLoading. OnUpdate then steps a state machine: it waits for loading to end, fills in both
 * players' names, leaders, ranks and nations, and plays all tweens. Next it waits until every
 * tween has run forward and back, pauses briefly, then shows the start cards and hides.
 */
using System.Collections.Generic;
using UnityEngine;

public class VersusWnd : Wnd
{
    const string SpriteNameLeader = "LeaderItem/PanelMask/SpriteLeader";
    const string SpriteNameRank = "CommonRank";

    const string GameObjectNameVs = "Panel/SpriteVs";
    const string GameObjectNameOpponent = "Panel/Opponent";
    const string GameObjectNameMy = "Panel/My";
    const string GameObjectNameLeaderItem = "LeaderItem";
    const string GameObjectNameTier = "ObjectTierRank/SpriteTier";
    const string GameObjectNameRank = "ObjectTierRank/SpriteRank";
    const string GameObjectNameNation = "LabelName/SpriteNation";

    /// <summary>
    /// This is the pause in seconds between the last tween stopping and the start-card window
    /// appearing.
    /// </summary>
    const float Length = 0.1f;

    /// <summary>
    /// None and ProcessLoading mean the presentation has not started playing; ProcessEnd and
    /// ProcessWait make IsDirecting return true.
    /// </summary>
    private enum State
    {
        None,
        ProcessLoading,
        ProcessEnd,
        ProcessWait
    }

    class SpriteInfo
    {
        private string spriteName = string.Empty;

        public SpriteInfo(string theSpriteName) { spriteName = theSpriteName; }

        public string SpriteName { get { return spriteName; } }
    }

    /// <summary>
    /// This holds the Time.time at which every tween had stopped; OnProcessWait measures Length
    /// from this point.
    /// </summary>
    private float lapse;
    private State state;
    private TweenScale tweenScale;
    private TweenAlpha tweenAlpha;
    private UIPanel panel;
    /// <summary>
    /// AddPositions fills this list once; while it is empty, SetActiveTween logs and does nothing.
    /// </summary>
    private List<TweenPosition> tweenPositions = new List<TweenPosition>();
    private Transform transformOpponent;
    private Transform transformMy;
    private UserManager userManager;
    private UnitManager unitManager;
    private GameWnd gameWnd;
    private UISprite spriteMyLeader;
    private UISprite spriteOpponentLeader;
    private EffectManager effectManager;
    private LoadingManager loadingManager;
    private MapManager mapManager;
    private AtlasManager atlasManager;
    private StageManager stageManager;

    public override void SetType() { wndType = WndType.Versus; }

    protected override void OnInit()
    {
        // Each lookup stops init on failure with a distinct log code, so later references stay
        // null; OnShow and the state steps null-check the references they use.
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        transformOpponent = transform.FindChild(GameObjectNameOpponent);

        if (null == transformOpponent)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);

            return;
        }

        transformMy = transform.FindChild(GameObjectNameMy);

        if (null == transformMy)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);

            return;
        }

        var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");

        if (null == topWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);

            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;

        if (null == gameWnd)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);

            return;
        }

        loadingManager = MonoSingleton<UtilManager>.Instance.FindComponent<LoadingManager>("LoadingManager");

        if (null == loadingManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);

            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");

        if (null == unitManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);

            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (null == effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);

            return;
        }

        panel = GetComponentInChildren<UIPanel>();

        if (null == panel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);

            return;
        }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");

        if (null == mapManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);

            return;
        }

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");

        if (null == atlasManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);

            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");

        if (null == stageManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(12);

            return;
        }

        // The scale and alpha tweens sit on the same Vs object but get different callbacks; only
        // the alpha callback can also trigger the match sound and effect.
        tweenScale = MonoSingleton<UtilManager>.Instance.GetChild<TweenScale>(GameObjectNameVs, transform);
        SetFinishFunction(tweenScale);

        tweenAlpha = MonoSingleton<UtilManager>.Instance.GetChild<TweenAlpha>(GameObjectNameVs, transform);
        tweenAlpha.eventReceiver = gameObject;
        tweenAlpha.callWhenFinished = "TweenAlphaEnd";

        AddPositions();

        // Both leader sprites use the same relative path, resolved under each side's own root.
        spriteMyLeader = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameLeader, transformMy);
        spriteOpponentLeader = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameLeader, transformOpponent);
    }

    private void SetFinishFunction(UITweener tweener)
    {
        if (null == tweener)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // NGUI invokes the named method on eventReceiver when the tween finishes, so the method
        // names TweenEnd and TweenAlphaEnd must stay as they are.
        tweener.eventReceiver = gameObject;
        tweener.callWhenFinished = "TweenEnd";
    }

    private void AddPositions()
    {
        // Only grandchildren of this window are searched, so TweenPosition components at any other
        // depth are not collected.
        foreach (Transform parent in transform)
        {
            foreach (Transform child in parent)
            {
                var tweenPosition = child.GetComponent<TweenPosition>();

                if (null == tweenPosition)
                {
                    continue;
                }

                SetFinishFunction(tweenPosition);

                tweenPositions.Add(tweenPosition);
            }
        }
    }

    /// <summary>
    /// Each finished forward leg becomes a reverse leg, and a finished reverse leg stops here, so
    /// every tween plays out and back once per PlayForward.
    /// </summary>
    private void TweenEnd(UITweener tweener)
    {
        if (null == tweener)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        if (AnimationOrTween.Direction.Reverse == tweener.direction)
        {
            return;
        }

        tweener.PlayReverse();
    }

    private void TweenAlphaEnd(UITweener tweener)
    {
        if (null == effectManager ||
            null == panel ||
            null == tweenAlpha)
        {
            return;
        }

        TweenEnd(tweener);

        // Color.white.a is 1, so the match sound and the UIGameMatch effect fire only when the
        // alpha value equals exactly 1 at this callback.
        if (tweenAlpha.value != Color.white.a)
        {
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameMatch, 0);
        effectManager.Create(Effect.Type.UIGameMatch, panel.transform);
    }

    protected override void OnShow()
    {
        if (null == userManager ||
            null == gameWnd ||
            null == stageManager)
        {
            return;
        }

        // Try and challenge games skip the versus animation entirely and go straight to the
        // start-card window.
        if (StageManager.GameType.TypeTry == stageManager.TheGameType ||
            StageManager.GameType.TypeChallenge == stageManager.TheGameType)
        {
            gameWnd.TheStartCardWnd.Show();
            Hide();

            return;
        }

        // The tweened objects stay hidden while the map loads; OnProcessLoading re-enables them
        // just before playing.
        SetActiveTween(false);

        state = State.ProcessLoading;
    }

    private void SetActiveTween(bool active)
    {
        if (null == tweenScale ||
            0 == tweenPositions.Count)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // tweenScale and tweenAlpha share the Vs object, so hiding it covers both.
        tweenScale.gameObject.SetActive(active);

        foreach (var tweenPosition in tweenPositions)
        {
            tweenPosition.gameObject.SetActive(active);
        }
    }

    protected override void OnUpdate()
    {
        if (State.ProcessLoading == state)
        {
            OnProcessLoading();
        }
        else if (State.ProcessEnd == state)
        {
            OnProcessEnd();
        }
        else if (State.ProcessWait == state)
        {
            OnProcessWait();
        }
    }

    private void OnProcessLoading()
    {
        if (null == loadingManager ||
            null == mapManager ||
            null == gameWnd)
        {
            return;
        }

        // The window stays in ProcessLoading and retries on each update until the loading manager
        // reports that loading is done.
        if (loadingManager.IsLoading())
        {
            return;
        }

        gameWnd.ThePrologAndEndingSpeechWnd.Hide();

        // Order matters here: objects are enabled before they are rewound, and they are rewound
        // and filled with player data before the forward play starts.
        CameraAnimation();
        SetActiveTween(true);
        ResetPosition();
        ResetScaleAndAlpha();
        SetInfo();
        TweenPlayForward();

        state = State.ProcessEnd;
    }

    private void CameraAnimation()
    {
        var animatorMainCamera = Camera.main.GetComponent<AnimatorMainCamera>();
        if (null == animatorMainCamera)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        if (mapManager.TheMapLoader.MapType == MapLoader.Type.MapDarkForest)
        {
            animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.MapDarkForest);
        }
        else if (mapManager.TheMapLoader.MapType == MapLoader.Type.MapVolcano)
        {
            animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.MapVolcano);
        }
        else if (mapManager.TheMapLoader.MapType == MapLoader.Type.MapSpace)
        {
            animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.MapSpace);
        }
        else // default값
        {
            animatorMainCamera.PlayAnimation(AnimatorMainCamera.State.GameStart);
        }

        // After the animation state is chosen, the camera is placed at one fixed pose whatever the
        // map.
        animatorMainCamera.transform.position = new Vector3(3.75f, 2.26247f, 1.796f);
        animatorMainCamera.transform.eulerAngles = new Vector3(22.6785f, -78.265f, -0.5856f);
    }

    private void ResetPosition()
    {
        foreach (var tweenPosition in tweenPositions)
        {
            ResetTween(tweenPosition);
        }
    }

    private void ResetTween(UITweener tweener)
    {
        if (null == tweener)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // PlayForward sets the forward direction first, so ResetToBeginning rewinds to the from
        // end; a tween that last finished in reverse would otherwise be reset to its to end.
        tweener.PlayForward();
        tweener.ResetToBeginning();
    }

    private void ResetScaleAndAlpha()
    {
        if (null == tweenScale ||
            null == tweenAlpha)
        {
            return;
        }

        // Writing from into value puts the sprite at its starting scale right away, in addition to
        // rewinding the tween.
        tweenScale.value = tweenScale.from;

        ResetTween(tweenScale);

        tweenAlpha.value = tweenAlpha.from;

        ResetTween(tweenAlpha);
    }

    private void SetInfo()
    {
        if (null == userManager ||
            null == transformOpponent ||
            null == spriteOpponentLeader ||
            null == transformMy ||
            null == spriteMyLeader)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return;
        }

        // The opponent and the player go through the same four steps, each resolved under that
        // side's own transform.
        SetLabelAndSprite(transformOpponent, userManager.GetName(userManager.OpponentAccount));
        SetLeaderSprite(userManager.OpponentAccount, spriteOpponentLeader);
        SetRank(userManager.OpponentAccount, transformOpponent);
        SetNation(userManager.GetNation(userManager.OpponentAccount), transformOpponent);

        SetLabelAndSprite(transformMy, userManager.GetName(userManager.MyAccount));
        SetLeaderSprite(userManager.MyAccount, spriteMyLeader);
        SetRank(userManager.MyAccount, transformMy);
        SetNation(userManager.GetNation(userManager.MyAccount), transformMy);
    }

    private void SetLabelAndSprite(Transform theTransform, string nickName)
    {
        // Every direct child that carries a UILabel receives the name; deeper labels are left
        // untouched.
        foreach (Transform child in theTransform.transform)
        {
            var label = child.GetComponent<UILabel>();

            if (null == label)
            {
                continue;
            }

            label.text = nickName;
        }
    }

    private void SetLeaderSprite(int account, UISprite spriteLeader)
    {
        if (null == unitManager ||
            null == spriteLeader)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);

            return;
        }

        var identifiers = unitManager.Id.GetIdentifiers();

        // The loop takes the first leader unit owned by this account; if none matches, the sprite
        // keeps whatever it showed before.
        while (identifiers.MoveNext())
        {
            var identifier = identifiers.Current;

            if (false == identifier.Value.IsLeader())
            {
                continue;
            }

            if (identifier.Value.Account != account)
            {
                continue;
            }

            var ability = unitManager.FindAbility(identifier.Value.Id);

            if (null == ability)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(2);

                return;
            }

            // The ability's Illustration number is cast straight to an AtlasType, so the two
            // numberings must line up.
            AtlasManager.AtlasType atlasType = (AtlasManager.AtlasType)ability.Illustration;
            UIAtlas uiAtlas = LoadAtlas(atlasType);

            spriteLeader.TheAtlasType = atlasType;
            spriteLeader.atlas = uiAtlas;
            spriteLeader.spriteName = ability.IllustrationSpriteName;

            break;
        }
    }

    private UIAtlas LoadAtlas(AtlasManager.AtlasType type)
    {
        if (null == atlasManager)
        {
            return null;
        }

        // Every failure here returns null, but only a prefab missing its UIAtlas is logged.
        var prefab = atlasManager.Load(type, true);

        if (null == prefab)
        {
            return null;
        }

        var theUIAtlas = prefab.GetComponent<UIAtlas>();

        if (null == theUIAtlas)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();

            return null;
        }

        return theUIAtlas;
    }

    private void SetRank(int account, Transform theTransform)
    {
        if (null == userManager ||
            null == theTransform)
        {
            return;
        }

        // The rank type's enum name encodes both the rank and the tier; an account with rank None
        // leaves both sprites unchanged.
        var beforeRank = userManager.Rank.Type(account).ToString();

        if (Rank.Type.None.ToString() == beforeRank)
        {
            return;
        }

        // Example: a type named Abc2 gives the rank sprite CommonRankAbc and the tier sprite
        // CommonTier02; this relies on the tier being exactly the last character.
        string rankSpriteName = beforeRank.Substring(0, beforeRank.Length - 1); // 현재 Type 에서 Tier 를 제거함
        SetSprite(theTransform, GameObjectNameRank, SpriteNameRank + rankSpriteName);

        string tierSpriteName = beforeRank.Substring(beforeRank.Length - 1, 1); // 현재 Type 에서 Tier 만 남김
        SetSprite(theTransform, GameObjectNameTier, "CommonTier0" + tierSpriteName);
    }

    private void SetSprite(Transform theTransform, string nameGameObject, string nameSprite)
    {
        var sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(nameGameObject, theTransform);

        if (null == sprite)
        {
            return;
        }

        sprite.spriteName = nameSprite;
        // MakePixelPerfect resizes the sprite to the new image's native size, so each swapped
        // image keeps its own dimensions.
        sprite.MakePixelPerfect();
    }

    private void SetNation(int nation, Transform theTransform)
    {
        // The nation number is cast to Nation.Type and its enum name is used as the sprite name; a
        // number with no matching member would format as digits.
        SetSprite(theTransform, GameObjectNameNation, ((Nation.Type)nation).ToString());
    }

    private void TweenPlayForward()
    {
        if (null == tweenScale ||
            null == tweenAlpha)
        {
            return;
        }

        // All position tweens start, then scale and alpha, and TweenEnd later reverses each one.
        foreach (var tweenPosition in tweenPositions)
        {
            tweenPosition.PlayForward();
        }

        tweenScale.PlayForward();
        tweenAlpha.PlayForward();
    }

    private void OnProcessEnd()
    {
        if (null == tweenScale ||
            null == tweenAlpha)
        {
            return;
        }

        // NGUI disables a tween when it finishes, and TweenEnd re-enables it for the reverse leg,
        // so this waits until every tween has gone out and back.
        foreach (var tweenPosition in tweenPositions)
        {
            if (true == tweenPosition.enabled)
            {
                return;
            }
        }

        if (true == tweenScale.enabled ||
            true == tweenAlpha.enabled)
        {
            return;
        }

        lapse = Time.time;

        state = State.ProcessWait;
    }

    private void OnProcessWait()
    {
        // Example: with lapse at 5.00, at 5.05 the gap of 0.05 is under 0.1 so it keeps waiting;
        // at 5.10 it proceeds.
        if (Time.time - lapse < Length)
        {
            return;
        }

        // This is the same handoff to the start-card window that OnShow uses for try and challenge
        // games.
        gameWnd.TheStartCardWnd.Show();
        Hide();
    }

    /// <summary>
    /// Returns true once the tweens have been started (ProcessEnd or ProcessWait), and false during
    /// None and while waiting for loading.
    /// </summary>
    public bool IsDirecting()
    {
        if (State.ProcessEnd == state)
        {
            return true;
        }

        if (State.ProcessWait == state)
        {
            return true;
        }

        return false;
    }
}
