/*
 * Runs the start of each game turn. Init looks up its collaborators by object name through
 * UtilManager and loads the XmlTry data; at the first missing one it logs a numbered error and
 * stops. Turn is called with the acting account, drawn card ids and turn time. It checks those
 * references, resolves the active team and increments the turn counter. It then drives unit
 * skills, acting state, buffs, items, selection, mana, a spoken announcement and the game window's
 * turn UI in a fixed order. The turn and activeTeam fields are state shared by the helper steps,
 * and InitTurn resets both.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurnManager : MonoBehaviour
{
    /// <summary>
    /// CardNumberUI skips draw counts before this turn, so turns 1 and 2 add no cards.
    /// </summary>
    private const int DrawStartTurn = 3;
    /// <summary>
    /// Turns 19 to 22 inclusive are double-draw turns: two cards are counted, the double-draw UI is
    /// shown and a separate announcement plays.
    /// </summary>
    private const int DoubleDrawTurnStart = 19;
    private const int DoubleDrawTurnEnd = 22;

    private XmlTry xmlTry = null;

    private UserManager userManager = null;
    private BuffManager buffManager = null;
    private ItemManager itemManager = null;
    private MapManager mapManager = null;
    private UnitManager unitManager = null;
    private GameWnd gameWnd = null;
    private DrawCardWnd drawCardWnd = null;
    private Identifier.Team activeTeam = Identifier.Team.None;
    private int turn = 0;
    private PlayLogger playLogger = null;
    private Selector selector = null;
    private OpponentUnitRangeShower opponentUnitRangeShower = null;
    private EffectManager effectManager = null;
    private AssetBundleLoader assetBundleLoader;
    private ChallengeManager challengeManager = null;
    private TrainingManager trainingManager = null;
    private StageManager stageManager = null;

    public int TheTurn
    {
        get { return turn; }
        set { turn = value; }
    }

    public Identifier.Team ActiveTeam
    {
        get { return activeTeam; }
    }

    /// <summary>
    /// Each failed lookup returns early and leaves the later fields null, stageManager included.
    /// Turn then logs and returns without advancing the turn.
    /// </summary>
    public void Init()
    {
        userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
        if (userManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            return;
        }
        buffManager = MonoSingleton<UtilManager>.Instance.FindComponent<BuffManager>("BuffManager");
        if (buffManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            return;
        }
        itemManager = MonoSingleton<UtilManager>.Instance.FindComponent<ItemManager>("ItemManager");
        if (itemManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(3);
            return;
        }
        mapManager = MonoSingleton<UtilManager>.Instance.FindComponent<MapManager>("MapManager");
        if (mapManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(4);
            return;
        }
        unitManager = MonoSingleton<UtilManager>.Instance.FindComponent<UnitManager>("UnitManager");
        if (unitManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(5);
            return;
        }
        TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(6);
            return;
        }
        gameWnd = topWnd.FindChild(WndType.Game) as GameWnd;
        if (gameWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(7);
            return;
        }
        playLogger = MonoSingleton<UtilManager>.Instance.FindComponent<PlayLogger>("PlayLogger");
        if (playLogger == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(8);
            return;
        }
        selector = MonoSingleton<UtilManager>.Instance.FindComponent<Selector>("Selector");
        if (selector == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(9);
            return;
        }
        opponentUnitRangeShower = MonoSingleton<UtilManager>.Instance.FindComponent<OpponentUnitRangeShower>("OpponentUnitRangeShower");
        if (opponentUnitRangeShower == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(10);
            return;
        }
        drawCardWnd = gameWnd.TheHandCardWnd.FindChild(WndType.DrawCard) as DrawCardWnd;
        if (drawCardWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(11);
            return;
        }
        effectManager = MonoSingleton<UtilManager>.Instance.FindComponent<EffectManager>("EffectManager");
        if (effectManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(12);
            return;
        }

        assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
        if (assetBundleLoader == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(13);
            return;
        }
        // Not checked here; a failed load leaves xmlTry null, and Turn's check catches that.
        xmlTry = assetBundleLoader.LoadXml<XmlTry>(XmlNameTry());

        challengeManager = MonoSingleton<UtilManager>.Instance.FindComponent<ChallengeManager>("ChallengeManager");
        if (challengeManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(14);
            return;
        }

        trainingManager = MonoSingleton<UtilManager>.Instance.FindComponent<TrainingManager>("TrainingManager");
        if (trainingManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(15);
            return;
        }

        stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
        if (stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(15);
            return;
        }
    }

    private string XmlNameTry()
    {
        return "x/y/xtry";
    }

    /// <summary>
    /// Called before a new game so that the first Turn call makes turn 1.
    /// </summary>
    public void InitTurn()
    {
        turn = 0;
        activeTeam = Identifier.Team.None;
    }

    /// <summary>
    /// account selects the team and the mana target. ids are card ids queued into the draw window
    /// on the local team's turn. turnTime goes to the timer.
    /// </summary>
    public void Turn(int account, IList<int> ids, int turnTime)
    {
        if (gameWnd == null ||
            userManager == null ||
            mapManager == null ||
            buffManager == null ||
            itemManager == null ||
            playLogger == null ||
            selector == null ||
            opponentUnitRangeShower == null ||
            drawCardWnd == null ||
            effectManager == null ||
            xmlTry == null ||
            challengeManager == null ||
            trainingManager == null ||
            stageManager == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // activeTeam is overwritten before it is validated, so an unknown account leaves it None
        // without advancing the turn.
        activeTeam = userManager.GetTeam(account);
        if (activeTeam == Identifier.Team.None)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }

        // Incremented before the steps below so that mana, speech, draw counts and the turn notice
        // all use the new turn number.
        turn++;
        playLogger.Turn = turn;

        effectManager.ActionTurn();

        mapManager.TheMapMarker.InactiveAllMarks();

        // Skills act before buffManager.ActionTurn, so IsCanActionTurn sees the buff state from
        // before this turn's buff processing.
        SkillActionTurn();
        InitClearActings();
        buffManager.ActionTurn();
        itemManager.ActionTurn();
        selector.ActionTurn();

        opponentUnitRangeShower.Stop();

        SetMana(account);

        PlaySpeech();
        // SetUI runs after SetMana so the mana labels show the values just assigned.
        SetUI(account, ids, turnTime);

        unitManager.ActionTurn();
    }

    /// <summary>
    /// Resets acting state for units on the field: the active team's units get InitActing, and the
    /// other team's units have Acting emptied. Null entries, units off the field and units without
    /// an Ability are skipped.
    /// </summary>
    private void InitClearActings()
    {
        Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
        while (enumerator.MoveNext())
        {
            Identifier identifier = enumerator.Current.Value;
            if (identifier == null)
            {
                continue;
            }

            if (identifier.TheState != Identifier.State.Field)
            {
                continue;
            }

            Ability ability = identifier.GetComponent<Ability>();
            if (ability == null)
            {
                continue;
            }

            if (identifier.TheTeam == activeTeam)
            {
                ability.InitActing();
            }
            else
            {
                ability.Acting.Clear();
            }
        }
    }

    /// <summary>
    /// Runs Skill.ActionTurn for field units of both teams, skipping units that buffManager does
    /// not allow to act.
    /// </summary>
    private void SkillActionTurn()
    {
        Dictionary<int, Identifier>.Enumerator enumerator = unitManager.Id.GetIdentifiers();
        while (enumerator.MoveNext())
        {
            Identifier identifier = enumerator.Current.Value;
            if (identifier == null)
            {
                continue;
            }

            if (identifier.TheState != Identifier.State.Field)
            {
                continue;
            }

            if (!buffManager.IsCanActionTurn(identifier.Id))
            {
                continue;
            }

            Skill skill = identifier.GetComponent<Skill>();
            if (skill == null)
            {
                continue;
            }
            skill.ActionTurn();
        }
    }

    /// <summary>
    /// In Try games, negative accounts get xmlTry.aiMana and others get 10. Challenge games use
    /// challengeManager's value for either side. Training games use the side's configured value
    /// unless it is 0. Otherwise mana is (turn + 1) / 2 with integer division, so turns 1, 2, 3, 4,
    /// 5 give 1, 1, 2, 2, 3.
    /// </summary>
    private void SetMana(int account)
    {
        if (stageManager.TheGameType == StageManager.GameType.TypeTry)
        {
            if (account < 0)
            {
                userManager.SetMana(account, xmlTry.aiMana);
            }
            else
            {
                userManager.SetMana(account, 10);
            }
        }
        else if (stageManager.TheGameType == StageManager.GameType.TypeChallenge)
        {
            userManager.SetMana(account, challengeManager.GetMana());
        }
        else if (stageManager.TheGameType == StageManager.GameType.TypeTraining)
        {
            if (account < 0)
            {
                if (trainingManager.GetOpponentMana() == 0)
                {
                    userManager.SetMana(account, (turn + 1) / 2);
                }
                else
                {
                    userManager.SetMana(account, trainingManager.GetOpponentMana());
                }
            }
            else
            {
                if (trainingManager.GetMyMana() == 0)
                {
                    userManager.SetMana(account, (turn + 1) / 2);
                }
                else
                {
                    userManager.SetMana(account, trainingManager.GetMyMana());
                }
            }
        }
        else
        {
            userManager.SetMana(account, (turn + 1) / 2);
        }
    }

    /// <summary>
    /// Plays only on the local team's turn. The double-draw announcement takes priority. From turn
    /// 2, an empty stack label picks the 04 announcement, and otherwise 01 plays; for example, turn
    /// 20 plays 05 even when the stack is empty.
    /// </summary>
    private void PlaySpeech()
    {
        if (activeTeam != Identifier.Team.My)
        {
            return;
        }

        // 언어별 멘트 봉인
        if (MonoSingleton<TextManager>.Instance.TheLanguageType != TextManager.LanguageType.Korean)
        {
            return;
        }

        if (turn >= DoubleDrawTurnStart && turn <= DoubleDrawTurnEnd)
        {
            // The Sound.Type name is built from the base member name plus TheLanguage. Enum.Parse
            // throws ArgumentException if no member has that name.
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), (Sound.Type.SpeechAnnounce05.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage)));
        }
        else if (turn > 1 && gameWnd.TheQuantityInfoWnd.GetLabelNumber(QuantityInfoWnd.Label.LabelMyStack) == 0)
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), (Sound.Type.SpeechAnnounce04.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage)));
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.Play((Sound.Type)System.Enum.Parse(typeof(Sound.Type), (Sound.Type.SpeechAnnounce01.ToString() + MonoSingleton<TextManager>.Instance.TheLanguage)));
        }
    }

    private void SetUI(int account, IList<int> ids, int turnTime)
    {
        SetHandCardAndManaUI(ids);

        gameWnd.TheTimeWnd.StartTime(activeTeam, turnTime);

        gameWnd.TheCardSummonWnd.RepositionHide();
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelOpponentMana, userManager.GetMana(userManager.OpponentAccount).ToString());
        gameWnd.TheQuantityInfoWnd.SetLabel(QuantityInfoWnd.Label.LabelMyMana, userManager.GetMana(userManager.MyAccount).ToString());
        gameWnd.TheSkillWnd.Hide();
        if (turn >= DoubleDrawTurnStart && turn <= DoubleDrawTurnEnd)
        {
            gameWnd.TheTurnNoticeWnd.ShowDoubleDraw(true);
            gameWnd.TheTimeWnd.ShowDoubleDraw(true);
        }
        else
        {
            gameWnd.TheTurnNoticeWnd.ShowDoubleDraw(false);
            gameWnd.TheTimeWnd.ShowDoubleDraw(false);
        }

        // The turn notice and the timer's turn number are skipped while the start-card window is
        // showing.
        if (!gameWnd.TheStartCardWnd.IsShow())
        {
            gameWnd.TheTurnNoticeWnd.AddTurnNotice(turn);
            gameWnd.TheTimeWnd.SetTurn(turn);
        }

        CardNumberUI();
    }

    /// <summary>
    /// On the opponent's turn, usable-card effects are removed. On the local turn with no ids, only
    /// CreateEffect runs. Otherwise each id is queued in drawCardWnd and CreateEffect is not called
    /// here.
    /// </summary>
    private void SetHandCardAndManaUI(IList<int> ids)
    {
        if (activeTeam != Identifier.Team.My)
        {
            gameWnd.TheHandCardWnd.RemoveUsableEffects();
            return;
        }

        if (ids == null || ids.Count == 0)
        {
            gameWnd.TheHandCardWnd.CreateEffect();
            return;
        }

        foreach (int id in ids)
        {
            drawCardWnd.AddId(id);
        }
    }

    /// <summary>
    /// From turn 3, moves cards from stack to hand on the local side, or adds the same count to the
    /// opponent's draw display. The count is one, or two in turns 19 to 22; for example, turn 20 on
    /// the local side calls StackToHand(My, 2).
    /// </summary>
    private void CardNumberUI()
    {
        if (turn < DrawStartTurn)
        {
            return;
        }

        int drawCount = 1;
        if (turn >= DoubleDrawTurnStart && turn <= DoubleDrawTurnEnd)
        {
            drawCount = 2;
        }

        if (activeTeam == Identifier.Team.My)
        {
            gameWnd.TheQuantityInfoWnd.StackToHand(Identifier.Team.My, drawCount);
        }
        else
        {
            gameWnd.TheOpponentDrawCardWnd.AddCount(drawCount);
        }
    }
}
