/*
 * Applies a server-confirmed summon: it creates or reuses the unit, restores its ability state,
 * updates mana, hand and UI for the side that summoned it, and plays effects and sounds. Init and
 * InitWnd resolve eleven dependencies once. Do reads the packet fields in a fixed order and then
 * calls the private helpers in sequence, passing the same Identifier and Ability through them.
 * Most helpers branch on the unit's team, so only that side's mana, hand, mark or card info
 * changes. The summoning team's leader also animates, and non-training summons by the local player
 * are reported to analytics.
 */
using UnityEngine;

public class ReceiveActionSummon : ReceiveAction
{
    /// <summary>
    /// Do tests only for Error, so any other value is handled as success.
    /// </summary>
    public enum SubType
    {
        Succeed,
        Error
    };

    GameWnd gameWnd;
    UserManager userManager;
    UnitManager unitManager;
    PlayLogger playLogger;
    EffectManager effectManager;
    MarkSelector markSelector;
    OpponentUnitRangeShower opponentUnitRangeShower;
    AIEntityManager aiEntityManager;
    UnitSafeCreateManager unitSafeCreateManager;
    StageManager stageManager;
    NetworkDelayManager networkDelayManager;

    public ReceiveActionSummon()
    {
    }

    /// <summary>
    /// Lookups stop at the first missing component and leave later fields null; Do then refuses
    /// every packet.
    /// </summary>
    public override void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");

        if (userManager == null)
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

        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");

        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");

        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        markSelector = MonoSingleton<UtilManager>.Instance.FindComponent<MarkSelector>("MarkSelector");

        if (markSelector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");

        if (opponentUnitRangeShower == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");

        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        unitSafeCreateManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitSafeCreateManager>("UnitSafeCreateManager");

        if (unitSafeCreateManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");

        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }

        networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");

        if (networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }
    }

    public override void InitWnd()
    {
        var notRecyclingWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        
        if (notRecyclingWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = notRecyclingWnd.FindChild(WndType.Game) as GameWnd;

        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        if (
            unitManager == null ||
            gameWnd == null ||
            playLogger == null ||
            effectManager == null ||
            userManager == null ||
            opponentUnitRangeShower == null ||
            aiEntityManager == null ||
            unitSafeCreateManager == null ||
            stageManager == null ||
            networkDelayManager == null
            )
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Complete is called before the sub-type is read, so the pending network delay is closed
        // even when the server reports an error.
        networkDelayManager.Complete();

        var sub = respond.PopInt();

        if (sub == (int)SubType.Error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        // Fields must be popped in this order: account, id, type, map index, mana. The map index
        // passes through MapIndexChanger.FakeMapIndex before any use.
        var account = respond.PopInt();
        var id = respond.PopInt();
        var type = respond.PopInt();
        var mapIndex = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
        var mana = respond.PopInt();
        // The unit is recorded with unitSafeCreateManager before it is found or created.
        unitSafeCreateManager.Add(id, account, type, mapIndex);

        // An id the unit manager already knows is placed with SummonUnit and keeps its identifier.
        // An unknown id creates a new unit of the sent type, so only a failed CreateUnit reaches
        // the null check below.
        var identifier = unitManager.Id.Find(id);

        if (identifier == null)
        {
            identifier = unitManager.CreateUnit((Identifier.Type)type, account, mapIndex, id);
        }
        else
        {
            unitManager.SummonUnit(id, mapIndex);
        }

        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        // The object is activated before its Ability and Skill are initialised and its Birth
        // component fires. The ability is fetched only afterwards.
        ActiveObject(identifier);
        InitAbilityAndSkill(identifier);
        ActionBirth(identifier.Id);
        effectManager.Create(Effect.Type.Summon, identifier.transform, null, true, true);

        Ability ability = unitManager.FindAbility(identifier.Id);

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // InitActing runs first, then the packet's mana overwrites CurrentMana. The mana helpers
        // below subtract this value, so it acts as the summon cost.
        ability.InitActing();
        ability.CurrentMana = mana;
        gameWnd.TheFieldUnitWnd.CreateLabel(identifier.Id, ability);
        gameWnd.TheFieldUnitWnd.SetAttackSprite(identifier.Id, ability.AttackRange);
        gameWnd.TheFieldUnitWnd.SetLabel(identifier.Id, ability.CurrentAttack, ability.CurrentHealth);
        gameWnd.TheFieldUnitWnd.SetPosition(identifier.Id, identifier.transform.position);
        // The hand count drops by one for either team.
        gameWnd.TheQuantityInfoWnd.MinusHand(identifier.TheTeam, 1);
        SetMyManaAndHandCard(identifier, ability);
        SetMySelectMark(identifier);
        SetOpponentMana(identifier, ability);
        SetOpponentCardInfo(identifier);
        opponentUnitRangeShower.Do(identifier);
        SetLeaderAnimation(identifier.TheTeam);
        aiEntityManager.RemoveHand(identifier.Id);
        aiEntityManager.Change(AIEntityManager.State.Receive);

        // Opponent units with attack above 5 trigger an extra announcement, but only under the
        // Korean language setting. The sound type is built by appending the current language value
        // to the SpeechAnnounce06 name and parsing it as a Sound.Type; Enum.Parse throws if no
        // such member exists.
        if (identifier.TheTeam == Identifier.Team.Opponent && ability.CurrentAttack > 5 &&
            MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type),
            Sound.Type.SpeechAnnounce06.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
        }

        MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameSummon);
        playLogger.LogSummon(identifier);
        GALog(identifier);
    }

    /// <summary>
    /// The pick event is skipped in training games, when the opponent account is negative, and for
    /// opponent units. Otherwise the unit type goes to GA and is added to the play logger's picks.
    /// </summary>
    void GALog(Identifier identifier)
    {
        if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            return;
        }

        if (userManager.OpponentAccount < 0)
        {
            return;
        }

        if (identifier.TheTeam != Identifier.Team.My)
        {
            return;
        }

        MonoSingleton<GA>.Instance.LogEvent("Play", "Pick", identifier.TheType.ToString(), 0);
        playLogger.AddPick(identifier.TheType);
    }

