/*
 * Routes incoming server packets to their handlers. Init fills a table that maps each
 * ServerPacketID to one ReceiveAction instance, runs every handler's Init, and only then stores
 * the packet queue. InitWnd is a separate public step in which handlers look up their windows. On
 * each physics tick FixedUpdate pops up to MaxLoop packets into one SP2Packet field and calls the
 * matching handler's Do. The public Do sends a single packet straight to its handler without the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveActionManager : MonoBehaviour
{
    /// <summary>
    /// Caps packets handled per FixedUpdate at 20; any packets left stay queued for the next tick.
    /// </summary>
    private const int MaxLoop = 20;

    private ReceivePackets receivePackets;
    /// <summary>
    /// Holds one handler instance per id, shared by every packet with that id; Dictionary.Add
    /// throws ArgumentException on a duplicate key, so each id can appear only once in Adds.
    /// </summary>
    private Dictionary<ServerPacketID, ReceiveAction> receiveActions = new Dictionary<ServerPacketID, ReceiveAction>();
    /// <summary>
    /// The same object is passed by ref to every Pop call and then handed to the handler.
    /// </summary>
    SP2Packet packet = new SP2Packet();

    /// <summary>
    /// Handlers are added and initialised before receivePackets is set, and FixedUpdate does
    /// nothing while it is null, so no packet reaches a handler before its Init. InitWnd is not
    /// called here.
    /// </summary>
    public void Init(ReceivePackets theReceiveRackets)
    {
        Adds();
        Inits();

        receivePackets = theReceiveRackets;
    }
    
    /// <summary>
    /// Adding a handler for a new packet id takes one line here, because the key alone decides
    /// which handler runs.
    /// </summary>
    private void Adds()
    {
        receiveActions.Add(ServerPacketID.ServerConnect, new ReceiveActionConnect());
        receiveActions.Add(ServerPacketID.ServerJoin, new ReceiveActionJoin());
        receiveActions.Add(ServerPacketID.ServerReady, new ReceiveActionReady());
        receiveActions.Add(ServerPacketID.ServerTurn, new ReceiveActionTurn());
        receiveActions.Add(ServerPacketID.ServerTurnComplete, new ReceiveActionTurnComplete());
        receiveActions.Add(ServerPacketID.ServerLeave, new ReceiveActionLeave());
        receiveActions.Add(ServerPacketID.ServerCard, new ReceiveActionCard());
        receiveActions.Add(ServerPacketID.ServerDeck, new ReceiveActionDeck());
        receiveActions.Add(ServerPacketID.ServerPlayer, new ReceiveActionPlayer());
        receiveActions.Add(ServerPacketID.ServerDeckMake, new ReceiveActionDeckMake());
        receiveActions.Add(ServerPacketID.ServerDeckUpdate, new ReceiveActionDeckUpdate());
        receiveActions.Add(ServerPacketID.ServerDeckDelete, new ReceiveActionDeckDelete());
        receiveActions.Add(ServerPacketID.ServerSelectDeckId, new ReceiveActionSelectDeckId());
        receiveActions.Add(ServerPacketID.ServerSkillCancel, new ReceiveActionSkillCancel());
        receiveActions.Add(ServerPacketID.ServerSummon, new ReceiveActionSummon());
        receiveActions.Add(ServerPacketID.ServerAttack, new ReceiveActionAttack());
        receiveActions.Add(ServerPacketID.ServerMove, new ReceiveActionMove());
        receiveActions.Add(ServerPacketID.ServerSkill, new ReceiveActionSkill());
        receiveActions.Add(ServerPacketID.ServerMagic, new ReceiveActionMagic());
        receiveActions.Add(ServerPacketID.ServerStartCard, new ReceiveActionStartCard());
        receiveActions.Add(ServerPacketID.ServerStartCardChange, new ReceiveActionStartCardChange());
        receiveActions.Add(ServerPacketID.ServerStartCardComplete, new ReceiveActionStartCardComplete());
        receiveActions.Add(ServerPacketID.ServerDie, new ReceiveActionDie());
        receiveActions.Add(ServerPacketID.ServerToken, new ReceiveActionToken());
        receiveActions.Add(ServerPacketID.ServerRespawn, new ReceiveActionRespawn());
        receiveActions.Add(ServerPacketID.ServerResult, new ReceiveActionResult());
        receiveActions.Add(ServerPacketID.ServerItemRandom, new ReceiveActionItemRandom());
        receiveActions.Add(ServerPacketID.ServerPainSharing, new ReceiveActionPainSharing());
        receiveActions.Add(ServerPacketID.ServerChef, new ReceiveActionChef());
        receiveActions.Add(ServerPacketID.ServerSyncUnit, new ReceiveActionSyncUnit());
        receiveActions.Add(ServerPacketID.ServerRelocation, new ReceiveActionRelocation());
        receiveActions.Add(ServerPacketID.ServerRandomArrow, new ReceiveActionRandomArrow());
        receiveActions.Add(ServerPacketID.ServerPirateCannon, new ReceiveActionPirateCannon());
        receiveActions.Add(ServerPacketID.ServerCardInsert, new ReceiveActionCardInsert());
        receiveActions.Add(ServerPacketID.ServerPackOpen, new ReceiveActionPackOpen());
        receiveActions.Add(ServerPacketID.ServerCardDelete, new ReceiveActionCardDelete());
        receiveActions.Add(ServerPacketID.ServerBuy, new ReceiveActionBuy());
        receiveActions.Add(ServerPacketID.ServerSyncUnitAll, new ReceiveActionSyncUnitAll());
        receiveActions.Add(ServerPacketID.ServerJackolantern, new ReceiveActionJackolantern());
        receiveActions.Add(ServerPacketID.ServerBiker, new ReceiveActionBiker());
        receiveActions.Add(ServerPacketID.ServerSelect, new ReceiveActionSelect());
        receiveActions.Add(ServerPacketID.ServerSelectCancel, new ReceiveActionSelectCancel());
        receiveActions.Add(ServerPacketID.ServerItemAcquire, new ReceiveActionItemAcquire());
        receiveActions.Add(ServerPacketID.ServerUnitChange, new ReceiveActionUnitChange());

        receiveActions.Add(ServerPacketID.ServerLeader, new ReceiveActionLeader());
        receiveActions.Add(ServerPacketID.ServerSelectLeaderId, new ReceiveActionSelectLeaderId());

        receiveActions.Add(ServerPacketID.ServerTellUnitRange, new ReceiveActionTellUnitRange());

        receiveActions.Add(ServerPacketID.ServerRank, new ReceiveActionRank());
		receiveActions.Add(ServerPacketID.ServerAI, new ReceiveActionAI());
        receiveActions.Add(ServerPacketID.ServerPayload, new ReceiveActionPayload());
        receiveActions.Add(ServerPacketID.ServerReceipt, new ReceiveActionReceipt());
        receiveActions.Add(ServerPacketID.ServerArtillery, new ReceiveActionArtillery());
        receiveActions.Add(ServerPacketID.ServerKey, new ReceiveActionKey());
		// The id and handler names differ here and at ServerVisit below; the dictionary key is
		// what links them.
		receiveActions.Add(ServerPacketID.ServerLoadMapAndCardTypes, new ReceiveActionLoadCardTypes()); 

		receiveActions.Add(ServerPacketID.ServerNickname, new ReceiveActionNickname());

		receiveActions.Add(ServerPacketID.ServerLevel, new ReceiveActionLevel());

        receiveActions.Add(ServerPacketID.ServerSurrender, new ReceiveActionSurrender());

        receiveActions.Add(ServerPacketID.ServerVisit, new ReceiveActionEventVisit());

        receiveActions.Add(ServerPacketID.ServerEmotion, new ReceiveActionEmotion());
        receiveActions.Add(ServerPacketID.ServerEmotionIgnore, new ReceiveActionEmotionIgnore());

        receiveActions.Add(ServerPacketID.ServerPresent, new ReceiveActionPresent());

        receiveActions.Add(ServerPacketID.ServerEntityLevel, new ReceiveActionEntityLevel());
        receiveActions.Add(ServerPacketID.ServerEntityLevelUpdate, new ReceiveActionEntityLevelUpdate());
        receiveActions.Add(ServerPacketID.ServerEntityLevelInsert, new ReceiveActionEntityLevelInsert());

        receiveActions.Add(ServerPacketID.ServerChallengeRestart, new ReceiveActionChallengeRestart());

        receiveActions.Add(ServerPacketID.ServerQuest, new ReceiveActionQuest());
        receiveActions.Add(ServerPacketID.ServerQuestChangeDay, new ReceiveActionQuestChangeDay());

        receiveActions.Add(ServerPacketID.ServerExchange, new ReceiveActionExchange());
        receiveActions.Add(ServerPacketID.ServerHighRanking, new ReceiveActionHighRanking());
        receiveActions.Add(ServerPacketID.ServerResume, new ReceiveActionResume());
        receiveActions.Add(ServerPacketID.ServerUnitRevival, new ReceiveActionUnitRevival());
        receiveActions.Add(ServerPacketID.ServerHighRankDeck, new ReceiveActionHighRankDeck());

        receiveActions.Add(ServerPacketID.ServerTicket, new ReceiveActionTicket());

        receiveActions.Add(ServerPacketID.ServerCoupon, new ReceiveActionCoupon());

        receiveActions.Add(ServerPacketID.ServerLimitedProduct, new ReceiveActionLimitedProduct());
        receiveActions.Add(ServerPacketID.ServerRoulette, new ReceiveActionRoulette());
        receiveActions.Add(ServerPacketID.ServerAppReview, new ReceiveActionAppReview());
        receiveActions.Add(ServerPacketID.ServerFree, new ReceiveActionFree());
        receiveActions.Add(ServerPacketID.ServerLeaderInsert, new ReceiveActionLeaderInsert());

        receiveActions.Add(ServerPacketID.ServerLimit, new ReceiveActionLimit());
        receiveActions.Add(ServerPacketID.ServerNoticeWealth, new ReceiveActionNoticeWealth());

        receiveActions.Add(ServerPacketID.ServerAnnouncement, new ReceiveActionAnnouncement());
        receiveActions.Add(ServerPacketID.ServerRotationShop, new ReceiveActionRotationShop());
        receiveActions.Add(ServerPacketID.ServerRotationShopCardInsert, new ReceiveActionRotationShopCardInsert());
        receiveActions.Add(ServerPacketID.ServerSyncTime, new ReceiveActionSyncTime());

        receiveActions.Add(ServerPacketID.ServerPingLevel, new ReceiveActionPingLevel());
        receiveActions.Add(ServerPacketID.ServerNationChange, new ReceiveActionNationChange());

        receiveActions.Add(ServerPacketID.ServerFriends, new ReceiveActionFriends());
        receiveActions.Add(ServerPacketID.ServerFriendlyMatch, new ReceiveActionFriendlyMatch());
        receiveActions.Add(ServerPacketID.ServerReserve, new ReceiveActionReserve());
        receiveActions.Add(ServerPacketID.ServerSeasonReward, new ReceiveActionSeasonReward());
        receiveActions.Add(ServerPacketID.ServerTutorial, new ReceiveActionTutorial());
    }

    /// <summary>
    /// Dictionary enumeration order is not specified, so the order in which handlers run Init is
    /// not one to rely on.
    /// </summary>
    private void Inits()
    {
        Dictionary<ServerPacketID, ReceiveAction>.Enumerator it = receiveActions.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.Init();
        }
    }

    /// <summary>
    /// Must be called from outside after Init. Until it runs, handlers that need windows keep them
    /// null, and their Do logs and returns, as the magic and nation handlers do.
    /// </summary>
    public void InitWnd()
    {
        Dictionary<ServerPacketID, ReceiveAction>.Enumerator it = receiveActions.GetEnumerator();
        while (it.MoveNext())
        {
            it.Current.Value.InitWnd();
        }
    }

    /// <summary>
    /// Does nothing until Init has supplied the packet queue.
    /// </summary>
    private void FixedUpdate()
    {
        if (receivePackets == null)
        {
            return;
        }

        for (int index = 0; index < MaxLoop; index++)
        {
            // A false result means the queue is empty, which ends this tick's loop early.
            if (receivePackets.Pop(ref packet) == false)
            {
                break;
            }

            ServerPacketID key = (ServerPacketID)packet.GetPacketID();

            // An unknown id is logged and the method returns. The popped packet is dropped, and
            // packets behind it wait for the next tick instead of using the remaining MaxLoop
            // slots.
            if (receiveActions.ContainsKey(key) == false)
            {
                Debug.Log("ReceiveError:" + packet.GetPacketID().ToString());
                return;
            }
            receiveActions[key].Do(packet);
            // Logged after Do, so a handler that throws leaves no Receive line.
            Debug.Log("Receive:" + key.ToString() + "(" + packet.GetPacketID().ToString() + ")");
        }
    }

    /// <summary>
    /// Handles one packet without the queue or MaxLoop; an unknown id is logged and ignored.
    /// </summary>
    public void Do(SP2Packet thePacket)
    {
        ServerPacketID key = (ServerPacketID)thePacket.GetPacketID();
        if (receiveActions.ContainsKey(key) == false)
        {
            Debug.Log("DO Error:" + thePacket.GetPacketID().ToString());
            return;
        }
        receiveActions[key].Do(thePacket);
    }
}
