/*
 * Handles taps on the board during the local player's turn and makes the tapped friendly unit the
 * current selection, whose Aimer then runs. Init wires the managers, the game window and its
 * skill, summon and hand-card click events; Do and Stop switch a state that FixedUpdate checks
 * before polling input. A tap passes a chain of gates (UI hit, target, mark tile, team, leader,
 * ongoing attack, timer, dying, busy) before Change swaps the selection, and the window callbacks
 * act on whichever Aimer is current. ActionTurn and Clear drop the selection, and only ActionTurn
 * stops it first.
 */
using UnityEngine;

public class Selector : MonoBehaviour
{
    /// <summary>
    /// Default mask for GetGameObjectByInputRay; PositionCorrect passes its own.
    /// </summary>
    private const int layerMask = 1057;
    /// <summary>
    /// Maximum raycast length in world units.
    /// </summary>
    private const float distance = 100f;

    /// <summary>
    /// Starts as None, so nothing is polled until Do is called.
    /// </summary>
    private State state;
    private Camera uiCamera;
    private UnitManager unitManager;
    private TurnManager turnManager;
    /// <summary>
    /// The currently selected unit's Aimer, or null; Change, ActionTurn and Clear replace it.
    /// </summary>
    private Aimer aimer;
    private GameWnd gameWnd;
    private MapManager mapManager;
    private UnitDieManager unitDieManager;
    private SummonChecker summonChecker = new SummonChecker();
    private SelectorNotice selectorNotice = new SelectorNotice();
    private UnitRangeSender unitRangeSender = new UnitRangeSender();

    public void Init()
    {
        // Init stops at the first missing dependency and logs a numbered code; everything after
        // it, including the event hookups, is then skipped.
        uiCamera = NGUITools.FindCameraForLayer(5);
        if (uiCamera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        summonChecker.Init(unitManager, gameWnd);

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        unitDieManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitDieManager>("UnitDieManager");
        if (unitDieManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        // Unsubscribing first means a repeated Init does not attach the handlers twice.
        ClearDelegate();
        gameWnd.TheSkillWnd.OnClickEvent	   += ClickSkill;
        gameWnd.TheSkillWnd.OnClickEventCancel += ClickSkillCancel;
        gameWnd.TheCardSummonWnd.OnClickEvent  += ClickSummon;
        gameWnd.TheHandCardWnd.OnClickEvent    += ClickHandCard;

        selectorNotice.Init();
        unitRangeSender.Init();
    }

    private void ClearDelegate()
    {
        gameWnd.TheSkillWnd.OnClickEvent	   -= ClickSkill;
        gameWnd.TheSkillWnd.OnClickEventCancel -= ClickSkillCancel;
        gameWnd.TheCardSummonWnd.OnClickEvent  -= ClickSummon;
        gameWnd.TheHandCardWnd.OnClickEvent    -= ClickHandCard;
    }

    public void Do()
    {
        state = State.Active;
    }

    public void Stop()
    {
        state = State.Inactive;
    }

    private void FixedUpdate()
    {
        if (state == State.Active)
        {
            OnUpdate();
        }
    }

    private void OnUpdate()
    {
        // Acts only when InputManager reports input 0 as down.
        if (!MonoSingleton<InputManager>.Instance.DownByArray(0))
        {
            return;
        }

        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            return;
        }

        // A hit on a layer 5 object under the UI camera, the layer that camera was found by, means
        // the tap belongs to the interface and must not select a unit.
        GameObject resultUI = GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), uiCamera);
        if (resultUI && resultUI.layer == 5)
        {
            return;
        }

