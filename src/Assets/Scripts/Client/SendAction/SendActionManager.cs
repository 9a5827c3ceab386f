/*
 * Routes outgoing client requests to one reusable action object per packet id. Init builds the
 * id-to-action table, stamps each action with its id and then initialises it. Callers queue
 * arguments with AddArgument and then call Do, which forwards the queued arguments to the matching
 * action, runs it and clears the queue. The queue is shared by all actions, so arguments must be
 * added in the order the target action reads them, right before its Do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sp;

public class SendActionManager : MonoBehaviour
{
    /// <summary>
    /// One instance per packet id, reused for every send of that id.
    /// </summary>
    private Dictionary<ClientPacketID, SendAction> sendActions = new Dictionary<ClientPacketID, SendAction>();
    /// <summary>
    /// Arguments queued for the next Do call. They are boxed objects and are forwarded in insertion
    /// order.
    /// </summary>
    private ArrayList arguments = new ArrayList();

    public void Init()
    {
        // The order matters: the table must be filled before ids can be assigned, and each action
        // has its PacketId before its own Init runs.
        Adds();
        SetIds();
        Inits();
    }

    private void Adds()
    {
        // Dictionary.Add throws on a duplicate key, so each ClientPacketID may appear only once
        // here.
        sendActions.Add(ClientPacketID.ClientConnect, new SendActionConnect());
        sendActions.Add(ClientPacketID.ClientJoin, new SendActionJoin());
        sendActions.Add(ClientPacketID.ClientReady, new SendActionReady());
        sendActions.Add(ClientPacketID.ClientTurnComplete, new SendActionTurnComplete());
        sendActions.Add(ClientPacketID.ClientLeave,new SendActionLeave());
        sendActions.Add(ClientPacketID.ClientSyncTime, new SendActionSyncTime());
        sendActions.Add(ClientPacketID.ClientDeckMake, new SendActionDeckMake());
        sendActions.Add(ClientPacketID.ClientDeckUpdate, new SendActionDeckUpdate());
        sendActions.Add(ClientPacketID.ClientDeckDelete, new SendActionDeckDelete());
        sendActions.Add(ClientPacketID.ClientSelectDeckId, new SendActionSelectDeckId());
        sendActions.Add(ClientPacketID.ClientSkillCancel, new SendActionSkillCancel());
        sendActions.Add(ClientPacketID.ClientSummon, new SendActionSummon());
        sendActions.Add(ClientPacketID.ClientAttack, new SendActionAttack());
        sendActions.Add(ClientPacketID.ClientMove, new SendActionMove());
        sendActions.Add(ClientPacketID.ClientSkill, new SendActionSkill());
        sendActions.Add(ClientPacketID.ClientMagic, new SendActionMagic());
        sendActions.Add(ClientPacketID.ClientStartCardChange, new SendActionStartCardChange());
        sendActions.Add(ClientPacketID.ClientStartCardComplete, new SendActionStartCardComplete());
        sendActions.Add(ClientPacketID.ClientTurnStart, new SendActionTurnStart());
        sendActions.Add(ClientPacketID.ClientCardDelete, new SendActionCardDelete());
        sendActions.Add(ClientPacketID.ClientBuy, new SendActionBuy());
        sendActions.Add(ClientPacketID.ClientSyncUnit, new SendActionSyncUnit());
        sendActions.Add(ClientPacketID.ClientSelect, new SendActionSelect());
        sendActions.Add(ClientPacketID.ClientSelectCancel, new SendActionSelectCancel());
        sendActions.Add(ClientPacketID.ClientSelectLeaderId, new SendActionSelectLeaderId());
        sendActions.Add(ClientPacketID.ClientTellUnitRange, new SendActionTellUnitRange());
        sendActions.Add(ClientPacketID.ClientAIStart, new SendActionAIStart());
        sendActions.Add(ClientPacketID.ClientReceipt, new SendActionReceipt());
        sendActions.Add(ClientPacketID.ClientKey, new SendActionKey());
        sendActions.Add(ClientPacketID.ClientLoadMapAndCardTypes, new SendActionLoadCardTypes());
        sendActions.Add(ClientPacketID.ClientNickname, new SendActionNickname());
        sendActions.Add(ClientPacketID.ClientSurrender, new SendActionSurrender());
        sendActions.Add(ClientPacketID.ClientVisit, new SendActionVisit());
        sendActions.Add(ClientPacketID.ClientEmotion, new SendActionEmotion());
        sendActions.Add(ClientPacketID.ClientEmotionIgnore, new SendActionEmotionIgnore());
        sendActions.Add(ClientPacketID.ClientPresent, new SendActionPresent());        
        sendActions.Add(ClientPacketID.ClientChallengeRestart, new SendActionChallengeRestart());
        sendActions.Add(ClientPacketID.ClientExchange, new SendActionExchange());
        sendActions.Add(ClientPacketID.ClientHighRanking, new SendActionHighRanking());
        sendActions.Add(ClientPacketID.ClientResume, new SendActionResume());        
        sendActions.Add(ClientPacketID.ClientHighRankDeck, new SendActionHighRankDeck());        
        sendActions.Add(ClientPacketID.ClientCoupon, new SendActionCoupon());
        sendActions.Add(ClientPacketID.ClientRoulette, new SendActionRoulette());
        sendActions.Add(ClientPacketID.ClientAppReview, new SendActionAppReview());
        sendActions.Add(ClientPacketID.ClientAnnouncement, new SendActionAnnouncement());
        sendActions.Add(ClientPacketID.ClientRotationShop, new SendActionRotationShop());
        sendActions.Add(ClientPacketID.ClientPingLevel, new SendActionPingLevel());
        sendActions.Add(ClientPacketID.ClientNationChange, new SendActionNationChange());
        sendActions.Add(ClientPacketID.ClientFriends, new SendActionFriends());
        sendActions.Add(ClientPacketID.ClientFriendlyMatch, new SendActionFriendlyMatch());        
        sendActions.Add(ClientPacketID.ClientTutorialStage, new SendActionTutorialStage());     
        sendActions.Add(ClientPacketID.ClientReserve, new SendActionReserve());          
        sendActions.Add(ClientPacketID.ClientTutorial, new SendActionTutorial());
    }

    private void SetIds()
    {
        foreach(var pair in sendActions)
        {
            // Gives each action the key it is stored under, which the actions then use as packetId
            // when building packets.
            pair.Value.PacketId = pair.Key;
        }
    }

    private void Inits()
    {
        foreach(var pair in sendActions)
        {
            // Each registered action gets Init once, after all ids are set.
            pair.Value.Init();
        }
    }

    public void AddArgument(object argument)
    {
        // Appends to the shared queue. Nothing here checks which action the arguments are meant
        // for.
        arguments.Add(argument);
    }

    /// <summary>
    /// Returns the queued argument at the given position, or null when it is out of range. With two
    /// queued items, index 1 returns the second and index 2 or -1 returns null.
    /// </summary>
    private object GetArgument(int array)
    {
        if(array < 0)
        {
            return null;
        }

        if(array >= arguments.Count)
        {
            return null;
        }

        return arguments[array];
    }

    public void Do(ClientPacketID clientPacketID)
    {
        // An unknown id is logged and returns before the queue is cleared, so the queued arguments
        // are still there for the next Do.
        if(!sendActions.ContainsKey(clientPacketID))
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // The arguments are handed to the action in the order they were queued.
        foreach(var argument in arguments)
        {
            sendActions[clientPacketID].AddArgument(argument);
        }

        sendActions[clientPacketID].Do();
         
        // Clearing after the action runs keeps one request's arguments from leaking into the next.
        arguments.Clear();

        // The log shows the enum name and its numeric value.
        var clientPacketIDInt = (int) clientPacketID;
        Debug.Log("Send:" + clientPacketID.ToString() + "(" +  clientPacketIDInt + ")");
    }
}
