/*
 * Keeps one Challenge object per ChallengeLevel and forwards requests to the one selected by
 * Level. Init must run first: it rebuilds the dictionary with 28 entries and initialises each, and
 * InitWnd later passes each challenge its own level. Until then, or when Level names a level that
 * has no entry, every forwarding method logs an error and returns its default: nothing, 0 or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : MonoBehaviour
{
    #region Local Variables
    /// <summary>
    /// Currently selected level; set through Level and used as the key by every forwarding method
    /// except GetGold.
    /// </summary>
    private Challenge.ChallengeLevel level;
    /// <summary>
    /// Filled only by AddChallenges, keyed by level.
    /// </summary>
    private Dictionary<Challenge.ChallengeLevel,
        Challenge> challenges
            = new Dictionary<Challenge.ChallengeLevel,
            Challenge>();
    #endregion
    #region Unity Function
    #endregion
    #region Get, Set
    public Challenge.ChallengeLevel Level
    {
        get { return (level); }
        set { level = value; }
    }
    #endregion
    #region Local Functions
    public void Init()
    {
        // Order matters: the entries must exist before InitChallenges can initialise them.
        AddChallenges();
        InitChallenges();
    }
    public void InitWnd()
    {
        InitWndChallenges();
    }
    private void AddChallenges()
    {
        // Cleared first because Dictionary.Add throws on a duplicate key, so calling Init again
        // rebuilds the set instead of failing.
        challenges.Clear();
        // Eleven Beginning, seven Intermediate and ten Advanced levels are registered, each with a
        // fresh Challenge.
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning01,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning02,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning03,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning04,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning05,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning06,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning07,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning08,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning09,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning10,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeBeginning11,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate01,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate02,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate03,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate04,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate05,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate06,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeIntermediate07,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced01,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced02,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced03,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced04,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced05,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced06,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced07,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced08,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced09,
            new Challenge());
        challenges.Add(Challenge.ChallengeLevel.ChallengeAdvanced10,
            new Challenge());
    }
    private void InitChallenges()
    {
        foreach(var data in challenges)
        {
            // Each challenge's Init runs once per Init call, after all entries exist.
            data.Value.Init();
        }
    }
    private void InitWndChallenges()
    {
        foreach(var data in challenges)
        {
            // The key is passed along, so each challenge's InitWnd gets the level it is stored
            // under.
            data.Value.InitWnd(data.Key);
        }
    }
    public void DeploymentMyEntitys()
    {
        // Guards against a Level with no entry, e.g. before Init has filled the dictionary.
        if (challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        challenges[level].DeploymentMyEntitys();
    }
    public void DeploymentOpponentEntitys()
    {
        if (challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        challenges[level].DeploymentOpponentEntitys();
    }
    public void DeploymentNeutralityItems()
    {
        if (challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        challenges[level].DeploymentNeutralityItems();
    }
    public void SetLeaderHealth()
    {
        if(challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return;
        }
        // The public name differs: this calls SetOpponentLeaderHealth on the selected challenge.
        challenges[level].SetOpponentLeaderHealth();
    }
    public int GetMana()
    {
        if (challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // Returns 0 when the selected level has no challenge.
            return (0);
        }
        return (challenges[level].GetMana());
    }
    public List<XmlTraining.cardData> GetHandCardInfo()
    {
        if (challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            // Callers get null here rather than an empty list, so they must check before
            // iterating.
            return (null);
        }
        return (challenges[level].GetHandCardInfo());
    }
    /// <summary>
    /// Looks up the level given as the parameter, which hides the field of the same name, so gold
    /// can be read for any level without changing Level.
    /// </summary>
    public int GetGold(Challenge.ChallengeLevel level)
    {
        if(challenges.ContainsKey(level) == false)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            return (0);
        }
        return (challenges[level].GetGold());
    }
    #endregion
}
