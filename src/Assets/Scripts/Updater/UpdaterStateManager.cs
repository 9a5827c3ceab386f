/*
 * Builds the updater state object for a given state id, one case per id, for the generic state
 * manager base to run.
 */
using UnityEngine;

/// <summary>
/// @brief		Updater State Manager.
/// </summary>
public class UpdaterStateManager : StateManager<UpdaterStateID, Updater, UpdaterStateManager>
{
	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterStateManager() : base()
	{
	}

	/// <summary>
	/// Create the state for the given id.
	/// </summary>
	protected override State<UpdaterStateID, Updater, UpdaterStateManager> Create(UpdaterStateID theID)
	{
		// Each call returns a new instance; an id not matched by any case is logged and yields
		// null.
		switch (theID)
		{
		case UpdaterStateID.Prepare:
			return new UpdaterPrepareState();

		case UpdaterStateID.Parsing:
			return new UpdaterParsingState();

		case UpdaterStateID.Download:
			return new UpdaterDownloadState();

		case UpdaterStateID.Unzip:
			return new UpdaterUnzipState();

		case UpdaterStateID.Check:
			return new UpdaterCheckState();

		case UpdaterStateID.Move:
			return new UpdaterMoveState();

		case UpdaterStateID.Success:
			return new UpdaterSuccessState();

		case UpdaterStateID.Fail:
			return new UpdaterFailState();
		}

		MonoSingleton<CLog>.Instance.ErrorLog();
		return null;
	}
}
