/*
 * Holds the three stages by type and forwards calls to whichever stage is current. Change leaves
 * the old stage and enters the new one, Loading and AddLoadingArgument pass through to it, and
 * FixedUpdate drives its OnUpdate each fixed step. Init must run first, since it sets up the top
 * window, builds the stage table and gives each stage this manager. The game type, hard AI and
 * resume flags are plain stored values for other code to read.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageManager : MonoBehaviour 
{
	public enum GameType
	{
		TypeNone = 0,
		TypeNormal = 1,
		TypeTraining = 2,
		TypeAI = 3,
		TypeTry = 4,
		TypeChallenge = 5,
        TypeFriendlyMatch = 6
	}

	public enum LoadingState
	{
		None = 0,
		LobbyFirst,
		LobbySecond,
		GameFirst,
		GameSecond,
		GameThird
	}

	private Stage.Type	type;
	private bool					resume;
	private	GameType				gameType;
	private bool					trainingAIHard;
	private Dictionary<Stage.Type, Stage>	stages = new Dictionary<Stage.Type, Stage>();

	public GameType TheGameType
	{
		get { return gameType; }
		set { gameType = value; }
	}

	public bool TrainingAIHard
	{
		get { return trainingAIHard; }
		set { trainingAIHard = value; }
	}

	public bool Resume
	{
		get { return resume; }
		set { resume = value; }
	}

	public Stage.Type TheType
	{
		get { return type; }
	}

	public void Init()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();	
			return;
		}

		// If TopWnd is missing, Init returns before any stage is created, so Change, Loading and
		// AddLoadingArgument only log and FixedUpdate does nothing.
		topWnd.Init();

		AddStage();
      
      	foreach(KeyValuePair<Stage.Type, Stage> iter in stages)
        {
            iter.Value.Init(this);
        }
      
		return;
	} //end public void Init()

	private void AddStage()
	{
		stages.Clear();
		stages.Add(Stage.Type.Title, new StageTitle());
		stages.Add(Stage.Type.Lobby, new StageLobby());
		stages.Add(Stage.Type.Game, new StageGame());
		return;
	} //end private void AddState()

	public void Change(Stage.Type theType)
	{
		// The old stage leaves before the target is checked, so an unknown target leaves the old
		// stage exited while type still names it.
		if (stages.ContainsKey(type))
		{
			stages[type].Leaving();
		}

		if (!stages.ContainsKey(theType))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		
		type = theType;
		stages[type].Entering();
		return;
	} //end public void Change()

	public void Loading(LoadingState loadingStage)
	{
		if (!stages.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		stages[type].Loading(loadingStage);
	}

	public void AddLoadingArgument(object argument)
	{
		if (!stages.ContainsKey(type))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		stages[type].AddLoadingArgument(argument);
	}

	void FixedUpdate() 
	{
		if (!stages.ContainsKey(type))
		{
			return;
		}

		stages[type].OnUpdate();
		return;
	} //end private void FixedUpdate

} // end public class
