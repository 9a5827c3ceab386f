using System.Text;
using UnityEngine;

/// <summary>
/// @brief		Updater Prepare State.
/// </summary>
public class UpdaterPrepareState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
	/// <summary>
	/// Sub state. 
	///	this substate distinguishes Action, Keep, Complete phase of act function. 
	/// </summary>
	private enum SubState
	{
		/// <summary>
		/// ActionDownloadPrepare.
		/// </summary>
		ActionDownloadPrepare = 0,
		
		/// <summary>
		/// CompleteDownload.
		/// </summary>
		CompleteDownload = 100,
		
		/// <summary>
		/// CompleteFail.
		/// </summary>
		CompleteFail,
	}

	/// <summary>
	/// Substate.
	/// </summary>
	private SubState	subState;

	/// <summary>
	/// Information about this update.
	/// </summary>
	private DownloadInfo	downloadInfo = new DownloadInfo();

	/// <summary>
	/// string builder.
	/// </summary>
	private StringBuilder	stringBuilder = new StringBuilder();

	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterPrepareState() : base()
	{
	}

	#region state overrides

	/// <summary>
	/// Entering this state from another state.
	/// Initialize up to it.
	/// </summary>	
	public override void Entering()
	{
		// Reset on each entry. downloadInfo and stringBuilder are reused and overwritten in
		// OnActionDownloadPrepare.
		subState = SubState.ActionDownloadPrepare;
	}

	/// <summary>
	/// Returns condition which determines whether event test failed or not.
	/// </summary>
	protected override void Reason()
	{
		if (SubState.CompleteFail == subState)
		{
			manager.ChangeState(UpdaterStateID.Fail);
		}
		else if (SubState.CompleteDownload == subState)
		{
			// True is the prepare flag, matching the false that UnzipState passes for later
			// downloads.
			manager.AddArgument(downloadInfo);
			manager.AddArgument(true);
			manager.ChangeState(UpdaterStateID.Download);
		}
		else
		{
			// Any other substate is logged, including ActionDownloadPrepare.
			ErrorLogReasonSubState((int)subState);
		}
	}
	
	/// <summary>
	/// Do all action per frame. For executing action.
	/// </summary>
	protected override void Act()
	{
		switch (subState)
		{
		case SubState.ActionDownloadPrepare:
			OnActionDownloadPrepare();
			break;
		
		default:
			ErrorLogActSubState((int)subState);
			break;
		}
	}
	#endregion

	#region sub state abstract act

	/// <summary>
	/// Act about the substate.
	/// </summary>
	private void OnActionDownloadPrepare()
	{
		//< filename
		string updateFileName = string.Empty;

		//< filesize
		int	updateFileSize = 0;

		// DownloadPrepare fills name and size through ref. On false, neither is used.
		if (false == owner.TheUpdateMaker.DownloadPrepare(ref updateFileName, ref updateFileSize))
		{
			//< If it can't download then change state fail.
			subState = SubState.CompleteFail;
			return;
		}

		//< set UpdaterSlider
		{
			// The slider max restarts at this file's size, so progress is measured against it
			// alone.
			owner.TheUpdaterSlider.ClearSliderValue();
			owner.TheUpdaterSlider.AddMaxSliderValue(updateFileSize);
		}

		//< downloadinfo
		{
			//< Make the patch path.
			stringBuilder.Length = 0;
			// Base and file name are joined with nothing between, so cdn must end with its own
			// separator: "base/" + "a.zip" gives "base/a.zip".
			stringBuilder.Append(owner.TheUpdateMaker.TheXmlAdmin.cdn);
			stringBuilder.Append(updateFileName);
			downloadInfo.patchURL = stringBuilder.ToString();
			
			//< Make the filepathname.
			stringBuilder.Length = 0;
			// Local target is persistent data path + "/temp/" + file name.
			stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
			stringBuilder.Append("/temp/");
			stringBuilder.Append(updateFileName);
			downloadInfo.filePathName = stringBuilder.ToString();

			//< Set the fileSize.
			downloadInfo.fileSize = updateFileSize;
		}

		subState = SubState.CompleteDownload;
	}
	#endregion
}
