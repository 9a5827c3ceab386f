/*
 * Finishes an update pass inside the temp folder under the persistent data path. It first deletes
 * each leftover pack file found there, then moves each bundle file into the files folder, then
 * empties the temp folder. The work is spread over Act calls, one file per call, and fileInfos and
 * fileInfoIndex are shared between each search step and the step that walks its results. The bool
 * given to SetArguments decides whether the slider and label are updated and which state comes
 * next: true leads to Prepare, and false leads to Success with false as its argument.
 */
using System.IO;				// DirectoryInfo
using System.Text;				// StringBuilder

///<summary>
/// This class <c>UpdaterMoveState</c>
///</summary>
public class UpdaterMoveState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
//-------------------------------------------------------
	#region 열거 선언부
	private enum SubState
	{
		/// <summary>
		/// Values of 100 and up are exits read only by Reason; the search and move steps set
		/// CompleteFail when a file operation throws.
		/// </summary>
		ActionSearchDelete,	     	// 삭제 목적의 패치 파일 검색
		ProcessDeleteZip,	        // 목록을 보면서 패치 파일을 제거
		ActionSearchMove,	       	// 이동 목적의 파일 검색
		ProcessMove,		        // 목록을 보면서 이동 작업 수행
		ActionDeleteFolder,			// temp의 폴더를 삭제
		CompleteSuccess		= 100,	// 업데이트가 성공적으로 끝
		CompleteFail,				// 업데이트가 실패함
		CompletePrepare,			// 처음 준비과정
	}
	#endregion
	
//-------------------------------------------------------
	#region 멤버 변수 선언부
	private StringBuilder stringBuilder = new StringBuilder();
	private DirectoryInfo directoryInfo;		// 폴더 정보
	private FileInfo[] fileInfos;				// 파일 정보들
	private int fileInfoIndex;					// 파일 정보를 순회할 인덱스
	private SubState subState;					// 하위 상태
	/// <summary>
	/// Entering does not reset this flag, so it keeps the value from the last SetArguments; it
	/// starts true, so a pass entered without arguments behaves as the preparation pass.
	/// </summary>
	private bool previous = true;			// 최초 업데이트인지 아닌지를 구분
#endregion
    