        GameObject result = GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main);
        if (result == null)
        {
            return;
        }

        Identifier identifierClick = result.GetComponent<Identifier>();
        if (identifierClick == null)
        {
            return;
        }

        // The clicked collider may be a tile or a unit; the unit standing at its map index is what
        // gets selected.
        Identifier identifierNew = unitManager.MapIndex.Find(identifierClick.MapIndex);
        if (identifierNew == null)
        {
            // No unit on that index, so the tap goes to PositionCorrect, which raycasts against
            // unit colliders directly.
            PositionCorrect();
            return;
        }

        // 타일이 마법진일 경우 유닛이 안 눌려짐
        Identifier.Type markType = mapManager.TheMapMarker.GetMarkType(identifierClick.MapIndex);
        if (markType == Identifier.Type.MarkMagic ||
            markType == Identifier.Type.MarkMagicExplosion ||
            markType == Identifier.Type.MarkMagicExplosionOff ||
            markType == Identifier.Type.MarkSkill ||
            markType == Identifier.Type.MarkSkillOff ||
            markType == Identifier.Type.MarkSkillExplosion ||
            markType == Identifier.Type.MarkSkillExplosionOff)
        {
            return;
        }

        // Only own, non-leader units that are not dying and not mid-action can be selected; the
        // attack and timer checks also show a notice when they block.
        if (identifierNew.TheTeam != Identifier.Team.My)
        {
            return;
        }

        if (identifierNew.IsLeader())
        {
            return;
        }

        if (selectorNotice.IsAimerAttackConducting(aimer))
        {
            return;
        }

        if (selectorNotice.IsTimeEnd())
        {
            return;
        }

        if (unitDieManager.Have(identifierNew.Id))
        {
            return;
        }

        ActionManager actionManager = identifierNew.GetComponent<ActionManager>();
        if (actionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (actionManager.IsAction())
        {
            return;
        }

        Change(identifierNew);
    }

    /// <summary>
    /// Unlike SelectorNotice.IsAimerAttackConducting, this shows no notice and is false with no
    /// selection.
    /// </summary>
    public bool IsAimerAttackConducting()
    {
        if (aimer == null)
        {
            return false;
        }

        return aimer.IsAttackConducting();
    }

    /// <summary>
    /// Order matters: the previous aimer is stopped and its priority reset, and NoticeSelect
    /// compares against it to skip the notice on reselecting the same unit, so all of this must run
    /// before aimer is reassigned. If the new unit has no Aimer, aimer becomes null and the windows
    /// stay hidden.
    /// </summary>
    private void Change(Identifier identifierNew)
    {
        if (identifierNew == null)
        {
            return;
        }

        CheckPreSelectedCard(identifierNew);

        HideUIs();
        StopAimer();
        LowActingSkill();
        NoticeSelect(identifierNew);

        aimer = identifierNew.GetComponent<Aimer>();
        if (aimer == null)
        {
            return;
        }

        ShowUIs(identifierNew);

        aimer.Do();
    }

    private void CheckPreSelectedCard(Identifier identifier)
    {
        if (gameWnd == null)
        {
            return;
        }

        gameWnd.TheCardSummonWnd.CheckPreSelectedCard(identifier);
    }

    public void StopAimer()
    {
        if (aimer == null)
        {
            return;
        }

        aimer.Stop();
    }

    /// <summary>
    /// Casts from the screen point through the given camera up to distance units and returns the
    /// first hit collider's object, or null when there is no camera or no hit.
    /// </summary>
    public GameObject GetGameObjectByInputRay(Vector3 position, Camera camera, int theLayerMask = layerMask)
    {
        if (camera == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return null;
        }

        RaycastHit hit;
        Ray ray = camera.ScreenPointToRay(position);
        if (!Physics.Raycast(ray, out hit, distance, theLayerMask))
        {
            return null;
        }

        if (hit.collider == null)
        {
            return null;
        }

        return hit.collider.gameObject;
    }

    private void HideUIs()
    {
        if (gameWnd == null)
        {
            return;
        }

        gameWnd.TheCardSummonWnd.Hide();
        gameWnd.TheSkillWnd.Hide();
    }

    private void ShowUIs(Identifier identifier)
    {
        if (gameWnd == null)
        {
            return;
        }

        gameWnd.TheSkillWnd.ShowUI(identifier);
    }

    /// <summary>
    /// Sets the outgoing unit's skill-versus-attack toggle back to false before another unit takes
    /// over.
    /// </summary>
    private void LowActingSkill()
    {
        if (aimer == null)
        {
            return;
        }

        Ability ability = aimer.GetComponent<Ability>();
        if (ability == null)
        {
            return;
        }

        ability.Acting.ToggleSkillAndAttackPriority(false);
    }

    private void NoticeSelect(Identifier identifierNew)
    {
        if (identifierNew == null)
        {
            return;
        }

        if (identifierNew.TheTeam != Identifier.Team.My)
        {
            return;
        }

        // 다시 선택한 경우 알림창 표기하지 않음
        if (aimer != null && aimer.GetIdentifierId() == identifierNew.Id)
        {
            return;
        }

        // The text template takes the unit's name as argument 0.
        gameWnd.TheNoticeWnd.Do(string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.AimerUnit_SelectUnit), identifierNew.GetName()));
    }

    public void ClickSummon(int unitID)
    {
        // summonChecker returns the summoned unit or null; Change ignores null, so a failed summon
        // only plays the negative sound.
        Identifier summonUnit = summonChecker.Do(unitID);
        if (summonUnit == null)
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameNegative); 
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
        }

        Change(summonUnit);
    }

    /// <summary>
    /// Requires a selection, no silence buff and a unit whose acting type is Skill; it then applies
    /// the toggle, restarts the Aimer and sends the Skill toggle through unitRangeSender.
    /// </summary>
    public void ClickSkill(bool toggle)
    {
        if (aimer == null)
        {
            return;
        }

        if (!selectorNotice.CanSkill(aimer))
        {
            return;
        }

        Ability ability = aimer.GetComponent<Ability>();
        if (ability == null)
        {
            return;
        }

        if (!ability.Acting.IsActingType(AbilityActing.ActingType.Skill))
        {
            return;
        }

        ability.Acting.ToggleSkillAndAttackPriority(toggle);

        if (gameWnd == null)
        {
            return;
        }

        aimer.Do();

        // 트리아니키 대응
        unitRangeSender.Do(aimer.GetComponent<Identifier>(), SendActionTellUnitRange.Type.Skill, toggle);
    }

    public void ClickSkillCancel()
    {
        Skill skill = aimer.GetComponent<Skill>();
        if (skill == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        skill.OnActionCancel();
    }

    public void ClickHandCard(GameObject theGameObject)
    {
        if (aimer == null || theGameObject == null)
        {
            return;
        }

        HandCardInfo handCardInfo = theGameObject.GetComponent<HandCardInfo>();
        if (handCardInfo == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Clicking the selected unit's own hand card keeps the Aimer running; any other card stops
        // it but leaves it selected.
        if (aimer.GetIdentifierId() == handCardInfo.Id)
        {
            return;
        }

        aimer.Stop();
    }

    /// <summary>
    /// Hides the skill and summon windows, stops the Aimer and drops it.
    /// </summary>
    public void ActionTurn()
    {
        HideUIs();
        StopAimer();

        this.aimer = null;
    }

    public void DoAimer()
    {
        if (turnManager == null || aimer == null)
        {
            return;
        }

        // Restarts the current Aimer only during the local player's turn.
        if (turnManager.ActiveTeam != Identifier.Team.My)
        {
            return;
        }

        aimer.Do();
    }

    public int GetCurrentUnit()
    {
        if (aimer == null)
        {
            // Returns 0 when nothing is selected or the Aimer has no Identifier.
            return 0;
        }

        Identifier identifier = aimer.GetComponent<Identifier>();
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return 0;
        }

        return identifier.Id;
    }

    public void PositionCorrect()
    {
        // Raycasts only against the Selector and Unit layers, then takes the Identifier from the
        // hit object or a parent.
        GameObject result = GetGameObjectByInputRay(MonoSingleton<InputManager>.Instance.PositionByArray(0), Camera.main, (int)(Layer.Selector | Layer.Unit));
        if (result == null)
        {
            return;
        }

        Identifier identifier = result.GetComponentInParent<Identifier>();
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        if (identifier.TheKind != Identifier.Kind.Unit)
        {
            return;
        }

        // Types from Token01 up to but not including Grave are skipped by enum order, so their
        // positions are not corrected here.
        if ((int)identifier.TheType >= (int)Identifier.Type.Token01 && (int)identifier.TheType < (int)Identifier.Type.Grave )
        {
            return;
        }

        PositionCorrector positionCorrector = identifier.GetComponent<PositionCorrector>();
        if (positionCorrector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        positionCorrector.Do();
    }

    public void Clear()
    {
        // Drops the selection without stopping the Aimer, unlike ActionTurn.
        if (aimer != null)
        {
            aimer = null;
        }
    }

    private enum State
    {
        None,
        Active,
        Inactive
    }
}
