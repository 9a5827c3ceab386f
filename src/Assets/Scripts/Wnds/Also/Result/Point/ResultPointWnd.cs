/*
 * Shows the end-of-game point result, where rank-point, experience, gold and gem gains are
 * animated by gauge and counting-label components. OnInit finds the managers and child objects and
 * fills three dictionaries keyed by the enums below. SetResultInfo must be called next: it copies
 * the result, sets up the level, wealth and rank display, and rewinds the slide-in tween. OnShow
 * plays the tween forward, and the tween's finish callback, StartGaugeUpdater, starts every gauge
 * and label updater. Each frame, CheckGaugeUpdaterState watches the gauges: on a type change it
 * refreshes the display, adds tier effects and resumes the gauge, and on completion it stops the
 * gauge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultPointWnd : Wnd
{
    private const string SpriteNameGauge = "SpriteGauge";

    /// <summary>
    /// Member names double as child object names: AddSprite and AddGaugeUpdater look children up by
    /// type.ToString(), so renaming a member breaks that lookup.
    /// </summary>
    private enum Sprite
    {
        SpriteType,
        SpriteTier,
        SpriteRankGauge,
        SpriteExpGauge,
        SpriteGold,
        SpriteGem,
        SpriteRank,
    }

    /// <summary>
    /// LabelRankPoint, LabelExp, LabelGem and LabelGold are also looked up by name as child objects
    /// in AddLabelUpdaters, so their names must match the scene objects.
    /// </summary>
    private enum Label
    {
        LabelRankPoint,
        LabelRankPointUp,
        LabelRankPointDown,
        LabelExp,
        LabelExpUp,
        LabelLevel,
        LabelLevelUp,
        LabelGold,
        LabelGetGold,
        LabelGem,
        LabelGetGem,
    }

    private UIPanel panel;
    private TweenPosition tweenPosition;
    private Transform transformGold;
    private Transform transformGem;
    private Dictionary<Sprite, UISprite> sprites = new Dictionary<Sprite, UISprite>();
    private Dictionary<Sprite, GaugeUpdater> gaugeUpdaters = new Dictionary<Sprite, GaugeUpdater>();
    private Dictionary<Label, ResultLabelUpdater> labelUpdaters = new Dictionary<Label, ResultLabelUpdater>();
    /// <summary>
    /// The window's own copy of the result. SetResultInfo fills it, and the frame loop,
    /// StartGaugeUpdater, PlayPositionMoveEvent and CheckGap read it later; OnHide clears it.
    /// </summary>
    private ResultInfo resultInfo = new ResultInfo();
    private RankUISetter rankUISetter = new RankUISetter();
    private RankUpDownEvent rankUpDownEvent = new RankUpDownEvent();
    private LabelManager<Label> labelManager = new LabelManager<Label>();
    private EffectManager effectManager;
    /// <summary>
    /// Win-streak effect created when the experience gauge changes type; PlayPositionMoveEvent
    /// destroys it once the move event plays.
    /// </summary>
    private Effect effectStreak;
    private UserManager userManager;
    /// <summary>
    /// Local position for the gold group when gold and gem are both shown; SetWealth applies it.
    /// </summary>
    private Vector3 positionGold = new Vector3(298.0f, 100.0f);

    public override void SetType()
    {
        wndType = WndType.ResultPoint;
    }

    /// <summary>
    /// Each failed lookup logs its own code and returns early, which leaves later fields unset and
    /// the dictionaries empty. SetResultInfo and CheckGaugeUpdaterState then only log.
    /// </summary>
    protected override void OnInit()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if(null == userManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        panel = GetComponentInChildren<UIPanel>();
        if(null == panel)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        tweenPosition = panel.GetComponent<TweenPosition>();
        if(null == tweenPosition)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        // The tween's finish is routed to StartGaugeUpdater by method name, so counting starts
        // only after the panel has slid in. Renaming that method silently breaks the callback.
        tweenPosition.eventReceiver = gameObject;
        tweenPosition.callWhenFinished = "StartGaugeUpdater";

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if(null == effectManager)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        rankUpDownEvent.Init(transform);
        rankUISetter.Init();

        labelManager.AttachDifferentChild(panel.transform);

        transformGem = panel.transform.FindChild("Gem");
        if(null == transformGem)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        transformGold = panel.transform.FindChild("Gold");
        if(null == transformGold)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        // Gem and Gold must be found first, because their transforms are used here and again by
        // the label-updater and sprite lookups below.
        labelManager.AttachDifferentChild(transformGem);
        labelManager.AttachDifferentChild(transformGold);

        // These steps must come after the child lookups above, because they read panel,
        // transformGem and transformGold.
        InitUILabelSetter();
        SetGaugeUpdater();
        SetLabelUpdater();
        SetSprite();
    }

    protected override void InitUILabelSetter()
    {
        uiLabelSetter.Init(transform);
        uiLabelSetter.AddLabelPathAndTextType("PanelRankUp/LabelRankUpNotice/LabelCongraturation", TextType.ResultPointWnd_InitUILabelSetter01);
        uiLabelSetter.AddLabelPathAndTextType("Panel/Gold/LabelGetGold", TextType.ResultPointWnd_InitUILabelSetter02);
        uiLabelSetter.AddLabelPathAndTextType("Panel/Gem/LabelGetGem", TextType.ResultPointWnd_InitUILabelSetter03);
        uiLabelSetter.AddLabelPathAndTextType("Panel/LabelLevelUp", TextType.ResultPointWnd_InitUILabelSetter04);
        uiLabelSetter.SetUILabelText();
    }

    private void SetGaugeUpdater()
    {
        // Clearing first stops Dictionary.Add from throwing on a duplicate key if setup runs
        // again.
        gaugeUpdaters.Clear();
        AddGaugeUpdater(Sprite.SpriteRankGauge, panel.transform);
        AddGaugeUpdater(Sprite.SpriteExpGauge, panel.transform);
    }

    /// <summary>
    /// A missing child is logged and skipped, so its key stays absent; every caller checks
    /// ContainsKey before indexing.
    /// </summary>
    private void AddGaugeUpdater(Sprite type, Transform theTransform)
    {
        GaugeUpdater gaugeUpdater = MonoSingleton<UtilManager>.Instance.GetChild<GaugeUpdater>(type.ToString(), theTransform);
        if(null == gaugeUpdater)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        gaugeUpdater.Init();
        gaugeUpdaters.Add(type, gaugeUpdater);
    }

    private void SetLabelUpdater()
    {
        labelUpdaters.Clear();
        AddLabelUpdaters(Label.LabelRankPoint, panel.transform);
        AddLabelUpdaters(Label.LabelExp, panel.transform);
        AddLabelUpdaters(Label.LabelGem, transformGem);
        AddLabelUpdaters(Label.LabelGold, transformGold);        
    }

    private void AddLabelUpdaters(Label type, Transform theTransform)
    {
        ResultLabelUpdater labelUpdater = MonoSingleton<UtilManager>.Instance.GetChild<ResultLabelUpdater>(type.ToString(), theTransform);
        if(null == labelUpdater)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        labelUpdater.Init();
        labelUpdaters.Add(type, labelUpdater);
    }    

    /// <summary>
    /// SpriteExpGauge is not registered as a sprite, so only the rank gauge's sprite is toggled by
    /// SetActiveRankSprite.
    /// </summary>
    private void SetSprite()
    {
        sprites.Clear();        
        AddSprite(Sprite.SpriteType, panel.transform);        
        AddSprite(Sprite.SpriteTier, panel.transform);        
        AddSprite(Sprite.SpriteRankGauge, panel.transform);        
        AddSprite(Sprite.SpriteRank, panel.transform);   
        AddSprite(Sprite.SpriteGem, transformGem);
        AddSprite(Sprite.SpriteGold, transformGold);
    }

    private void AddSprite(Sprite type, Transform theTransform)
    {
        UISprite sprite = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(type.ToString(), theTransform);
        if(null == sprite)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        sprites.Add(type, sprite);
    }

    protected override void OnUpdate()
    {
        CheckGaugeUpdaterState();
        rankUpDownEvent.OnUpdate();
    }

    /// <summary>
    /// Runs every frame. If a required sprite or gauge is missing, it logs on every frame and
    /// returns.
    /// </summary>
    private void CheckGaugeUpdaterState()
    {
        if(!sprites.ContainsKey(Sprite.SpriteType) ||
           !sprites.ContainsKey(Sprite.SpriteTier) ||
           !gaugeUpdaters.ContainsKey(Sprite.SpriteRankGauge) ||
           !gaugeUpdaters.ContainsKey(Sprite.SpriteExpGauge))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        foreach(var item in gaugeUpdaters)
        {
            // In TypeChange, the rank gauge switches the type and tier sprites to the final result
            // type. The experience gauge shows the account's current level and reveals the
            // level-up label with a streak effect. After either, Play is called on that gauge.
            if(GaugeUpdater.State.TypeChange == item.Value.TheState)
            {
                if(Sprite.SpriteRankGauge == item.Key)
                {
                    rankUISetter.Do((Rank.Type)resultInfo.TheType, sprites[Sprite.SpriteType], sprites[Sprite.SpriteTier]);
                }
                else if(Sprite.SpriteExpGauge == item.Key)
                {
                    // The level now comes straight from the account instead of the lowered value
                    // SetLevel showed. For example, the label jumps from 10 to 12 when GapLevel is
                    // 2.
                    labelManager.SetLabel(Label.LabelLevel, userManager.Level.Level(userManager.MyAccount).ToString());
                    UILabel theLabel = labelManager.GetUILabel(Label.LabelLevelUp);
                    if(null == theLabel)
                    {
                        // Returning here skips AddTierEffect, Play and any remaining gauges for
                        // this frame.
                        return;
                    }
                    theLabel.gameObject.SetActive(true);
                    effectStreak = effectManager.Create(Effect.Type.UIGameResultWinStreak, theLabel.transform);
                }
                // This runs for either gauge, so a type change on each gauge plays the rank sound
                // and tier effect again whenever GapType is non-zero.
                AddTierEffect();
                item.Value.Play();
            }
            else if(GaugeUpdater.State.Complete == item.Value.TheState)
            {
                // Stop is called on every frame in which a gauge reports Complete.
                item.Value.Stop();
            }            
        }
    }

    /// <summary>
    /// The sign of GapType picks the outcome. GapType 1 plays the sound and the tier-up effect; -1
    /// plays the sound, the tier-down effect and the rank notice; 0 does nothing.
    /// </summary>
    private void AddTierEffect()
    {
        if(!sprites.ContainsKey(Sprite.SpriteTier))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if(0 != resultInfo.GapType)
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultRank, 0);
        }

        if(0 < resultInfo.GapType)
        {
            effectManager.Create(Effect.Type.UIGameResultTierUp, sprites[Sprite.SpriteTier].transform);
        }
        else if(0 > resultInfo.GapType)
        {
            effectManager.Create(Effect.Type.UIGameResultTierDown, sprites[Sprite.SpriteTier].transform);
            rankUpDownEvent.SetLabelRankNotice(resultInfo.GapType, (Rank.Type)resultInfo.TheType);
        }
    }

    protected override void OnShow()
    {
        tweenPosition.PlayForward();
    }

    /// <summary>
    /// Clears the stored result and the rank event, and hides the level-up label so it starts
    /// hidden the next time the window is shown.
    /// </summary>
    protected override void OnHide()
    {
        if(null == resultInfo || null == rankUpDownEvent)
        {
            return;
        }
        resultInfo.Clear();
        rankUpDownEvent.Clear();
        labelManager.SetActive(Label.LabelLevelUp, false);
    }

    /// <summary>
    /// Called by name from the tween's finish callback set in OnInit. The counting sound plays only
    /// when experience or rank points changed, but all updaters are played either way.
    /// </summary>
    private void StartGaugeUpdater()
    {
        if(null == resultInfo)
        {
            return;
        }
        if(0 != resultInfo.GapExp || 0 != resultInfo.GapPoint)
        {
            MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameResultNumber, 0);
        }
        foreach(var item in gaugeUpdaters)
        {
            item.Value.Play();
        }
        foreach(var item in labelUpdaters)
        {
            item.Value.Play();
        }
    }

    /// <summary>
    /// Every dictionary entry that SetLevel, SetWealth and SetRank index is checked first, so their
    /// indexers cannot throw; if any is missing, nothing is stored.
    /// </summary>
    public void SetResultInfo(ResultInfo theResultInfo)
    {
        if( null == userManager ||
            null == tweenPosition ||
            !labelUpdaters.ContainsKey(Label.LabelRankPoint) ||
            !labelUpdaters.ContainsKey(Label.LabelExp) ||
            !labelUpdaters.ContainsKey(Label.LabelGold) ||
            !labelUpdaters.ContainsKey(Label.LabelGem) ||
            !gaugeUpdaters.ContainsKey(Sprite.SpriteRankGauge) ||
            !gaugeUpdaters.ContainsKey(Sprite.SpriteExpGauge) ||
            !sprites.ContainsKey(Sprite.SpriteType) ||
            !sprites.ContainsKey(Sprite.SpriteTier) ||
            !sprites.ContainsKey(Sprite.SpriteRankGauge) ||
            !sprites.ContainsKey(Sprite.SpriteRank) ||
            !sprites.ContainsKey(Sprite.SpriteGold) ||
            !sprites.ContainsKey(Sprite.SpriteGem))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The copy must be stored before SetRank, because SetRank tests resultInfo.GapPoint rather
        // than its argument.
        resultInfo.Set(theResultInfo);
        SetLevel(theResultInfo);
        SetWealth(theResultInfo);
        SetRank(theResultInfo);
        // Rewinds the tween so that OnShow plays the slide from its start toward the target
        // SetRank just chose.
        tweenPosition.ResetToBeginning();
    }

    private void SetLevel(ResultInfo theResultInfo)
    {
        gaugeUpdaters[Sprite.SpriteExpGauge].SetInfo(theResultInfo.GapExp, theResultInfo.GapLevel, PlayerInfoWnd.GaugeType.Level);
        // Shows the level before the game: with account level 12 and GapLevel 2 it shows 10, until
        // the experience gauge's TypeChange sets it to 12.
        labelManager.SetLabel(Label.LabelLevel, (userManager.Level.Level(userManager.MyAccount) - theResultInfo.GapLevel).ToString());
        labelUpdaters[Label.LabelExp].SetInfo(theResultInfo.GapExp);
    }

    private void SetWealth(ResultInfo theResultInfo)
    {
        // Convert.ToBoolean is true for any non-zero gap, so a gold gain of 50 shows the gold
        // group and a gain of 0 hides it.
        bool isSetGold = Convert.ToBoolean(theResultInfo.GapGold);
        bool isSetGem = Convert.ToBoolean(theResultInfo.GapGem);

        sprites[Sprite.SpriteGold].gameObject.SetActive(isSetGold);
        labelManager.SetActive(Label.LabelGold, isSetGold);
        labelManager.SetActive(Label.LabelGetGold, isSetGold);

        sprites[Sprite.SpriteGem].gameObject.SetActive(isSetGem);
        labelManager.SetActive(Label.LabelGem, isSetGem);
        labelManager.SetActive(Label.LabelGetGem, isSetGem);

        labelUpdaters[Label.LabelGem].SetInfo(theResultInfo.GapGem);
        labelUpdaters[Label.LabelGold].SetInfo(theResultInfo.GapGold);

        // With both shown, gold moves to positionGold; with gold only, it takes the gem group's
        // place. When gold is hidden, its position is left unchanged.
        if(true == isSetGold && true == isSetGem)
        {
            transformGold.localPosition = positionGold;
        }
        else if(true == isSetGold && false == isSetGem)
        {
            transformGold.localPosition = transformGem.localPosition;
        }
    }

    private void SetRank(ResultInfo theResultInfo)
    {
        // With no rank-point change, the whole rank block is hidden and the tween target moves to
        // x -100 instead of 0.
        if(0 == resultInfo.GapPoint)
        {
            SetActiveRankSprite(false);
            tweenPosition.to = new Vector3(-100.0f, 0.0f);
            return;
        }

        SetActiveRankSprite(true);
        tweenPosition.to = Vector3.zero;
        gaugeUpdaters[Sprite.SpriteRankGauge].SetInfo(theResultInfo.GapPoint, theResultInfo.GapType, PlayerInfoWnd.GaugeType.Rank);
        // The label counts the absolute value and the up/down labels show the direction. For
        // example, GapPoint -15 counts 15.
        labelUpdaters[Label.LabelRankPoint].SetInfo(Math.Abs((int)theResultInfo.GapPoint));
        // The sprites start at the previous rank type; CheckGaugeUpdaterState switches them to
        // TheType when the rank gauge changes type.
        rankUISetter.Do((Rank.Type)theResultInfo.ThePreType, sprites[Sprite.SpriteType], sprites[Sprite.SpriteTier]);
        
        // The losing player gets the down label, and the rank-point label copies its colour;
        // everyone else gets the up label and white text.
        if(theResultInfo.DefeatAccount == userManager.MyAccount)
        {
            labelManager.SetActive(Label.LabelRankPointUp, false);
            labelManager.SetActive(Label.LabelRankPointDown, true);
            labelManager.SetLabelColor(Label.LabelRankPoint, labelManager.GetUILabel(Label.LabelRankPointDown).color);
        }
        else
        {
            labelManager.SetActive(Label.LabelRankPointUp, true);
            labelManager.SetActive(Label.LabelRankPointDown, false);
            labelManager.SetLabelColor(Label.LabelRankPoint, Color.white);
        }
    }

    private void SetActiveRankSprite(bool active)
    {        
        sprites[Sprite.SpriteRank].gameObject.SetActive(active);
        sprites[Sprite.SpriteRankGauge].gameObject.SetActive(active);
        sprites[Sprite.SpriteTier].gameObject.SetActive(active);
        sprites[Sprite.SpriteType].gameObject.SetActive(active);
        labelManager.SetActive(Label.LabelRankPoint, active);
        labelManager.SetActive(Label.LabelRankPointUp, active);
        labelManager.SetActive(Label.LabelRankPointDown, active);
    }

    /// <summary>
    /// Returns what rankUpDownEvent reports. When the event plays, the win-streak effect is also
    /// destroyed.
    /// </summary>
    public bool PlayPositionMoveEvent()
    {
        if(null == rankUpDownEvent)
        {   
            return false;
        }
        bool isPlay = rankUpDownEvent.PlayPositionMoveEvent(resultInfo);
        if(true == isPlay && null != effectStreak)
        {
            GameObject.Destroy(effectStreak.gameObject);
        }
        return isPlay;
    }

    /// <summary>
    /// 처리할 사항이 있다면 true를 반환하고, 없다면 false를 반환함
    /// </summary>
    public bool CheckGap()
    {
        // Reads the stored copy, so the result is meaningful only after SetResultInfo. A gold-only
        // gain, such as GapGold 30 with every other gap at 0, still returns true.
        if(0 == resultInfo.GapExp && 0 == resultInfo.GapGem && 0 == resultInfo.GapGold && 0 == resultInfo.GapPoint)
        {
            return false;
        }
        return true;
    }
}