//-------------------------------------------------------
//-------------------------------------------------------
	#region 멤버 함수 선언부
	public override void Entering()
	{
		// 변수들 초기화
		subState = SubState.ActionSearchDelete;
		fileInfoIndex = 0;
		fileInfos = null;
		directoryInfo = null;
	}

	public override void SetArguments(System.Collections.ArrayList theValues)
	{
		previous = (bool)theValues[0];
	}

	public override void Leaving()
	{
		fileInfos = null;
		directoryInfo = null;
	}

	protected override void Reason()
	{
		if (subState == SubState.CompleteFail)
		{
			manager.ChangeState(UpdaterStateID.Fail);
		}
		else if (subState == SubState.CompleteSuccess)
		{
			manager.AddArgument(false);
			manager.ChangeState(UpdaterStateID.Success);
		}
		else if (subState == SubState.CompletePrepare)
		{
			manager.ChangeState(UpdaterStateID.Prepare);
		}
		else
		{
			ErrorLogReasonSubState((int) subState);
		}
	}

	protected override void Act()
	{
		switch (subState)
		{
			case SubState.ActionSearchDelete:
				OnActionSearchDelete();
				break;
			case SubState.ProcessDeleteZip:
				OnProcessDeleteZip();
				break;
			case SubState.ActionSearchMove:
				OnActionSearchMove();
				break;
			case SubState.ProcessMove:
				OnProcessMove();
				break;
			case SubState.ActionDeleteFolder:
				OnActionDeleteFolder();
				break;

			default:
				ErrorLogActSubState((int) subState);
				break;
		}
	}
	
	private void OnActionSearchDelete()
	{
		// 최초의 작업은 준비임으로 UI 표시 X
		if (previous == false)
		{
			owner.TheUpdaterSlider.UISetText(TextType.UpdateWnd_SetUpdateTextLabel04);
		}
		
		// 패치 파일("*.jp")을 찾는다.
		stringBuilder.Length = 0;
		stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
		stringBuilder.Append(Updater.TempFolder);
		string path = stringBuilder.ToString();
		
		directoryInfo = new DirectoryInfo(path);
		try
		{
			if (Directory.Exists(path) == false)
			{
				Directory.CreateDirectory(path);
			}

			// The search covers every subfolder of temp; when nothing matches the result is an
			// empty array, which the next step passes through at once.
			fileInfos = directoryInfo.GetFiles("*" + Updater.PackExtension, SearchOption.AllDirectories);
		}
		catch (System.Exception error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
			subState = SubState.CompleteFail;
			return;
		}
		
		if (fileInfos == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFail;
			return;
		}
		
		subState = SubState.ProcessDeleteZip;
	}
	
	private void OnProcessDeleteZip()
	{
		if (fileInfoIndex >= fileInfos.Length)
		{
			subState = SubState.ActionSearchMove;
			return;
		}
		
		var fileInfo = fileInfos[fileInfoIndex];
		++fileInfoIndex;
		
		// The extension is compared again, so only files whose extension equals the pack extension
		// exactly are deleted.
		if (fileInfo.Extension.Equals(Updater.PackExtension) == false)
		{
			return;
		}
		
		File.Delete(fileInfo.FullName);
	}

	private void OnActionSearchMove()
	{
		// The deletion pass used these fields, so they are reset before the bundle search fills
		// them again.
		fileInfos = null;
		directoryInfo = null;
		fileInfoIndex = 0;
		//-------------------------------------
		// 번들 파일("*.jb")을 찾는다.
		stringBuilder.Length = 0;
		stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
		stringBuilder.Append(Updater.TempFolder);
		string path = stringBuilder.ToString();
		
		directoryInfo = new DirectoryInfo(path);
		try
		{
			fileInfos = directoryInfo.GetFiles("*" + Updater.BundleExtension, SearchOption.AllDirectories);
		}
		catch (System.Exception error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
			subState = SubState.CompleteFail;
			return;
		}
		
		if (fileInfos == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			subState = SubState.CompleteFail;
			return;
		}
		
		subState = SubState.ProcessMove;
	}
	
	private void OnProcessMove()
	{
		// 최초의 작업은 준비임으로 UI 표시 X
		if (previous == false)
		{
			// The slider is set before the bounds check, so it also shows the final count, for
			// example 5 of 5, on the call that ends the loop.
			owner.TheUpdaterSlider.SetSlider(fileInfoIndex, fileInfos.Length, UpdaterStateID.Move);
		}
		
		if (fileInfoIndex >= fileInfos.Length)
		{
			subState = SubState.ActionDeleteFolder;
			return;
		}
		
		var fileInfo = fileInfos[fileInfoIndex];
		++fileInfoIndex;
		
		if (fileInfo.Extension.Equals(Updater.BundleExtension) == false)
		{
			return;
		}
		
		/////////////////////////////
		// 1. All\we\gui01.jpg을
		// 1.1. loadpath(files)\All\we\gui01.jpg
		// 2. SAP\File\Build\Android\gui01.jpg을
		// 2.1. loadpath(files)\gui01.jpg으로 이동
		
		// 1. 최초 경로를 만든다.
		stringBuilder.Length = 0;
		// The next steps strip prefixes by length, so FullName must begin with the persistent path
		// and the temp folder at exactly those lengths. With persistent path P,
		// P/temp/All/we/gui01.jb loses P and /temp/ to give All/we/gui01.jb. The first '/' is at
		// index 3, so four characters go, leaving we/gui01.jb, which becomes P/files/we/gui01.jb.
		stringBuilder.Append(fileInfo.FullName);

		// 2. temp 경로를 제거한다.
		stringBuilder.Remove(0, MonoSingleton<UtilManager>.Instance.PersistentDataPath().Length);
		stringBuilder.Remove(0, Updater.TempFolder.Length);

		stringBuilder.Replace('\\', '/');
		// The first segment under temp is dropped; if no '/' is found, IndexOf gives -1 and
		// nothing is removed.
		int addressIndex = stringBuilder.ToString().IndexOf('/');
		
		// 3. 폴더명 이후가 파일이다.
		stringBuilder.Remove(0, (addressIndex + 1));
		
		// 4. files 경로를 설정한다.
		stringBuilder.Insert(0, Updater.NormalFolder);
		stringBuilder.Insert(0, MonoSingleton<UtilManager>.Instance.PersistentDataPath());
		
		// 5. 폴더-경로가 존재하지 않으면 생성한다.
		string address = Path.GetDirectoryName(stringBuilder.ToString());
		try
		{
			if (Directory.Exists(address) == false)
			{
				Directory.CreateDirectory(address);
			}

			// 5.1. 이미 파일이 존재하면 제거한다.
			if (File.Exists(stringBuilder.ToString()))
			{
				// File.Move throws when the target exists, so the older copy is removed first to
				// let the new bundle take its place.
				File.Delete(stringBuilder.ToString());
			}

			// 6. 이동 시킨다.
			File.Move(fileInfo.FullName, stringBuilder.ToString());
		}
		catch (System.Exception error)
		{
			// The target path is logged with the message, and the state ends in CompleteFail, so
			// the bundles not yet moved stay in temp.
			MonoSingleton<CLog>.Instance.ErrorLog(stringBuilder.ToString() + ":" + error.Message);
			subState = SubState.CompleteFail;
		}
	}
	
	private void OnActionDeleteFolder()
	{
		stringBuilder.Length = 0;
		stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
		stringBuilder.Append(Updater.TempFolder);
		
		string address = stringBuilder.ToString();
		try
		{
			// Deleting recursively and then recreating leaves an empty temp folder; an error here
			// is only logged and does not fail the update.
			Directory.Delete(address, true);
			Directory.CreateDirectory(address);
		}
		catch (System.Exception error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
		}
		
		if (previous)
		{
			subState = SubState.CompletePrepare;
		}
		else
		{
			subState = SubState.CompleteSuccess;
		}
	}
	#endregion
}
