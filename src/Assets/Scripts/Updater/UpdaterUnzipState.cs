using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// @brief		Updater Unzip State.
/// </summary>
public class UpdaterUnzipState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
	/// <summary>
	/// Sub state. 
	///	this substate distinguishes Action, Keep, Complete phase of act function. 
	/// </summary>
	private enum SubState
	{
		/// <summary>
		/// Action update unzip.
		/// </summary>
		ActionStart = 0,
		
		/// <summary>
		/// process unzip.
		/// </summary>
		ProcessUnzip = 1,
		
		/// <summary>
		/// CompleteParsing.
		/// </summary>
		CompleteParsing = 100,

		/// <summary>
		/// CompleteMove.
		/// </summary>
		CompleteMove = 101,

		/// <summary>
		/// CompleteDownload.
		/// </summary>
		CompleteDownload = 102,
		
		/// <summary>
		/// CompleteFail.
		/// </summary>
		CompleteFail = 103,
	}
	
	#region private members

	/// <summary>
	/// downloadinfo.
	/// </summary>
	DownloadInfo	downloadInfo;
	
	/// <summary>
	/// substate.
	/// </summary>
	SubState subState;

	/// <summary>
	/// Sequence unzip.
	/// </summary>
	SequenceUnZip unzip = new SequenceUnZip();

	/// <summary>
	/// prepare mode.
	/// </summary>
	bool	prepare = false;

	#endregion

	#region accessors

	/// <summary>
	/// prepare.
	/// </summary>
	public bool Prepare
	{
		get
		{
			return prepare;
		}
	}
	#endregion

	/// <summary>
	/// Constructor.
	/// </summary>
	public UpdaterUnzipState() : base()
	{
	}

	#region state overrides
	
	/// <summary>
	/// Initialize up to it.
	/// </summary>	
	public override void Init()
	{
		// Subscribed in Init, not Entering. Each Init call adds one more handler.
		unzip.OnEntryEvent += EntryEvent;
	}

	/// <summary>
	/// Entering this state from another state.
	/// Initialize up to it.
	/// </summary>	
	public override void Entering()
	{
		subState = SubState.ActionStart;
		// The label is set on every entry, including each repeat for the next queued file.
		owner.TheUpdaterSlider.UISetText(TextType.UpdateWnd_SetUpdateTextLabel03);
	}

	/// <summary>
	/// Set arguments.
	/// </summary>
	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		//< The download packed file info.
		downloadInfo = theValues[0] as DownloadInfo;
		
		//< prepare 
		prepare = (bool)theValues[1];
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
		else if (SubState.CompleteParsing == subState)
		{
			// Prepare mode goes to Parsing with the same downloadInfo, whose path Parsing turns
			// into the .txt name.
			manager.AddArgument(downloadInfo);
			manager.ChangeState(UpdaterStateID.Parsing);
		}
		else if (SubState.CompleteDownload == subState)
		{
			// Live mode with another file queued returns to Download with prepare false.
			manager.AddArgument(downloadInfo);
			manager.AddArgument(false);
			manager.ChangeState(UpdaterStateID.Download);
		}
		else if (SubState.CompleteMove == subState)
		{
			// Move receives only the prepare flag, false.
			manager.AddArgument(false);
			manager.ChangeState(UpdaterStateID.Move);
		}
		else
		{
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
		case SubState.ActionStart:
			OnActionStart();
			break;
		
		case SubState.ProcessUnzip:
			OnProcessUnzip();
			break;
		
		default:
			ErrorLogActSubState((int)subState);
			break;
		}
	}
	#endregion

	#region sub state abstract act

	/// <summary>
	/// Act about each state. ActionStart state.
	/// </summary>
	private void OnActionStart()
	{
		//< Check downloadInfo.
		if (null == downloadInfo)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFail;
			return;
		}

		// Start gets the downloaded archive path. A start failure goes to Fail.
		if (false == unzip.Start(downloadInfo.filePathName))
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFail;
			return;
		}
		
		subState = SubState.ProcessUnzip;
	}

	/// <summary>
	/// Act about the substate.
	/// </summary>
	private void OnProcessUnzip()
	{
		//< unzip error.
		if (false == unzip.Process())
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFail;
			return;
		}
		
		// The slider is updated before the end check, so the last chunk read is still counted.
		SetSlide();
		
		if (false == unzip.IsEnd())
		{
			return;
		}
		
		//< Prepare mode.
		if (true == prepare)
		{
			//< If preparedownload finish, parsing downloadinfo.
			subState = SubState.CompleteParsing;
			return;
		}

		//< If preparedownwload finish, move the next downloadinfo.
		downloadInfo = owner.MoveNextDownloadInfo();
		// The owner advances to the next queued download. Null means none are left, so the
		// extracted files are moved next.
		if (null == downloadInfo)
		{
			subState = SubState.CompleteMove;
			return;
		}
		else
		{
			subState = SubState.CompleteDownload;
			return;
		}
	}

	/// <summary>
	/// Set the slide.
	/// </summary>
	private void SetSlide()
	{
		// EntryReadSize holds bytes read since the last report. Zero means nothing new to add.
		if (0 == unzip.EntryReadSize)
		{
			return;
		}
				
		//< Set the slider value.
		owner.TheUpdaterSlider.SetSlider(unzip.EntryReadSize, UpdaterStateID.Unzip, prepare);
		
		// Reset after reporting, because SetSlider accumulates and would otherwise count the same
		// bytes twice.
		unzip.EntryReadSize = 0;
	}
	#endregion

	#region private sequnzip method

	/// <summary>
	/// EntryEvent.
	/// </summary>
	public void EntryEvent(int extractSize)
	{
		//< If this is the live mode, doing nothing.
		if (false == prepare)
		{
			return;
		}
		
		//< Is update client?
		owner.TheUpdaterSlider.ClearSliderValue();
		// In prepare mode each entry event restarts the slider at that entry's extract size. In
		// live mode the earlier max is kept.
		owner.TheUpdaterSlider.AddMaxSliderValue(extractSize);
	}
	#endregion	
}
