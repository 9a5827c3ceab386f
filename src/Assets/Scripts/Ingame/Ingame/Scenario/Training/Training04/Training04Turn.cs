/*
 * Scripts the opponent side of a training turn. It waits for the opponent's turn and for the turn
 * notice to hide, then shows a speech box. Next it casts the opponent's first training card as
 * magic and switches on the AI at level 4. After that it watches the opponent leader's current
 * health, shows one speech box once health is 10 or below and another once it is 5 or below, and
 * then settles in None, which OnUpdate ignores.
 */
using UnityEngine;

public class Training04Turn : TrainingTurn
{
    private enum State
    {
        None = 0,
        ProcessWaitOpponentTurn,
        ProcessSendMagic,
        ProcessCheckLeaderHealthLess10,
        ProcessCheckLeaderHealthLess05,
    }

    private enum CardId
    {
        AttackUp = 0,
    }

    private State state;
    /// <summary>
    /// Looked up once in OnInit and read only for ActiveTeam.
    /// </summary>
    private TurnManager turnManager;

    protected override void OnInit()
    {
        turnManager = MonoSingleton<UtilManager>.Instance.FindComponent<TurnManager>("TurnManager");
        if (turnManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
    }

    protected override void OnReset()
    {
        state = State.ProcessWaitOpponentTurn;
    }

    protected override void OnUpdate()
    {
        if (state == State.ProcessWaitOpponentTurn)
        {
            ProcessWaitOpponentTurn();
        }
        else if (state == State.ProcessSendMagic)
        {
            OnProcessSendMagic();
        }
        else if (state == State.ProcessCheckLeaderHealthLess10)
        {
            OnProcessCheckLeaderHealthLess10();
        }
        else if (state == State.ProcessCheckLeaderHealthLess05)
        {
            OnProcessCheckLeaderHealthLess05();
        }
    }
    
    private void ProcessWaitOpponentTurn()
    {
        if (turnManager == null || gameWnd == null || gameWnd.TheTurnNoticeWnd == null)
        {
            return;
        }

        if (turnManager.ActiveTeam != Identifier.Team.Opponent)
        {
            return;
        }

        if (gameWnd.TheTurnNoticeWnd.IsShow())
        {
            return;
        }

        CreateSpeechBox(TextType.Training04Turn_OnProcessWaitTurnNotice);

        state = State.ProcessSendMagic;
    }

    /// <summary>
    /// Places a speech box at (400, 220) that removes itself when its tween ends and sets the box's
    /// text from TextManager. If any part is missing, the box is skipped silently.
    /// </summary>
    private void CreateSpeechBox(TextType theTextType)
    {
        if (gameWnd == null || gameWnd.TheGameTrainingTutorialWnd == null)
        {
            return;
        }

        GameObject speechWnd = gameWnd.TheGameTrainingTutorialWnd.CreateByType(GameTrainingTutorialWnd.PrefabType.SpeechBox);
        if (speechWnd == null)
        {
            return;
        }

        speechWnd.transform.localPosition = new Vector3(400f, 220f);
        DestroyTweenEnd(speechWnd);

        UILabel speechLabel = speechWnd.GetComponentInChildren<UILabel>();
        if (speechLabel == null)
        {
            return;
        }

        speechLabel.text = MonoSingleton<TextManager>.Instance.GetValue(theTextType);
    }

    private void OnProcessSendMagic()
    {
        if (gameWnd == null || turnManager == null || aiEntityManager == null)
        {
            return;
        }

        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI()) // 매직 카드 사용 명령을 날리고, 매직 애니메이션을 위해서 Blocker 를 체크.
        {
            return;
        }

        // Confirms that the turn still belongs to the opponent before the magic is sent.
        if (turnManager.ActiveTeam != Identifier.Team.Opponent)
        {
            return;
        }

        Send();

        // The AI is switched on only after the scripted magic, and Active and Level are set before
        // Init is called.
        aiEntityManager.Active = true;
        aiEntityManager.Level = 4;
        aiEntityManager.Init();

        state = State.ProcessCheckLeaderHealthLess10;
    }

    private void Send()
    {
        if (sendActionManager == null || trainingManager == null)
        {
            return;
        }

        // The card id and two -1 values are queued and then sent together by Do as ClientMagic. If
        // a manager is missing, nothing is sent, yet OnProcessSendMagic still switches on the AI.
        sendActionManager.AddArgument(trainingManager.GetOpponentCardId((int)CardId.AttackUp));
        sendActionManager.AddArgument(-1);
        sendActionManager.AddArgument(-1);
        sendActionManager.Do(ClientPacketID.ClientMagic);
    }

    private void OnProcessCheckLeaderHealthLess10()
    {
        if (!IsLessHealth(10))
        {
            return;
        }
        CreateSpeechBox(TextType.Training04Turn_OnProcessCheckLeaderHealthLess10);

        state = State.ProcessCheckLeaderHealthLess05;
    }

    /// <summary>
    /// Returns true when the opponent leader's current health is at or below the given value. For
    /// example, with health 10, CurrentHealth 10 gives true and 11 gives false. Any failed lookup
    /// returns false, so the caller keeps waiting.
    /// </summary>
    private bool IsLessHealth(int health)
    {
        if (unitManager == null || mapManager == null)
        {
            return false;
        }

        Identifier identifier = unitManager.MapIndex.Find(MapManager.GetLeaderMapIndex(Identifier.Team.Opponent));
        if (identifier == null)
        {
            return false;
        }

        Ability ability = unitManager.FindAbility(identifier.Id);
        if (ability == null)
        {
            return false;
        }

        if (ability.CurrentHealth > health)
        {
            return false;
        }

        return true;
    }

    private void OnProcessCheckLeaderHealthLess05()
    {
        if (gameWnd == null)
        {
            return;
        }

        // The 5 check also waits for tutorial UI to clear. If one hit drops the leader from 12 to
        // 4, the box for 10 appears first and the box for 5 follows once it is gone.
        if (gameWnd.TheGameTrainingTutorialWnd.IsExistUI())
        {
            return;
        }

        if (!IsLessHealth(5))
        {
            return;
        }
        CreateSpeechBox(TextType.Training04Turn_OnProcessCheckLeaderHealthLess05);

        state = State.None;
    }
}
