/*
 * Runs two random-pick animations. In card mode, callers fill a scrolling strip with AddCardItem
 * or AddCardItemInFieldUnit. StartRoulette then tweens the strip through whole loops to stop on
 * the chosen card, and EndTween centers it; two seconds later OnProcessEnd destroys the cards and
 * hides the window. A separate stateData timer does the same teardown if state is still
 * ProcessRoulette MaxDataTime seconds after the spin begins. In indicator mode,
 * StartRouletteIndicator collects field units and a sprite hops between them until PauseIndicator
 * parks it on the target.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines the <see cref="RandomSkillWnd" />
/// </summary>
public class RandomSkillWnd : Wnd
{
    #region Variables

    #region Constant Variables

    /// <summary>
    /// PanelRandomCard
    /// </summary>
    private const string PanelNameRandomCard = "PanelRandomCard";
    
    /// <summary>
    /// ObjectCardForm
    /// </summary>
    private const string GameObjectNameCardForm = "ObjectCardForm";

    /// <summary>
    /// SpriteIndicator
    /// </summary>
    private const string SpriteNameIndicator = "SpriteIndicator";

    /// <summary>
    /// 최소 수
    /// </summary>
    private const int MinItemCount = 4;
    
    /// <summary>
    /// 최대 데이터 시간
    /// </summary>
    private const float MaxDataTime = 4.0f;

    #endregion

    /// <summary>
    /// 프리팹 타입
    /// </summary>
    private enum PrefabType
    {
        /// <summary>
        /// These values are prefab indexes passed to GetPrefab in AddChild, so their order must
        /// match the window's prefab list.
        /// </summary>
        GameCardItemSmall = 0,
        GameRandomSelectedCircle = 1,
    }

    /// <summary>
    /// 상태
    /// </summary>
    private enum State
    {
        /// <summary>
        /// None means no animation; UpdateAnimation dispatches each frame on the other four values.
        /// </summary>
        None = 0,
        /// <summary>
        /// The strip is tweening. The panel clip offset follows it each frame, and the stateData
        /// timeout is active.
        /// </summary>
        ProcessRoulette,
        /// <summary>
        /// The tween has finished and the card is being centered; teardown follows two seconds
        /// after EndTween.
        /// </summary>
        ProcessEnd,
        /// <summary>
        /// The indicator hops between the units in organizedItems.
        /// </summary>
        ProcessRouletteIndicator,
        /// <summary>
        /// The indicator is parked on the target and bobbing; teardown follows two seconds after
        /// PauseIndicator.
        /// </summary>
        ProcessEndRouletteIndicator,
    }

    /// <summary>
    /// 상태의 데이터
    /// </summary>
    private enum StateData
    {
        /// <summary>
        /// Stop is only the initial value. Once StartRoulette sets ProcessDataWaitRullet, the timer
        /// moves between the other two values.
        /// </summary>
        Stop = 0,
        /// <summary>
        /// Waits for state to become ProcessRoulette, then stamps lapseData.
        /// </summary>
        ProcessDataWaitRullet,
        /// <summary>
        /// Counts MaxDataTime from lapseData, and falls back to waiting if state leaves
        /// ProcessRoulette first.
        /// </summary>
        ProcessDataWaitRulletTime,
    }

    /// <summary>
    /// 지표
    /// </summary>
    private float indicatorLength = 0.05f;

    /// <summary>
    /// 아이템의 갯수
    /// </summary>
    private int itemCount = 0;

    /// <summary>
    /// 지표의 숫자
    /// </summary>
    private int indicatorNumber = 0;

    /// <summary>
    /// 마지막 시간
    /// </summary>
    private float lapse = 0.0f;

    /// <summary>
    /// 루프의 마지막 시간
    /// </summary>
    private float looplapse = 0.0f;

    /// <summary>
    /// 데이터 마지막 시간
    /// </summary>
    private float lapseData = 0.0f;

    /// <summary>
    /// 상태
    /// </summary>
    private State state = State.None;

    /// <summary>
    /// PanelRandomCard
    /// </summary>
    private UIPanel panel = null;

    /// <summary>
    /// RandomCircle
    /// </summary>
    private GameObject GameObjectRandomCircle = null;

    /// <summary>
    /// CardForm object
    /// </summary>
    private Transform GameObjectCardForm = null;

    /// <summary>
    /// SpriteIndicator
    /// </summary>
    private UISprite spriteIndicator = null;

    /// <summary>
    /// GameWnd
    /// </summary>
    private GameWnd gameWnd = null;

    /// <summary>
    /// UnitManager
    /// </summary>
    private UnitManager unitManager = null;

    /// <summary>
    /// WrapContent
    /// </summary>
    private UIWrapContent wrapContent = null;

    /// <summary>
    /// TweenPosition
    /// </summary>
    private TweenPosition tweenPosition = null;

    /// <summary>
    /// TweenPositionIndicator
    /// </summary>
    private TweenPosition tweenPositionIndicator = null;

    /// <summary>
    /// CenterOnChild
    /// </summary>
    private UICenterOnChild centerOnChild = null;

    /// <summary>
    /// CardItemSmall Type
    /// </summary>
    private GameCardItemSmall cardItem;

    /// <summary>
    /// UICamera
    /// </summary>
    private Camera uiCamera;
    
    /// <summary>
    /// StateData
    /// </summary>
    private StateData stateData = StateData.Stop;
    
    /// <summary>
    /// GameCardItemSmall의 리스트
    /// </summary>
    private List<GameCardItemSmall> types = new List<GameCardItemSmall>();

    /// <summary>
    /// Identifier의 리스트
    /// </summary>
    private List<Identifier> organizedItems = new List<Identifier>();

    #endregion

    public override void SetType()
    {
        this.wndType = WndType.RandomSkill;
    }

    /// <summary>
    /// Init
    /// </summary>
    protected override void OnInit()
    {
        // Each missing object below logs a distinct code and stops initialisation, leaving every
        // later field null.
        var topWnd = UtilManager.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // The game window is reached through TopWnd because its field unit window supplies the
        // units that both modes pick from.
        this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
        if (this.gameWnd == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        this.GameObjectCardForm = this.transform.FindChild(GameObjectNameCardForm);
        if (this.GameObjectCardForm == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        this.panel = UtilManager.Instance.GetChild<UIPanel>(PanelNameRandomCard, this.GameObjectCardForm);
        if (this.panel == null)
        {
            CLog.Instance.ErrorLog(4);
            return;
        }

        this.wrapContent = this.panel.GetComponentInChildren<UIWrapContent>();
        if (this.wrapContent == null)
        {
            CLog.Instance.ErrorLog(5);
            return;
        }

        this.centerOnChild = this.panel.GetComponentInChildren<UICenterOnChild>();
        if (this.centerOnChild == null)
        {
            CLog.Instance.ErrorLog(6);
            return;
        }

        this.tweenPosition = this.panel.GetComponent<TweenPosition>();
        if (this.tweenPosition == null)
        {
            CLog.Instance.ErrorLog(7);
            return;
        }

        // Because the finish callback is wired here, every completed strip tween calls EndTween by
        // name on this object.
        this.tweenPosition.callWhenFinished = "EndTween";
        this.tweenPosition.eventReceiver = this.gameObject;

        this.unitManager = UtilManager.Instance.FindComponent<UnitManager>("UnitManager");
        if (this.unitManager == null)
        {
            CLog.Instance.ErrorLog(8);
            return;
        }

        this.spriteIndicator = UtilManager.Instance.GetChild<UISprite>(SpriteNameIndicator, this.transform);
        if (this.spriteIndicator == null)
        {
            CLog.Instance.ErrorLog(9);
            return;
        }

        // The indicator stays hidden until StartRouletteIndicator turns it on.
        this.spriteIndicator.gameObject.SetActive(false);
        this.tweenPositionIndicator = this.spriteIndicator.GetComponent<TweenPosition>();
        if (this.tweenPositionIndicator == null)
        {
            CLog.Instance.ErrorLog(10);
            return;
        }

        // The UI camera is found by scene path. SetPosition needs it to turn screen points back
        // into UI world positions.
        var gameObjectCamera = GameObject.Find("UI Root/Camera");
        if (gameObjectCamera == null)
        {
            CLog.Instance.ErrorLog(11);
            return;
        }

        this.uiCamera = gameObjectCamera.GetComponent<Camera>();
        if (this.uiCamera == null)
        {
            CLog.Instance.ErrorLog(12);
            return;
        }
    }

    /// <summary>
    /// 룰렛을 시작합니다.
    /// </summary>
    /// <param name="type">
    /// The type <see cref="Identifier.Type"/>
    /// </param>
    /// <param name="lap">
    /// The lap <see cref="int"/>
    /// </param>
    /// <param name="duration">
    /// The duration <see cref="float"/>
    /// </param>
    public void StartRoulette(Identifier.Type type, int lap, float duration = 4.0f)
    {
        // Takes the first card whose type matches. AddCardItemInFieldUnit can add repeated types,
        // and later copies of a type are never chosen.
        for (var i = 0; i < this.types.Count; i++)
        {
            if (this.types[i].TheType == type)
            {
                this.cardItem = this.types[i];
                break;
            }
        }

        // The strip is moved back to its start before the early return, so even a call with no
        // card leaves it at zero.
        this.panel.transform.localPosition = Vector3.zero;
        if (this.cardItem == null)
        {
            return;
        }

        // The target distance is the card's own offset plus lap full loops of the strip, one loop
        // being Count items of itemSize. Example: 5 cards of size 100, a card at x 200 and lap 2
        // give 200 + 5 * 2 * 100 = 1200, so the panel tweens to x -1200.
        var x = this.cardItem.transform.localPosition.x + (this.types.Count * lap) * this.wrapContent.itemSize;
        // from is read after the reset above, so the tween always starts at zero.
        this.tweenPosition.from = this.panel.transform.localPosition;
        this.tweenPosition.to = new Vector3(-x, 0.0f);
        this.tweenPosition.duration = duration;
        this.tweenPosition.PlayForward();

        // Offsetting the clip by the opposite of the panel's x keeps the visible window fixed
        // while the content moves. OnProcessRoulette repeats this every frame during the spin.
        this.panel.clipOffset = new Vector2(-this.panel.transform.localPosition.x, this.panel.clipOffset.y);
        this.state = State.ProcessRoulette;
        // Arms the timeout in UpdateData, so a spin still in ProcessRoulette MaxDataTime seconds
        // after it starts is torn down there.
        this.stateData = StateData.ProcessDataWaitRullet;
        this.lapse = Time.time;
        this.GameObjectCardForm.gameObject.SetActive(true);
    }

    /// <summary>
    /// 트윈 End를 진행합니다.
    /// </summary>
    private void EndTween()
    {
        // lapse is restarted so that OnProcessEnd measures its two-second hold from the end of the
        // spin.
        this.lapse = Time.time;
        // The spring pulls the chosen card to the exact center from wherever the tween left it.
        // The tween is then disabled so it no longer drives the position.
        this.centerOnChild.springStrength = 8f;
        this.centerOnChild.CenterOn(this.cardItem.transform);
        this.tweenPosition.enabled = false;
        this.state = State.ProcessEnd;
    }

    /// <summary>
    /// UI Roller를 시작합니다.
    /// </summary>
    /// <param name="type">
    /// The type <see cref="Identifier.Type"/>
    /// </param>
    /// <param name="theCheckToken">
    /// The theCheckToken <see cref="bool"/>
    /// </param>
    /// <returns>
    /// The <see cref="int"/>
    /// </returns>
    public int StartRouletteIndicator(Identifier.Type type, bool theCheckToken)
    {
        // The list is rebuilt on each call, so indexes refer only to this call's units.
        this.organizedItems.Clear();
        var i = 0;
        foreach (var item in this.gameWnd.TheFieldUnitWnd.Items)
        {
            var identifier = this.unitManager.Id.Find(item.Key);
            // Missing, leader and inactive units are skipped and do not take an index.
            if (identifier == null || identifier.IsLeader() || identifier.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            if (identifier.TheKind != Identifier.Kind.Unit)
            {
                continue;
            }

            // When several units match, the last one wins; if none match, indicatorNumber keeps
            // its previous value.
            if (type == identifier.TheIllustrationType || type == identifier.TheType)
            {
                this.indicatorNumber = i;
            }

            this.organizedItems.Add(identifier);
            ++i;
        }

        this.looplapse = Time.time;
        // 0.03 seconds is the first hop interval, and OnProcessRouletteIndicator lengthens it as
        // time passes.
        this.indicatorLength = 0.03f;
        this.state = State.ProcessRouletteIndicator;
        this.spriteIndicator.gameObject.SetActive(true);
        // The card strip is hidden because indicator mode uses only the sprite over the units.
        this.GameObjectCardForm.gameObject.SetActive(false);
        // Returns how many units the indicator can hop between. Example: a leader, a matching unit
        // A and a unit B give organizedItems [A, B], indicatorNumber 0 and a result of 2.
        return i;
    }

    /// <summary>
    /// UI Roller를 정지합니다.
    /// </summary>
    public void PauseIndicator()
    {
        // The state changes before the range check, so hopping stops even when the index is out of
        // range.
        this.state = State.ProcessEndRouletteIndicator;
        if (this.indicatorNumber >= this.organizedItems.Count)
        {
            return;
        }

        // Unlike the hopping loop, this lands on indicatorNumber, the unit picked in
        // StartRouletteIndicator.
        this.spriteIndicator.gameObject.transform.position = this.SetPosition(this.organizedItems[this.indicatorNumber].transform);
        this.AttachRandomCircle(this.organizedItems[this.indicatorNumber].transform, true);
        this.lapse = Time.time;
        this.tweenPositionIndicator.from = this.spriteIndicator.transform.localPosition;
        // The bob tween moves the sprite 10 units down from where it was just placed.
        this.tweenPositionIndicator.to = this.spriteIndicator.transform.localPosition - Vector3.up * 10;
        this.tweenPositionIndicator.PlayForward();
    }

    /// <summary>
    /// 포지션을 셋팅합니다.
    /// </summary>
    /// <param name="theTransform">
    /// The theTransform <see cref="Transform"/>
    /// </param>
    /// <returns>
    /// The <see cref="Vector3"/>
    /// </returns>
    private Vector3 SetPosition(Transform theTransform)
    {
        if (theTransform == null || this.uiCamera == null)
        {
            CLog.Instance.ErrorLog();
            return Vector3.zero;
        }

        // Adds 0.1 right and 0.9 up in world units so the marker sits above the unit. The point is
        // then projected through the main camera to screen space and back out through the UI
        // camera, which places the NGUI sprite over the 3D object.
        var offset = theTransform.position;
        offset += new Vector3(0.1f, 0.9f);
        offset = Camera.main.WorldToScreenPoint(offset);
        offset = this.uiCamera.ScreenToWorldPoint(offset);
        return offset;
    }

    /// <summary>
    /// Update를 진행합니다.
    /// </summary>
    protected override void OnUpdate()
    {
        // Data runs first, so a timeout teardown on this frame happens before the animation step
        // sees the state.
        this.UpdateData();
        this.UpdateAnimation();
    }

    /// <summary>
    /// 데이터를 업데이트합니다.
    /// </summary>
    private void UpdateData()
    {
        if (this.stateData == StateData.ProcessDataWaitRullet)
        {
            this.OnProcessDataWaitRullet();
        }
        else if (this.stateData == StateData.ProcessDataWaitRulletTime)
        {
            this.OnProcessDataWaitRulletTime();
        }
    }

    /// <summary>
    /// 대기 룰렛을 진행합니다.
    /// </summary>
    private void OnProcessDataWaitRullet()
    {
        if (this.state != State.ProcessRoulette)
        {
            return;
        }

        // Stamped on the first update in ProcessRoulette, so the timeout counts from then.
        this.lapseData = Time.time;
        this.stateData = StateData.ProcessDataWaitRulletTime;
    }

    /// <summary>
    /// 대기 룰렛시간을 진행합니다.
    /// </summary>
    private void OnProcessDataWaitRulletTime()
    {
        if (this.wrapContent == null || this.tweenPosition == null)
        {
            return;
        }

        // The roulette has left ProcessRoulette, for example through EndTween, so the timer
        // re-arms for the next spin.
        if (this.state != State.ProcessRoulette)
        {
            this.stateData = StateData.ProcessDataWaitRullet;
            return;
        }

        // Waits until MaxDataTime (4) seconds have passed since lapseData.
        if (Time.time - this.lapseData < MaxDataTime)
        {
            return;
        }

        // Same teardown as OnProcessEnd: the cards are dropped from the list and destroyed, the
        // tween is rewound and the window is hidden.
        this.types.Clear();
        NGUITools.DestroyChildren(this.wrapContent.transform);

        // 리셋.
        this.tweenPosition.ResetToBeginning();

        this.state = State.None;
        this.stateData = StateData.ProcessDataWaitRullet;
        this.Hide();
    }

    /// <summary>
    /// 애니메이션을 업데이트합니다.
    /// </summary>
    private void UpdateAnimation()
    {
        if (this.state == State.ProcessRoulette)
        {
            this.OnProcessRoulette();
        }
        else if (this.state == State.ProcessEnd)
        {
            this.OnProcessEnd();
        }
        else if (this.state == State.ProcessRouletteIndicator)
        {
            this.OnProcessRouletteIndicator();
        }
        else if (this.state == State.ProcessEndRouletteIndicator)
        {
            this.OnProcessEndRouletteIndicator();
        }
    }

    /// <summary>
    /// Roulette를 진행합니다.
    /// </summary>
    private void OnProcessRoulette()
    {
        if (this.panel == null)
        {
            return;
        }

        // Keeps the clip aligned while TweenPosition moves the panel.
        this.panel.clipOffset = new Vector2(-this.panel.transform.localPosition.x, this.panel.clipOffset.y);
    }

    /// <summary>
    /// 종료를 진행합니다.
    /// </summary>
    private void OnProcessEnd()
    {
        if (this.wrapContent == null || this.tweenPosition == null)
        {
            return;
        }

        // 바로 끄지 않고 잠시 지연.
        if (Time.time - this.lapse < 2)
        {
            return;
        }

        // The list and the child objects are cleared together so that StartRoulette never finds a
        // destroyed card.
        this.types.Clear();
        
        this.state = State.None;
        NGUITools.DestroyChildren(this.wrapContent.transform);

        // 리셋.
        this.tweenPosition.ResetToBeginning();

        this.Hide();
    }

    /// <summary>
    /// RouletteIndicator를 진행합니다.
    /// </summary>
    private void OnProcessRouletteIndicator()
    {
        // With no units this returns silently, and the state keeps running until PauseIndicator
        // changes it.
        if (this.gameWnd.TheFieldUnitWnd == null || this.unitManager == null || this.organizedItems.Count == 0)
        {
            return;
        }

        var currentTime = Time.time;
        // Every 0.2 seconds the hop interval grows by 5 * deltaTime. At 60 frames per second that
        // is about 0.083 seconds per step, so the hops slow down steadily.
        if (currentTime - this.looplapse > 0.2f)
        {
            this.looplapse = currentTime;
            this.indicatorLength += 5.0f * Time.deltaTime;
        }

        // No hop happens until the current interval has passed since the last one.
        if (currentTime - this.lapse < this.indicatorLength)
        {
            return;
        }

        // itemCount wraps to 0 here and is not reset between runs, so a new run continues from
        // where the last one stopped.
        if (this.itemCount >= this.organizedItems.Count)
        {
            this.itemCount = 0;
        }

        this.lapse = currentTime;
        this.spriteIndicator.gameObject.transform.position = this.SetPosition(this.organizedItems[this.itemCount].transform);
        this.AttachRandomCircle(this.organizedItems[this.itemCount].transform, true);
        ++this.itemCount;
    }

    /// <summary>
    /// 랜덤 써클을 붙입니다.
    /// </summary>
    /// <param name="theParent">
    /// The theParent <see cref="Transform"/>
    /// </param>
    /// <param name="enabled">
    /// The enabled <see cref="bool"/>
    /// </param>
    private void AttachRandomCircle(Transform theParent, bool enabled)
    {
        // A single circle is created lazily under the first parent and then moved from unit to
        // unit.
        if (this.GameObjectRandomCircle == null)
        {
            this.GameObjectRandomCircle = this.AddChild(theParent.gameObject, PrefabType.GameRandomSelectedCircle);
            if (this.GameObjectRandomCircle == null)
            {
                return;
            }
        }

        // Reparenting moves the circle onto the new unit; with a null parent it is detached from
        // any unit.
        this.GameObjectRandomCircle.transform.parent = theParent;
        // Set after reparenting so the offset is relative to the new unit.
        this.GameObjectRandomCircle.transform.localPosition = new Vector3(0, 0.05f, 0);
        this.GameObjectRandomCircle.SetActive(enabled);
    }

    /// <summary>
    /// RouletteIndicator 종료를 진행합니다.
    /// </summary>
    private void OnProcessEndRouletteIndicator()
    {
        if (this.tweenPositionIndicator == null)
        {
            return;
        }

        // 바로 끄지 않고 잠시 지연.
        if (Time.time - this.lapse < 2)
        {
            return;
        }

        this.state = State.None;
        // organizedItems is cleared only here, so PauseIndicator can still read the list up to
        // this teardown.
        this.organizedItems.Clear();
        this.tweenPositionIndicator.enabled = false;
        this.tweenPositionIndicator.ResetToBeginning();
        this.Hide();
        if (this.GameObjectRandomCircle != null)
        {
            // Called only when the circle exists, because creating it in AttachRandomCircle reads
            // the parent's gameObject and the parent here is null.
            this.AttachRandomCircle(null, false);
        }
    }

    /// <summary>
    /// 카드아이템을 추가합니다.
    /// </summary>
    /// <param name="type">
    /// The type <see cref="Identifier.Type"/>
    /// </param>
    public void AddCardItem(Identifier.Type type)
    {
        if (this.centerOnChild == null || this.wrapContent == null)
        {
            CLog.Instance.ErrorLog(1);
            return;
        }

        // Cards are parented to the UICenterOnChild object, the one that EndTween centers on.
        var gameObjectCardItemSmall = this.AddChild(this.centerOnChild.gameObject, PrefabType.GameCardItemSmall);
        if (gameObjectCardItemSmall == null)
        {
            CLog.Instance.ErrorLog(2);
            return;
        }

        var cardItemSmall = gameObjectCardItemSmall.GetComponent<GameCardItemSmall>();
        if (cardItemSmall == null)
        {
            CLog.Instance.ErrorLog(3);
            return;
        }

        cardItemSmall.Init();
        cardItemSmall.Load(type, 1);
        cardItemSmall.transform.localPosition = Vector3.zero;
        // Scales the card down to 55 percent of the prefab's size.
        cardItemSmall.transform.localScale *= 0.55f;
        MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(cardItemSmall.transform);
        // Added to types so that StartRoulette can find it by type, and so the count sets the
        // length of one loop.
        this.types.Add(cardItemSmall);
        // Re-lays out the wrap content so the new card takes its slot in the strip.
        this.wrapContent.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// 자식 프리팹을 추가합니다.
    /// </summary>
    /// <param name="parent">
    /// The parent <see cref="GameObject"/>
    /// </param>
    /// <param name="prefabName">
    /// The prefabName <see cref="PrefabType"/>
    /// </param>
    /// <returns>
    /// The <see cref="GameObject"/>
    /// </returns>
    private GameObject AddChild(GameObject parent, PrefabType prefabName)
    {
        // The enum value is the prefab index. A missing prefab logs an error and returns null,
        // which callers check.
        var prefab = this.GetPrefab((int)prefabName);
        if (prefab == null)
        {
            CLog.Instance.ErrorLog();
            return null;
        }

        return NGUITools.AddChild(parent, prefab);
    }

    /// <summary>
    /// 해당 팀을 제외한 카드아이템을 추가합니다.
    /// </summary>
    /// <param name="exceptTypeTeam">
    /// The exceptTypeTeam <see cref="Identifier.Team"/>
    /// </param>
    /// <param name="checkToken">
    /// The checkToken <see cref="bool"/>
    /// </param>
    public void AddCardItemInFieldUnit(Identifier.Team exceptTypeTeam, bool checkToken)
    {
        if (this.gameWnd.TheFieldUnitWnd == null || this.unitManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // countBefore lets the repeat check below see whether this pass added any cards.
        var countBefore = this.types.Count;
        foreach (var item in this.gameWnd.TheFieldUnitWnd.Items)
        {
            var identifier = this.unitManager.Id.Find(item.Key);
            if (identifier == null || identifier.IsLeader() || identifier.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            // Tokens are skipped only when checkToken is set.
            if (checkToken && identifier.IsToken())
            {
                continue;
            }

            // Only units become cards, and only those not on exceptTypeTeam.
            if (identifier.TheKind != Identifier.Kind.Unit || identifier.TheTeam == exceptTypeTeam)
            {
                continue;
            }

            this.AddCardItem(identifier.TheType);
        }

        // The whole pass repeats while it adds cards and the strip holds fewer than MinItemCount
        // (4), so a short strip is filled with duplicates. Example: one eligible unit gives 1, 2,
        // 3, then 4 cards over four passes, while three units give 3 then 6. A pass that adds
        // nothing ends the recursion.
        if (this.types.Count > countBefore && this.types.Count < MinItemCount)
        {
            this.AddCardItemInFieldUnit(exceptTypeTeam, checkToken);
        }
    }
}
