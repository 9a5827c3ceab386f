/*
 * Applies the server's result for a magic card on the client. Init and InitWnd cache managers and
 * the game window. Do then reads a fixed run of ints (sub type, account, unit id, unit type, two
 * map indexes, mana), finds or creates the casting unit, attaches up to two target units and fires
 * the magic. After firing it updates the hand and grave counters, plays sounds, sets mana and the
 * hand-card or opponent-card UI by team, switches the AI to Receive and writes play and analytics
 * logs. Each helper checks for nulls itself and returns early for the team it does not handle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionMagic : ReceiveAction
{
    private GameWnd   gameWnd;

    private UserManager           userManager;
    private UnitManager           unitManager;
    private PlayLogger            playLogger;
    private MapManager            mapManager;
    private RespawnManager        respawnManager;
    private AIEntityManager       aiEntityManager;
    private StageManager          stageManager;
    private NetworkDelayManager   networkDelayManager;


    /// <summary>
    /// The first int of the packet; by enum order Succeed is 0 and Error is 1, and only Error stops
    /// processing.
    /// </summary>
    public enum SubType
    {
        Succeed,
        Error,
    }

    public ReceiveActionMagic()
    {
    }

    /// <summary>
    /// Lookups run in order and stop at the first missing component, leaving every later field
    /// null; the number passed to ErrorLog tells which lookup failed.
    /// </summary>
    public override void Init()
    {
        userManager  = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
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

        mapManager  = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        respawnManager = MonoSingleton<UtilManager>.Instance.FindComponent<RespawnManager>("RespawnManager");
        if (respawnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }

        aiEntityManager = MonoSingleton<UtilManager>.Instance.FindComponent<AIEntityManager>("AIEntityManager");
        if (aiEntityManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        stageManager  = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }

        networkDelayManager = MonoSingleton<UtilManager>.Instance.FindComponent<NetworkDelayManager>("NetworkDelayManager");
        if (networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
    }

    public override void InitWnd()
    {
        TopWnd topWnd  = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
    }

    public override void Do(SP2Packet respond)
    {
        // mapManager and respawnManager are not checked here; FindIdentifier and CheckRespawn
        // check them themselves and return null or log.
        if (unitManager == null || playLogger == null || userManager == null ||
            gameWnd == null || aiEntityManager == null ||
            stageManager == null || networkDelayManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        // Runs before the sub type is read, so it also runs for an Error reply.
        networkDelayManager.Complete();
        
        int subType         = respond.PopInt();

        // On Error only the sub type has been read, and none of the unit, mana or UI state
        // changes.
        if (subType == (int)SubType.Error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        int account         = respond.PopInt();
        int id              = respond.PopInt();
        Identifier.Type type = (Identifier.Type)respond.PopInt();

        // Both raw indexes are converted by FakeMapIndex before any use, and a converted value of
        // -1 is skipped in the target loop below.
        int mapIndex1       = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
        int mapIndex2       = MonoSingleton<MapIndexChanger>.Instance.FakeMapIndex(respond.PopInt());
                        
        int mana            = respond.PopInt();

        List<int> mapIndexes = new List<int>();
        mapIndexes.Add(mapIndex1);
        mapIndexes.Add(mapIndex2);

        // Create.
        Identifier identifier = unitManager.Id.Find(id);
        if (identifier == null)
        {
            // No unit with this id exists yet, so one is made from the packet's type and account
            // on the next inactive map indexer; an existing unit is instead put into the Field
            // state.
            identifier = unitManager.CreateUnit(type, account, unitManager.GetNextInactiveMapIndexer(), id);
        }
        else
        {
            identifier.TheState = Identifier.State.Field;
        }
        // Catches CreateUnit returning null; the else branch cannot reach this.
        if (identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }

        Magic magic = identifier.GetComponent<Magic>();
        if (magic == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }

        // Targets are added in packet order. For example, indexes (12, -1) add only the unit found
        // at 12. If a non -1 index finds no unit, Do returns before Fire, but the unit has already
        // been created or set to Field and any earlier target is already added.
        foreach (int mapIndex in mapIndexes)
        {
            if (mapIndex == -1)
            {
                continue;
            }

            Identifier targetIdentifier = FindIdentifier(mapIndex);
            if (targetIdentifier == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog(5);
                return;
            }
            magic.AddArgument(targetIdentifier);
        }

        // Fire!
        magic.Fire();

        // Runs after Fire and before mana is set; the first cast of an id registers it, and later
        // casts only lower the hand count.
        CheckRespawn(identifier);

        Ability ability = identifier.GetComponent<Ability>();
        if (ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }

        MonoSingleton<SoundManager>.Instance.Play(ability.GetSoundMagicFire());

        // Mana
        ability.CurrentMana = mana;

        // My mana & card info.
        SetMyManaAndHandCard(identifier, ability);

        // Opponent mana & card info.
        SetOpponentMana(identifier, ability);
        SetOpponentCardInfo(identifier);

        // AI
        aiEntityManager.RemoveHand(id);

        aiEntityManager.Change(AIEntityManager.State.Receive);

	    // Sound
	    if (identifier.TheTeam == Identifier.Team.Opponent && MonoSingleton<TextManager>.Instance.TheLanguageType == TextManager.LanguageType.Korean)
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), Sound.Type.SpeechAnnounce07.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage));
        }

        // Log
        playLogger.LogMagic(identifier, mapIndex1, mapIndex2);
        GALog(identifier);
	}

	/// <summary>
	/// Records a pick only in normal or friendly-match games, only with a non-negative opponent
	/// account, and only for units of team My. It then sends a Play/Pick event named by the unit
	/// type and adds that type to the play logger.
	/// </summary>
	private void GALog(Identifier identifier)
	{
		if (stageManager.TheGameType != StageManager.GameType.TypeNormal && stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch)
			return;

		if (userManager.OpponentAccount < 0)
			return;

		if (identifier.TheTeam != Identifier.Team.My)
			return;

		MonoSingleton<GA>.Instance.LogEvent("Play", "Pick", identifier.TheType.ToString(), 0);

		playLogger.AddPick(identifier.TheType);
	}

    /// <summary>
    /// Looks first in the unit manager's map-index lookup, then asks the map manager. It returns
    /// null if neither finds a unit or either manager is missing.
    /// </summary>
    private Identifier FindIdentifier(int mapIndex)
    {
        if (unitManager == null || mapManager == null)
        {
            return null;
        }

        // UnitManager
        Identifier identifier = unitManager.MapIndex.Find(mapIndex);

        // MapManager
        if (identifier == null)
        {
            identifier = mapManager.FindIdentifier(mapIndex);
        }
        if (identifier == null)
        {
            return null;
        }

        return identifier;
    }

    /// <summary>
    /// Keeps the hand and grave counters in step with respawn tracking. An id already registered as
    /// a respawn unit only takes one card off its team's hand. Any other id is registered and one
    /// card moves from hand to grave.
    /// </summary>
    private void CheckRespawn(Identifier identifier)
    {
        if (identifier == null || gameWnd == null || respawnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // 부활 유닛이다.
        if (respawnManager.IsRespawnUnit(identifier.Id) == true)
        {
            gameWnd.TheQuantityInfoWnd.MinusHand(identifier.TheTeam, 1);
        }
        // 부활 유닛이 아니다.
        else
        {
            respawnManager.AddRespawnId(identifier.Id);
            gameWnd.TheQuantityInfoWnd.HandToGrave(identifier.TheTeam, 1);
        }
    }

    /// <summary>
    /// Only for team My: AddMana with the negated cost lowers the account's mana. For example, 5
    /// mana and a cost of 3 leaves 2. It then shows the new value, refreshes the disable frame and
    /// removes the card by unit id from the hand.
    /// </summary>
    private void SetMyManaAndHandCard(Identifier identifier, Ability ability)
    {
        if (userManager == null || gameWnd ==null || identifier == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (identifier.TheTeam != Identifier.Team.My)
        {
            return;
        }

        // Set Mana.
        userManager.AddMana(identifier.Account, -ability.CurrentMana);
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyMana, userManager.GetMana(identifier.Account).ToString());
        gameWnd.TheDisableFrameWnd.UpdateMana();

        // Set handcard.
        gameWnd.TheHandCardWnd.RemoveUnit(identifier.Id);
    }

    /// <summary>
    /// Only for team Opponent: the cost is subtracted from the stored mana and written back with
    /// SetMana. For example, 7 - 2 stores and shows 5, with no clamping done here.
    /// </summary>
    private void SetOpponentMana(Identifier identifier, Ability ability)
    {
        if (userManager == null || gameWnd ==null || identifier == null || ability == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (identifier.TheTeam != Identifier.Team.Opponent)
        {
            return;
        }

        // Set Mana.
        int mana = userManager.GetMana(identifier.Account) - ability.CurrentMana;
        userManager.SetMana(identifier.Account, mana);
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentMana, mana.ToString());
    }

    /// <summary>
    /// Only for team Opponent, and loads that unit's cards into the opponent card info window.
    /// </summary>
    private void SetOpponentCardInfo(Identifier identifier)
    {
        if (gameWnd ==null || identifier == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        if (identifier.TheTeam != Identifier.Team.Opponent)
        {
            return;
        }

        // Set opponent card info.
        gameWnd.TheOpponentCardInfoWnd.LoadCards(identifier);
    }
}
