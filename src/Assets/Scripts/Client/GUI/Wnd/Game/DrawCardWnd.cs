/*
 * Plays the draw-card animation for each card id queued through AddId, then hands that id to the
 * hand card window and removes it from the queue. OnUpdate drives two state machines over the
 * shared ids list. The animation machine spawns a card copy under the position tween, grows and
 * moves it to a middle point while the player's leader animates, waits, rotates and shrinks it,
 * glides it to the hand, and then loads it. The emergency machine loads the front id straight into
 * the hand once the queue has been non-empty for eight seconds. OnShow arms both machines, and
 * Reset stops both and empties the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawCardWnd : Wnd
{
  /// <summary>
  /// The value is cast to int and passed to GetPrefab to choose which prefab to spawn.
  /// </summary>
  private enum PrefabType
  {
    CardItem = 0,
  }

  //  state of animation.
  private enum State
  {
    Stop = 0,
    ProcessWaitId,
    ProcessWaitTime,
    ProcessMoveLeader,
    ProcessDelay,
    ProcessMoveHand,
    ProcessDrawCard,
  }

  //  state of emergency.
  private enum StateEmergency
  {
    Stop = 0,
    ProcessEmergencyWaitId,
    ProcessEmergencyWaitTime,
  }

  /// <summary>
  /// Local scale given to the spawned card, which sits under the tweened parent, so the parent's
  /// scale tween multiplies it.
  /// </summary>
  private const float ReduceRateCardItem = 0.42f;
  /// <summary>
  /// Seconds the queue may stay non-empty before the emergency path loads the front id without
  /// animation.
  /// </summary>
  private const float EmergencyTime = 8.0f;

  /// <summary>
  /// Multiplied by Time.deltaTime to give the per-frame Slerp fraction; at 60 fps that is about
  /// 0.117 of the remaining way each frame.
  /// </summary>
  private const float Speed = 7.0f;

  private const float WaitTime = 0.5f;
  /// <summary>
  /// When the card comes within this distance of positionEnd, it snaps onto positionEnd.
  /// </summary>
  private const float EndDistance = 1.0f;

  //  if NoticeId is Show, we wait next animation.
  private float turnNoticeTime = 1.7f;

  /// <summary>
  /// The position tween moves the card from positionBegin to positionMiddle, and OnProcessMoveHand
  /// then Slerps it on to positionEnd.
  /// </summary>
  private Vector3 positionBegin = new Vector3(180.0f, 120.0f, 0.0f);
  private Vector3 positionMiddle = new Vector3(-50.0f, 220.0f, 0.0f);
  private Vector3 positionEnd = new Vector3(200.0f, -180.0f, 0.0f);

  /// <summary>
  /// The scale grows from zero to 1.8 during the first move and shrinks back to 1.0 after the
  /// delay.
  /// </summary>
  private Vector3 scaleBegin = new Vector3(0.0f, 0.0f, 0.0f);
  private Vector3 scaleMiddle = new Vector3(1.8f, 1.8f, 0.0f);
  private Vector3 scaleEnd = new Vector3(1.0f, 1.0f, 0.0f);

  /// <summary>
  /// Both hold Time.time at the start of a timed wait, so elapsed time is Time.time minus the
  /// stored value.
  /// </summary>
  private float lapseAnimation = 0.0f;
  private float lapseEmergency = 0.0f;

  private DrawCardWnd.State state = DrawCardWnd.State.Stop;
  private DrawCardWnd.StateEmergency stateEmergency = DrawCardWnd.StateEmergency.Stop;

  /// <summary>
  /// FIFO queue; index 0 is the id both machines act on, and each consumer removes it once loaded.
  /// </summary>
  private List<int> ids = new List<int>();

  private TweenScale tweenScale = null;
  private TweenPosition tweenPosition = null;
  private TweenRotation tweenRotation = null;
  private UIPanel panel = null;
  private UnitManager unitManager = null;
  private GameWnd gameWnd = null;

  public DrawCardWnd() : base()
  {
  }

  public override void SetType()
  {
    wndType = WndType.DrawCard;
  }

  /// <summary>
  /// Lookups stop at the first missing component, leaving the later fields null; the state handlers
  /// check these fields and stay idle instead of failing.
  /// </summary>
  protected override void OnInit()
  {
    unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
    if (unitManager == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(1);
      return;
    }

    panel = GetComponentInChildren<UIPanel>();
    if (panel == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(2);
      return;
    }

    tweenScale = GetComponentInChildren<TweenScale>();
    if (tweenScale == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(3);
      return;
    }

    tweenPosition = GetComponentInChildren<TweenPosition>();
    if (tweenPosition == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(4);
      return;
    }

    TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
    if (topWnd == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(5);
      return;
    }

    gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
    if (gameWnd == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(6);
      return;
    }

    tweenRotation = GetComponentInChildren<TweenRotation>();
    if (tweenRotation == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(7);
      return;
    }
  }

  /// <summary>
  /// Duplicates are kept, and each entry is animated or loaded once.
  /// </summary>
  public void AddId(int theId)
  {
    ids.Add(theId);
  }

  /// <summary>
  /// The queue is not cleared here, so ids added before showing are processed right away.
  /// </summary>
  protected override void OnShow()
  {
    stateEmergency = StateEmergency.ProcessEmergencyWaitId;
    state = State.ProcessWaitId;
  }

  /// <summary>
  /// Emergency runs first, so on the frame it fires, the animation machine already sees the
  /// shortened queue.
  /// </summary>
  protected override void OnUpdate()
  {
    UpdateEmergency();
    UpdateAnimation();
  }

  private void UpdateEmergency()
  {
    if (stateEmergency == StateEmergency.ProcessEmergencyWaitId)
    {
      OnProcessEmergencyWaitId();
    }
    else if (stateEmergency == StateEmergency.ProcessEmergencyWaitTime)
    {
      OnProcessEmergencyWaitTime();
    }
  }

  /// <summary>
  /// Starts the eight-second timer only when the queue goes from empty to non-empty; the timer is
  /// not restarted when the animation consumes the front id.
  /// </summary>
  private void OnProcessEmergencyWaitId()
  {
    if (ids.Count == 0)
    {
      return;
    }

    lapseEmergency = Time.time;

    stateEmergency = StateEmergency.ProcessEmergencyWaitTime;
  }

  private void OnProcessEmergencyWaitTime()
  {
    if (gameWnd == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      stateEmergency = StateEmergency.ProcessEmergencyWaitId;

      return;
    }

    // For example, with lapseEmergency at 10.0 the front id is loaded on the first frame at or
    // after 18.0.
    if (Time.time - lapseEmergency < EmergencyTime)
    {
      return;
    }

    gameWnd.TheHandCardWnd.Load(ids[0]);
    ids.RemoveAt(0);

    stateEmergency = StateEmergency.ProcessEmergencyWaitId;
  }

  private void UpdateAnimation()
  {
    if (state == State.ProcessWaitId)
    {
      OnProcessWaitId();
    }
    else if (state == State.ProcessWaitTime)
    {
      OnProcessWaitTime();
    }
    else if (state == State.ProcessMoveLeader)
    {
      OnProcessMoveLeader();
    }
    else if (state == State.ProcessDelay)
    {
      OnProcessDelay();
    }
    else if (state == State.ProcessMoveHand)
    {
      OnProcessMoveHand();
    }
    else if (state == State.ProcessDrawCard)
    {
      OnProcessDrawCard();
    }
  }
  /// <summary>
  /// Holds the card in the queue while the hand already has seven or more cards.
  /// </summary>
  private void OnProcessWaitId()
  {
    if (gameWnd == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      return;
    }

    if (gameWnd.TheHandCardWnd.CountHandCards() >= 7)
    {
      return;
    }

    // Waits 1.7 seconds when the turn notice is showing so the two do not overlap, and otherwise
    // starts without delay.
    turnNoticeTime = 0.0f;
    if (gameWnd.TheTurnNoticeWnd.IsShow() == true)
    {
      turnNoticeTime = 1.7f;
    }

    lapseAnimation = Time.time;

    state = DrawCardWnd.State.ProcessWaitTime;
  }

  private void OnProcessWaitTime()
  {
    if (gameWnd == null || unitManager == null || tweenPosition == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      state = State.ProcessWaitId;

      return;
    }

    if (Time.time - lapseAnimation < turnNoticeTime)
    {
      return;
    }

    // If the id is unknown, the machine stays in this state and retries on every frame.
    Identifier identifier = unitManager.Id.Find(ids[0]);
    if (identifier == null)
    {
      return;
    }

    // Spawned as a child of the position tween so that the scale, position and rotation tweens all
    // move it.
    GameObject go = NGUITools.AddChild(tweenPosition.gameObject, GetPrefab((int)PrefabType.CardItem));
    if (go == null)
    {
      return;
    }

    SetCardItem(go, identifier.TheType, Vector3.one * ReduceRateCardItem);
    // Strips the drag, button and collider components so that the animated copy cannot be clicked
    // or dragged.
    DestroyComponents(go);

    PlayTween();
    SetLeaderAnimation();

    MonoSingleton<UtilManager>.Instance.SetFontAndAtlas(go.transform);

    MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardInCard, 0);

    state = State.ProcessMoveLeader;
  }

  /// <summary>
  /// Loads the card at level 1 with its level display turned on.
  /// </summary>
  private void SetCardItem(GameObject theGameObject, Identifier.Type type, Vector3 localScale)
  {
    if (theGameObject == null)
    {
      return;
    }

    CardItem cardItem = theGameObject.GetComponent<CardItem>();
    if (cardItem == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog();
      return;
    }

    cardItem.Init();
    cardItem.Load(type, 1);
    cardItem.SetActiveEntityLevel(true);
    cardItem.transform.localScale = localScale;
  }

  private void DestroyComponents(GameObject theGameObject)
  {
    if (theGameObject == null)
    {
      return;
    }

    Object.Destroy(theGameObject.GetComponent<CardItemDragDropItem>());
    Object.Destroy(theGameObject.GetComponent<UIDragScrollView>());
    Object.Destroy(theGameObject.GetComponent<UIButton>());
    Object.Destroy(theGameObject.GetComponent<UIDragScrollView>());
    Object.Destroy(theGameObject.GetComponent<BoxCollider>());
  }

  private void PlayTween()
  {
    SetTweenScale(scaleBegin, scaleMiddle);
    SetTweenPosition(positionBegin, positionMiddle);
  }

  /// <summary>
  /// Setting tweenFactor back to 0 makes each PlayForward start again from the new from value.
  /// </summary>
  private void SetTweenScale(Vector3 from, Vector3 to)
  {
    if (tweenScale == null)
    {
      return;
    }

    tweenScale.tweenFactor = 0.0f;
    tweenScale.from = from;
    tweenScale.to = to;

    tweenScale.enabled = true;
    tweenScale.PlayForward();
  }

  private void SetTweenPosition(Vector3 from, Vector3 to)
  {
    if (tweenPosition == null)
    {
      return;
    }

    tweenPosition.tweenFactor = 0.0f;
    tweenPosition.from = from;
    tweenPosition.to = to;

    tweenPosition.enabled = true;
    tweenPosition.PlayForward();
  }
  
  /// <summary>
  /// Finds the unit on my team's leader map index and plays its Extra03 animation alongside the
  /// card's appearance.
  /// </summary>
  private void SetLeaderAnimation()
  {
    if (unitManager == null)
    {
      return;
    }

    int mapIndex = MapManager.GetLeaderMapIndex(Identifier.Team.My);
    Identifier identifier = unitManager.MapIndex.Find(mapIndex);
    if (identifier == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(1);
      return;
    }

    AnimatorUnit animatorUnit = identifier.GetComponent<AnimatorUnit>();
    if (animatorUnit == null)
    {
      MonoSingleton<CLog>.Instance.ErrorLog(2);
      return;
    }
    animatorUnit.SetAnimation(AnimatorUnit.Parameter.Extra03);
  }

  /// <summary>
  /// An empty queue here means Reset or the emergency path took the card, so the spawned copy is
  /// cleared.
  /// </summary>
  private void OnProcessMoveLeader()
  {
    if (tweenPosition == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      Clear();
      state = State.ProcessWaitId;

      return;
    }

    // Waits until the begin-to-middle move has fully finished, then stamps the time for the delay.
    if (tweenPosition.tweenFactor != 1.0f)
    {
      return;
    }

    lapseAnimation = Time.time;

    state = State.ProcessDelay;
  }

  /// <summary>
  /// After a 0.5 second pause at the middle point, starts the rotation, shrinks the card from 1.8
  /// to 1.0, and asks the hand to update its panels.
  /// </summary>
  private void OnProcessDelay()
  {
    if (tweenRotation == null || gameWnd == null)
    {
      return;
    }

    if (Time.time - lapseAnimation < WaitTime)
    {
      return;
    }

    tweenRotation.enabled = true;
    tweenRotation.PlayForward();

    SetTweenScale(scaleMiddle, scaleEnd);
    gameWnd.TheHandCardWnd.UpdatePanels();

    state = State.ProcessMoveHand;
  }

  private void OnProcessMoveHand()
  {
    if (tweenPosition == null || gameWnd == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      Clear();
      state = State.ProcessWaitId;

      return;
    }

    // Each frame moves the card part of the remaining way toward positionEnd, so it slows as it
    // nears the end point.
    Vector3 position = Vector3.Slerp(tweenPosition.transform.localPosition, positionEnd, Time.deltaTime * Speed);
    if (Vector3.Distance(position, positionEnd) > DrawCardWnd.EndDistance)
    {
      tweenPosition.transform.localPosition = position;

      return;
    }

    tweenPosition.transform.localPosition = positionEnd;
    // After snapping, waits for the hand window to report IsLastEnd before the card is loaded.
    if (gameWnd.TheHandCardWnd.IsLastEnd() == false)
    {
      return;
    }

    state = State.ProcessDrawCard;
  }

  private void OnProcessDrawCard()
  {
    if (tweenPosition == null || gameWnd == null)
    {
      return;
    }

    if (ids.Count == 0)
    {
      Clear();
      state = State.ProcessWaitId;
      
      return;
    }

    // The hand loads the real card, and CreateEffect runs only after the last queued card is
    // loaded.
    gameWnd.TheHandCardWnd.Load(ids[0]);
    ids.RemoveAt(0);

    if (ids.Count == 0)
    {
      gameWnd.TheHandCardWnd.CreateEffect();
    }

    // Removes the animated copy and undoes the rotation the tween left, ready for the next id.
    NGUITools.DestroyChildren(tweenPosition.transform);
    tweenPosition.transform.eulerAngles = Vector3.zero;

    MonoSingleton<SoundManager>.Instance.Play(Sound.Type.MyCardOutCard, 0);

    state = State.ProcessWaitId;
  }

  /// <summary>
  /// Destroys everything under the panel and rewinds all three tweens; the rotation tween is also
  /// disabled so it does not play on the next card.
  /// </summary>
  private void Clear()
  {
    if (panel == null || tweenPosition == null || tweenScale == null ||
        tweenRotation == null)
    {
      return;
    }

    NGUITools.DestroyChildren(panel.transform);

    tweenPosition.ResetToBeginning();
    tweenScale.ResetToBeginning();
    tweenRotation.ResetToBeginning();
    tweenRotation.enabled = false;

  }

  /// <summary>
  /// After this, both machines stay idle until OnShow arms them again.
  /// </summary>
  public void Reset()
  {
    Clear();
    ids.Clear();

    stateEmergency = StateEmergency.Stop;
    state = State.Stop;
  }

  /// <summary>
  /// Returns true only when no draw is queued.
  /// </summary>
  public bool IsWait()
  {
    if (ids.Count == 0)
    {
      return true;
    }

    return false;
  }
}
