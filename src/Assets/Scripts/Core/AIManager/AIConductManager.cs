/*
 * Queues candidate AI actions, picks the one that sorts first and plays it out step by step over
 * frames, then sends it as a packet. Callers fill the queue with Add, set a state with Change and
 * call OnUpdate each frame. Each state handler does one step and moves the state on, using
 * Time.time to wait between steps. The chosen action's dependences go into the send list ahead of
 * it, and each pass through ActionSend sends and removes the front entry. Ids sent last can be
 * marked with AddErrorId so that later Add calls skip them, until Clear resets everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIConductManager
{
    #region Variables

    /// <summary>
    /// OnUpdate dispatches on these values; None, Sended and EndUpdate have no handler, so nothing
    /// happens until Change sets another state.
    /// </summary>
    public enum State : int
    {
        None        = 0,
        ActionAddSends = 1,
        ActionSpreadCard    = 2,
        ProcessFoldCard     = 3,
        ActionRange     = 4,
        ProcessRangeSelect  = 5,
        ProcessRangeTile    = 6,
        ActionSend      = 7,
        Sended          = 8,
        EndUpdate       = 9,
    }

    public State TheState { get { return state; } }

    /// <summary>
    /// Fixed wait in seconds after the range is shown, and the lower bound of the random waits,
    /// which range from 0.5 to 2.0.
    /// </summary>
    const float m_fLength = 0.5f;
    /// <summary>
    /// Time.time when the current timed step began; the wait checks compare against it.
    /// </summary>
    float m_fLapse        = 0;
    float m_fLapseRandom  = 0;

    List<AIConduct> datas = new List<AIConduct>();
    List<AIConduct> sends = new List<AIConduct>();

    /// <summary>
    /// With an empty send list the first update in this state moves straight to EndUpdate.
    /// </summary>
    State state = State.ActionRange;

    SendActionManager   sendActionManager  = null;
    StageManager        stageManager       = null;

    AIRangeShower m_aiRangeShower = new AIRangeShower();

    /// <summary>
    /// Id of the last conduct sent; 0 means none, and AddErrorId then records nothing.
    /// </summary>
    int                 sendedId           = 0;

    ReceiveActionManager receiveActionManager = null;

    /// <summary>
    /// Ids that Add refuses to queue; they are kept until Clear.
    /// </summary>
    List<int> errorIds = new List<int>();

    #endregion

    #region Functions

    // Init
    public void Init()
    {
        // Each failed lookup logs and returns, so every later component stays null; the handlers
        // null-check stageManager and receiveActionManager.
        sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
        if(sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if(stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }

        m_aiRangeShower.Init();

        receiveActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<ReceiveActionManager>("ReceiveActionManager");
        if (receiveActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
    }

    // Add
    public AIConduct Add(AIConduct theAiConduct)
    {
        // A conduct whose Id is in errorIds is returned but not queued; an Id seen before is
        // otherwise queued again.
        foreach(int id in errorIds)
        {
            if(id == theAiConduct.Id)
            {
                return theAiConduct;
            }
        }

        datas.Add(theAiConduct);

        return theAiConduct;
    }

    // Change
    public void Change(State theState)
    {
        state = theState;
    }

    // OnUpdate
    public void OnUpdate()
    {
        if(state == State.ActionAddSends)
        {
            OnActionAddSends();
        }

        else if(state == State.ActionSpreadCard)
        {
            OnActionSpreadCard();
        }

        else if(state == State.ProcessFoldCard)
        {
            OnProcessFoldCard();
        }

        else if(state == State.ActionRange)
        {
            OnActionRange();
        }

        else if(state == State.ProcessRangeSelect)
        {
            OnProcessRangeSelect();
        }

        else if(state == State.ProcessRangeTile)
        {
            OnProcessRangeTile();
        }

        else if(state == State.ActionSend)
        {
            OnActionSend();
        }
    }

    // OnActionAddSends
    void OnActionAddSends()
    {
        if(datas.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        datas.Sort(AIConduct.DescendingSort);

        // After sorting with AIConduct.DescendingSort, index 0 is the conduct that is run.
        AIConduct theMostWeightAIConduct = datas[0];
        // Dependences go into sends first, so they are sent before the chosen conduct; every other
        // candidate is dropped by the Clear below.
        IList<AIConduct> aiConducts = theMostWeightAIConduct.GetDependences();
        foreach (AIConduct aiConduct in aiConducts)
        {
            sends.Add(aiConduct);
        }
        sends.Add(theMostWeightAIConduct);

        datas.Clear();

        state = State.ActionSpreadCard;
    }

    // OnActionSpreadCard
    void OnActionSpreadCard()
    {
        if(sends.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        if (stageManager != null)
        {
            // Outside normal and friendly-match games, the card spread and fold steps are skipped.
            if (stageManager.TheGameType != StageManager.GameType.TypeNormal 
                && stageManager.TheGameType != StageManager.GameType.TypeFriendlyMatch)
            {
                state = State.ActionRange;
                return;
            }
        }

        if (receiveActionManager != null)
        {
            SP2Packet p = new SP2Packet(10042u);
            receiveActionManager.Do(p);
        }

        // The fold step waits until Time.time minus m_fLapse reaches this value; with 1.3 it waits
        // until 1.3 s after m_fLapse.
        m_fLapseRandom = Random.Range(m_fLength, 2.0f);

        state = State.ProcessFoldCard;
    }

    // OnProcessFoldCard
    void OnProcessFoldCard()
    {
        if (sends.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        float theTime = Time.time;

        if (theTime - m_fLapse < m_fLapseRandom)
        {
            // State is unchanged, so OnUpdate retries on the next frame.
            return;
        }

        if (receiveActionManager != null)
        {
            SP2Packet p = new SP2Packet(10043u);
            receiveActionManager.Do(p);
        }

        state = State.ActionRange;
    }

    // OnActionRange
    void OnActionRange()
    {
        if (sends.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        // Only the front entry of sends is shown; later entries wait for later passes.
        m_aiRangeShower.SelectUnit(sends[0]);
        m_aiRangeShower.DoSkill(sends[0]);

        m_fLapse = Time.time;

        state = State.ProcessRangeSelect;
    }

    // OnProcessRangeSelect
    void OnProcessRangeSelect()
    {
        float theTime = Time.time;

        // Fixed 0.5 s pause: with m_fLapse at 10.0, the tile step runs on the first frame at or
        // after 10.5.
        if (theTime - m_fLapse < m_fLength)
        {
            return;
        }

        if (sends.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        m_aiRangeShower.DoTile(sends[0]);

        m_fLapse = Time.time;
        m_fLapseRandom = Random.Range(m_fLength, 2.0f);

        state = State.ProcessRangeTile;
    }

    // OnProcessRangeTile
    void OnProcessRangeTile()
    {
        float theTime = Time.time;

        if (theTime - m_fLapse < m_fLapseRandom)
        {
            return;
        }

        state = State.ActionSend;
    }

    // OnActionSend
    void OnActionSend()
    {
        if(sends.Count == 0)
        {
            state = State.EndUpdate;
            return;
        }

        AIConduct theSendAiConduct = sends[0];

        bool isSendOk = Send(theSendAiConduct);

        // The entry is removed whether or not the send worked; on failure, the entries that remain
        // stay in the list.
        sends.RemoveAt(0);

        if(isSendOk == true)
        {
            // Sended has no handler, so the caller must Change the state to go on to the next
            // entry.
            state = State.Sended;
        }

        else 
        {
            state = State.EndUpdate;
        }
    }

    // Send
    bool Send(AIConduct aiConduct)
    {
        if(sendActionManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return false;
        }

        // A PacketId of 0 sends nothing and reports failure.
        if(aiConduct.PacketId == 0)
        {
            return false;
        }

        // Arguments are added in the order Id, Value1, then Value2 for ClientMagic only, before Do
        // uses them.
        sendActionManager.AddArgument(aiConduct.Id);
        sendActionManager.AddArgument(aiConduct.Value1);

        if(aiConduct.PacketId == ClientPacketID.ClientMagic)
        {
            sendActionManager.AddArgument(aiConduct.Value2);
        }

        sendActionManager.Do(aiConduct.PacketId);

        sendedId = aiConduct.Id;

        return true;
    }

    // Clear
    public void Clear()
    {
        datas.Clear();
        sends.Clear();

        // None has no handler, so after Clear the manager is idle until Change.
        state         = State.None;
        sendedId      = 0;

        errorIds.Clear();
    }

    // AddErrorId
    public void AddErrorId()
    {
        if(sendedId == 0)
        {
            return;
        }

        errorIds.Add(sendedId);
    }

    // Empty
    public bool Empty()
    {
        // Reports only the candidate queue; sends may still hold entries.
        if(datas.Count == 0)
        {
            return true;
        }

        return false;
    }

    #endregion
}
