/*
 * Provides the shared base for one scripted turn of the training tutorial. Init resolves the game
 * windows and managers, builds one control per action kind, and then calls the subclass hook
 * OnInit; Reset and Update only forward to their hooks. Subclasses drive the tutorial through the
 * protected helpers, which fire controls with queued arguments, send packets, block input and
 * spawn notice and card widgets. FireControlMove stores the unit it found in the identifier field,
 * and FireControlAttack and FireControlSkill act on that stored unit, so a move must come first.
 * Every helper returns quietly when a reference it needs is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TrainingTurn
{
    /// <summary>
    /// Unit last found by FireControlMove. The Attack and Skill controls are fired for this unit,
    /// and they do nothing while it is null.
    /// </summary>
    protected Identifier identifier;
    protected GameWnd gameWnd;
    protected TurnCompleteWnd turnCompleteWnd;
    protected TrainingManager trainingManager;
    protected UnitManager unitManager;
    protected Selector selector;
    protected DrawCardWnd drawCardWnd;
    protected AIEntityManager aiEntityManager;
    protected AtlasManager atlasManager;
    protected MapManager mapManager;
    /// <summary>
    /// Holds the tween added by the latest CreateCard call that has useTween set; each such call
    /// replaces it.
    /// </summary>
    protected TweenPosition tweenPosition;
    protected SendActionManager sendActionManager;
    /// <summary>
    /// Holds one control per action kind, filled by AddControls. Each Fire helper looks up its
    /// control here and returns if the key is absent.
    /// </summary>
    protected Dictionary<TrainingControl.Type, TrainingControl> controls = new Dictionary<TrainingControl.Type, TrainingControl>();

    /// <summary>
    /// Scale applied to every card that CreateCard builds, so cards show at 0.7 of their prefab
    /// size.
    /// </summary>
    private const float ReduceRate = 0.7f;

    protected TrainingTurn()
    {
    }

    /// <summary>
    /// Each lookup stops the method at the first missing object and logs its own code, from 1 for
    /// the top window up to 11 for the map manager, so the log shows which step failed. A stop
    /// leaves the later fields null and skips building controls and calling OnInit; the helpers
    /// then return early instead of acting.
    /// </summary>
    public void Init()
    {
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)1);
            return;
        }
       
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)2);
            return;
        }

        drawCardWnd = gameWnd.TheHandCardWnd.FindChild(WndType.DrawCard) as DrawCardWnd;
        if (drawCardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)3);
            return;
        }

        turnCompleteWnd = gameWnd.TheDisableFrameWnd.FindChild(WndType.TurnComplete) as TurnCompleteWnd;
        if (turnCompleteWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)4);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)5);
            return;
        }

        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)6);
            return;
        }

        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)7);
            return;
        }

        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)8);
            return;
        }

        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)9);
            return;
        }

        atlasManager = MonoSingleton<UtilManager>.Instance.FindComponent<AtlasManager>("AtlasManager");
        if (atlasManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)10);
            return;
        }

        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog((byte)11);
            return;
        }

        // Controls are built and initialised only after every reference was found, and OnInit runs
        // last so subclasses can rely on both.
        AddControls();
        InitControls();
        OnInit();
    }

    private void AddControls()
    {
        // Clearing first keeps a second Init from throwing on duplicate keys in Dictionary.Add.
        controls.Clear();
        controls.Add(TrainingControl.Type.Summon, new TrainingControlSummon());
        controls.Add(TrainingControl.Type.Move, new TrainingControlMove());
        controls.Add(TrainingControl.Type.Attack, new TrainingControlAttack());
        controls.Add(TrainingControl.Type.Skill, new TrainingControlSkill());
        controls.Add(TrainingControl.Type.Magic, new TrainingControlMagic());
    }

    private void InitControls()
    {
        foreach (KeyValuePair<TrainingControl.Type, TrainingControl> item in controls)
        {
            item.Value.Init();
        }
    }

    protected abstract void OnInit();

    public void Reset()
    {
        OnReset();
    }

    protected abstract void OnReset();

    public void Update()
    {
        OnUpdate();
    }

    protected abstract void OnUpdate();

    /// <summary>
    /// Disables the turn-complete button and passes Identifier.Type.None with false to the hand
    /// card window, leaving the player no click on either. Nothing changes if one of the windows is
    /// missing.
    /// </summary>
    protected void BlockAllClick()
    {
        if (gameWnd == null || turnCompleteWnd == null || gameWnd.TheHandCardWnd == null)
        {
            return;
        }

        turnCompleteWnd.SetEnableButton(false);
        gameWnd.TheHandCardWnd.SetEnableCard(Identifier.Type.None, false);
    }

    protected bool IsExistUI()
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return false;
        }

        return gameWnd.TheGameTrainingTutorialWnd.IsExistUI();
    }

    /// <summary>
    /// Queues the unit id and then the target before sending, so the packet carries them in that
    /// order. Without a send manager it only logs.
    /// </summary>
    protected void Send(int id, int target, ClientPacketID packetId)
    {
        if (sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        sendActionManager.AddArgument(id);
        sendActionManager.AddArgument(target);
        sendActionManager.Do(packetId);
    }

    /// <summary>
    /// Destroys the object once its scale tween's duration in seconds has passed. An object without
    /// a TweenScale is left alone.
    /// </summary>
    protected void DestroyTweenEnd(GameObject theGameObject)
    {
        if (theGameObject == null)
        {
            return;
        }

        TweenScale tweenScale = theGameObject.GetComponent<TweenScale>();
        if (tweenScale == null)
        {
            return;
        }

        Object.Destroy(theGameObject, tweenScale.duration);
    }

    /// <summary>
    /// Queues the map index and then the unit type on the summon control, and then fires it.
    /// </summary>
    protected void FireControlSummon(int mapIndex, Identifier.Type type)
    {
        if (unitManager == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Summon))
        {
            return;
        }

        controls[TrainingControl.Type.Summon].AddArgument(mapIndex);
        controls[TrainingControl.Type.Summon].AddArgument(type);
        controls[TrainingControl.Type.Summon].Fire();
    }

    /// <summary>
    /// Looks up the unit standing on mapIndex. If no unit is there, nothing fires and the stored
    /// unit keeps its old value. Otherwise that unit becomes the stored identifier for later attack
    /// and skill calls, and the move control gets the target index, the unit and the explanation
    /// flag, in that order.
    /// </summary>
    protected void FireControlMove(int mapIndex, int mapIndexTarget, bool explanation)
    {
        if (unitManager == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Move))
        {
            return;
        }

        Identifier identifier = unitManager.MapIndex.Find(mapIndex);
        if (identifier == null)
        {
            return;
        }

        this.identifier = identifier;

        controls[TrainingControl.Type.Move].AddArgument(mapIndexTarget);
        controls[TrainingControl.Type.Move].AddArgument(identifier);
        controls[TrainingControl.Type.Move].AddArgument(explanation);
        controls[TrainingControl.Type.Move].Fire();
    }

    /// <summary>
    /// Acts for the unit stored by the last successful FireControlMove, with mapIndex as the attack
    /// target.
    /// </summary>
    protected void FireControlAttack(int mapIndex)
    {
        if (identifier == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Attack))
        {
            return;
        }

        controls[TrainingControl.Type.Attack].AddArgument(mapIndex);
        controls[TrainingControl.Type.Attack].AddArgument(identifier);
        controls[TrainingControl.Type.Attack].Fire();
    }

    /// <summary>
    /// Works like FireControlAttack but fires the skill control for the stored unit.
    /// </summary>
    protected void FireControlSkill(int mapIndex)
    {
        if (identifier == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Skill))
        {
            return;
        }

        controls[TrainingControl.Type.Skill].AddArgument(mapIndex);
        controls[TrainingControl.Type.Skill].AddArgument(identifier);
        controls[TrainingControl.Type.Skill].Fire();
    }

    /// <summary>
    /// Queues the map index and the spell's type on the magic control, and then fires it.
    /// </summary>
    protected void FireControlMagic(int mapIndex, Identifier.Type type)
    {
        if (unitManager == null)
        {
            return;
        }

        if (!controls.ContainsKey(TrainingControl.Type.Magic))
        {
            return;
        }

        controls[TrainingControl.Type.Magic].AddArgument(mapIndex);
        controls[TrainingControl.Type.Magic].AddArgument(type);
        controls[TrainingControl.Type.Magic].Fire();
    }

    /// <summary>
    /// Finds a UILabel named childName under parent and fills it with the text for textType. A
    /// missing label is skipped.
    /// </summary>
    protected void SetLabel(string childName, Transform parent, TextType textType)
    {
        UILabel uiLabel = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(childName, parent);
        if (uiLabel == null)
        {
            return;
        }

        uiLabel.text = MonoSingleton<TextManager>.Instance.GetValue(textType);
    }

    /// <summary>
    /// Spawns a notice widget at thePosition with the text for theTextType. With destroyTweenEnd
    /// set, the notice removes itself when its scale tween ends; otherwise the TweenScale is
    /// removed, so the notice stays until the caller destroys it. Returns null if the window, the
    /// object or its label is missing.
    /// </summary>
    protected GameObject CreateNotice(TextType theTextType, Vector2 thePosition, bool destroyTweenEnd)
    {
        if (gameWnd == null)
        {
            return null;
        }

        GameObject go = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.Notice);
        if (go == null)
        {
            return null;
        }

        go.transform.localPosition = thePosition;
        UILabel uiLabel = go.GetComponentInChildren<UILabel>();
        if (uiLabel == null)
        {
            return null;
        }

        uiLabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
        if (destroyTweenEnd)
        {
            DestroyTweenEnd(go);
        }
        else
        {
            Object.Destroy(go.GetComponent<TweenScale>());
        }

        return go;
    }

    /// <summary>
    /// Spawns a card widget at thePosition at 0.7 scale and loads theType into it, with 1 as the
    /// second Load argument. With useTween set, a TweenPosition is added that runs from (1000, 80)
    /// to (400, 100) over 0.4 seconds, and it is kept in tweenPosition.
    /// </summary>
    protected void CreateCard(Identifier.Type theType, Vector2 thePosition, bool useTween)
    {
        if (gameWnd == null)
        {
            return;
        }

        GameObject theGameObject = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.CardItem);
        if (theGameObject == null)
        {
            return;
        }

        theGameObject.transform.localPosition = thePosition;
        theGameObject.transform.localScale = Vector3.one * ReduceRate;

        CardItem cardItem = theGameObject.GetComponent<CardItem>();
        if (cardItem == null)
        {
            return;
        }

        cardItem.Init();
        cardItem.Load(theType, 1);

        if (!useTween)
        {
            return;
        }

        tweenPosition = cardItem.gameObject.AddComponent<TweenPosition>();
        if (tweenPosition == null)
        {
            return;
        }

        tweenPosition.from = new Vector2(1000.0f, 80.0f);
        tweenPosition.to = new Vector2(400.0f, 100.0f);
        tweenPosition.duration = 0.4f;
    }
}
