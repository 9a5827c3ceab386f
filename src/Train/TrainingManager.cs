/*
 * Keeps eleven trainings keyed 1 to 11 and forwards calls to the one chosen by Level. Init fills
 * the table and InitWnd then finds the game window and initializes each training, so Init must
 * come first for the trainings to be initialized. Play starts the current training, and Update
 * ticks it each frame while the state is Play. Stop removes the tutorial panels and returns to
 * Stop. Every forwarding method logs an error when Level has no entry and either returns 0 or does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainingManager : MonoBehaviour
{
	private GameWnd gameWnd;

	/// <summary>
	/// The default of -1 matches no key, so until Level is set Play only logs an error and Update
	/// does nothing.
	/// </summary>
	private int level = -1;

	private TrainingManager.State state = TrainingManager.State.Stop;

	private Dictionary<int, Training> trainings = new Dictionary<int, Training>();

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public void Init()
	{
		this.AddTrainings();
	}

	public void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		this.gameWnd = (topWnd.FindChild(WndType.Game) as GameWnd);
		if (this.gameWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		this.InitTrainings();
	}

	/// <summary>
	/// Clearing first lets Init be called again without Add throwing on the existing keys 1 to 11.
	/// </summary>
	private void AddTrainings()
	{
		this.trainings.Clear();
		this.trainings.Add(1, new Training01());
		this.trainings.Add(2, new Training02());
		this.trainings.Add(3, new Training03());
		this.trainings.Add(4, new Training04());
		this.trainings.Add(5, new Training05());
		this.trainings.Add(6, new Training06());
		this.trainings.Add(7, new Training07());
		this.trainings.Add(8, new Training08());
		this.trainings.Add(9, new Training09());
		this.trainings.Add(10, new Training10());
		this.trainings.Add(11, new Training11());
	}

	/// <summary>
	/// Reached only when both windows were found; otherwise InitWnd returns early and no training
	/// is initialized.
	/// </summary>
	private void InitTrainings()
	{
		foreach (KeyValuePair<int, Training> current in this.trainings)
		{
			current.Value.Init();
		}
	}

	public void Play()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.trainings[this.level].Play();
		this.state = TrainingManager.State.Play;
	}

	/// <summary>
	/// The training chosen by Level at the moment of each update is ticked, so changing Level while
	/// playing switches which training updates without calling its Play.
	/// </summary>
	private void Update()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			return;
		}
		if (this.state == TrainingManager.State.Play)
		{
			this.trainings[this.level].Update();
		}
	}

	/// <summary>
	/// If the game window or tutorial window is missing, this returns before the state changes, so
	/// the state stays Play and Update keeps ticking.
	/// </summary>
	public void Stop()
	{
		if (this.gameWnd == null || this.gameWnd.TheGameTrainingTutorialWnd == null)
		{
			return;
		}
		this.gameWnd.TheGameTrainingTutorialWnd.DestroyPanelChildren();
		this.gameWnd.TheGameTrainingTutorialWnd.DestroyPanelMaskChildren();
		this.state = TrainingManager.State.Stop;
	}

	public bool IsPlay()
	{
		return this.state == TrainingManager.State.Play;
	}

	public void DeploymentMyEntitys()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.trainings[this.level].DeploymentMyEntitys();
	}

	public void DeploymentOpponentEntitys()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.trainings[this.level].DeploymentOpponentEntitys();
	}

	public int GetOpponentCardId(int index)
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		return this.trainings[this.level].GetOpponentCardId(index);
	}

	public int GetMyMana()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		return this.trainings[this.level].GetMyMana();
	}

	public int GetOpponentMana()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		return this.trainings[this.level].GetOpponentMana();
	}

	public void SetLeaderHealth()
	{
		if (!this.trainings.ContainsKey(this.level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		this.trainings[this.level].SetOpponentLeaderHealth();
	}

	/// <summary>
	/// Uses the level argument rather than Level, so rewards can be read for any level without
	/// changing the current one.
	/// </summary>
	public int GetGold(int level)
	{
		if (!this.trainings.ContainsKey(level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		return this.trainings[level].GetGold();
	}

	public int GetGem(int level)
	{
		if (!this.trainings.ContainsKey(level))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return 0;
		}
		return this.trainings[level].GetGem();
	}

	private enum State
	{
		Play,
		Stop
	}
}