    void ActiveObject(Identifier identifier)
    {
        if (identifier == null)
        {
            return;
        }

        MonoSingleton<UtilManager>.Instance.SetActiveObject(identifier.transform, true);
    }

    /// <summary>
    /// Looks the unit up again by id. Units without a Birth component are skipped without logging.
    /// </summary>
    void ActionBirth(int id)
    {
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var identifier = unitManager.Id.Find(id);

        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        var birth = identifier.GetComponent<Birth>();

        if (birth == null)
        {
            return;
        }

        birth.Fire();
    }

    /// <summary>
    /// A missing Ability is logged, but a missing Skill is allowed. The skill window is shown for
    /// every unit that has an Ability.
    /// </summary>
    void InitAbilityAndSkill(Identifier identifier)
    {
        if (identifier == null || gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        Ability ability = identifier.GetComponent<Ability>();

        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        ability.Init();

        Skill skill = identifier.GetComponent<Skill>();

        if (skill != null)
        {
            skill.Init();
        }

        gameWnd.TheSkillWnd.ShowUI(identifier);
    }

    /// <summary>
    /// Local side only. It calls AddMana with the negated cost: for example, 7 mana and a cost of 3
    /// leaves 4. That value is shown in the my-mana label, the disable frame is refreshed, and the
    /// card leaves the hand window.
    /// </summary>
    void SetMyManaAndHandCard(Identifier identifier, Ability ability)
    {
        if (userManager == null || gameWnd == null || identifier == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheTeam != Identifier.Team.My)
        {
            return;
        }

        userManager.AddMana(identifier.Account, -ability.CurrentMana);
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyMana, userManager.GetMana(identifier.Account).ToString());
        gameWnd.TheDisableFrameWnd.UpdateMana();
        gameWnd.TheHandCardWnd.RemoveUnit(identifier.Id);
    }

    /// <summary>
    /// Opponent side only. The new value is computed here and written with SetMana: for example, 5
    /// mana minus a cost of 2 stores 3 and shows "3" in the opponent mana label.
    /// </summary>
    void SetOpponentMana(Identifier identifier, Ability ability)
    {
        if (userManager == null || gameWnd == null || identifier == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheTeam != Identifier.Team.Opponent)
        {
            return;
        }

        var mana = userManager.GetMana(identifier.Account) - ability.CurrentMana;
        userManager.SetMana(identifier.Account, mana);
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentMana, mana.ToString());
    }

    void SetOpponentCardInfo(Identifier identifier)
    {
        if (gameWnd == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheTeam != Identifier.Team.Opponent)
        {
            return;
        }

        gameWnd.TheOpponentCardInfoWnd.LoadCards(identifier);
    }

    /// <summary>
    /// Only the local player's summon gets the MarkUnitSelected mark.
    /// </summary>
    void SetMySelectMark(Identifier identifier)
    {
        if (markSelector == null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        if (identifier.TheTeam != Identifier.Team.My)
        {
            return;
        }

        markSelector.Select(Identifier.Type.MarkUnitSelected, identifier);
    }

    // LeaderManBeginner Animation
    void SetLeaderAnimation(Identifier.Team team)
    {
        // Do passes the summoned unit's team, so that side's leader plays Extra03, the
        // LeaderManBeginnerSummon effect and its skill-fire sound. Missing managers return without
        // logging, while a missing leader, animator or ability is logged.
        if (unitManager == null || effectManager == null)
        {
            return;
        }

        var mapIndex = MapManager.GetLeaderMapIndex(team);
        var identifier = unitManager.MapIndex.Find(mapIndex);

        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        var animatorUnit = identifier.GetComponent<AnimatorUnit>();
        
        if (animatorUnit == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        animatorUnit.SetAnimation(AnimatorUnit.Parameter.Extra03);
        effectManager.Create(Effect.Type.LeaderManBeginnerSummon, identifier.transform, null, true, true);

        Ability ability = identifier.GetComponent<Ability>();
        
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundSkillFire());
    }
}
