using UnityEngine;
using System.IO;

/// <summary>
/// @brief		Updater Parsing State.
/// </summary>
public class UpdaterParsingState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
	/// <summary>
	/// Sub state. 
	///	this substate distinguishes Action, Keep, Complete phase of act function. 
	/// </summary>
	private enum SubState
	{
		/// <summary>
		/// Action Parsing.
		/// </summary>
		ActionParsing = 0,
		
		/// <summary>
		/// CompleteCheck.
		/// </summary>
		CompleteCheck = 100,
		
		/// <summary>
		/// CompleteFail.
		/// </summary>
		CompleteFail,
	}

	/// <summary>
	/// download info.
	/// </summary>
	DownloadInfo	downloadInfo;
	
	/// <summary>
	/// substate.
	/// </summary>
	SubState subState;

	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterParsingState() : base()
	{
	}

	#region state overrides
	
	/// <summary>
	/// Entering this state from another state.
	/// Initialize up to it.
	/// </summary>	
	public override void Entering()
	{
		subState = SubState.ActionParsing;
	}

	/// <summary>
	/// Set arguments.
	/// </summary>
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		//< The downloadInfo.
		downloadInfo = theValues[0] as DownloadInfo;
	}

	/// <summary>
	/// Returns condition which determines whether event test failed or not.
	/// </summary>
	protected override void Reason()
	{
		// Only the two Complete substates leave this state; while parsing, nothing changes here.
		if (SubState.CompleteFail == subState)
		{
			manager.ChangeState(UpdaterStateID.Fail);
		}
		else if (SubState.CompleteCheck == subState)
		{
			manager.ChangeState(UpdaterStateID.Check);
		}
	}

	/// <summary>
	/// Do all action per frame. For executing action.
	/// </summary>
	protected override void Act()
	{
		switch (subState)
		{
		case SubState.ActionParsing:
			OnActionParsing();
			break;

		default:
			ErrorLogActSubState((int)subState);
			break;
		}
	}
	#endregion

	#region sub state abstract act

	private void OnActionParsing()
	{
		//< Check downloadInfo.
		if (null == downloadInfo)
		{
			// A missing argument, or one that is not a DownloadInfo (the 'as' cast gives null),
			// ends in Fail.
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			subState = SubState.CompleteFail;
			return;
		}

		//< Make the updatefile name.
		string updateFileName = Path.ChangeExtension(downloadInfo.filePathName, ".txt");
		
		//< ParsingUpdateInfo complete?		
		if (false == owner.TheUpdateMaker.ParsingUpdateInfo(updateFileName))
		{
			// The update text sits beside the download with a .txt extension. If parsing fails, go
			// to Fail without deleting the download.
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			subState = SubState.CompleteFail;
			return;
		}

		//< Delete updatefile. No longer need it.
		File.Delete(downloadInfo.filePathName);
		
		// Reached only after parsing succeeded and the downloaded file was deleted. Reason then
		// moves to Check.
		subState = SubState.CompleteCheck;
	}
	#endregion
}
