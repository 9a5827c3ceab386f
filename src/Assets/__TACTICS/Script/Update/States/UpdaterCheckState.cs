using System;
using System.Collections.Generic;			// List
using System.IO;						// FileStream
using UnityEngine;					// Debug
using System.Text;

/// <summary>
/// This class <c>UpdaterCheckState</c>
/// </summary>
public class UpdaterCheckState : State<UpdaterStateID, Updater, UpdaterStateManager>
{
    //-------------------------------------------------------
    #region 상수 선언부
    private const int MegaByteSize = 1048576;
    #endregion

    //-------------------------------------------------------
    #region 열거 선언부
    private enum SubState
    {
        /// <summary>
        /// Sub-states run in declaration order from ProcessCheck to ProcessConfirm. Values from 100
        /// up are final: Act does not handle them, and only Reason reads them.
        /// </summary>
        ProcessCheck,					// Check
        ActionMakeZipInfos,				// 체크 작업을 수행
        ActionMinusUpdateInfoInZip,		// 업데이트 정보 수를 제거
        ActionAddDownloadInfoZip,		// 패치 파일의 정보를 다운로드 리스트에 추가
        ActionDeleteUpdateInfo,			// Zip에 포함된 UpdateInfo를 삭제
        ActionAddDownloadInfoFile,		// 단일 파일의 정보를 다운로드 리스트에 추가
        ActionCheck,					// 최종 체크
        ProcessConfirm,					// 사용자 확인 처리
        CompleteSuccess = 100,			// 성공적인 수행
        CompleteDownload,				// 다운로드 의뢰
        CompleteFail,					// 실패한 수행
    }
    #endregion

    //-------------------------------------------------------
    #region 멤버 변수 선언부
    private List<UpdateInfo> updateInfos = new List<UpdateInfo>();		// 최신 상태가 아닌 파일들의 리스트
	private int updateMakerUpdateInfoIndex;					// 업데이트 메이커의 순회 할 정보 인덱스
	private SubState subState;								// 하위 상태
	private CRC32 crc32 = new CRC32();						// CRC32 생성기
	private StringBuilder stringBuilder = new StringBuilder();
	private DownloadInfo downloadInfo;	// 다운로드 정보
	private long downloadTotalSize;						// 다운로드 받을 총 용량
    private MessageWnd messageWnd;						// 사용자에게 다운로드 할 절대치를 알려주기 위한 메시지 창

	// 같은 File zip 파일을 확인하여 다운로드 리스트에 넣을지 결정.
	private List<ZipFileInfo> zipInfos = new List<ZipFileInfo>();
    #endregion

    //-------------------------------------------------------
    #region 내부 클래스 선언부
    private class ZipFileInfo
    {
        /// <summary>
        /// There is one entry per distinct "FolderName.PackName" key. maxFile, fileSize and
        /// extractSize come from the first stale file found with that key.
        /// </summary>
        public string folderName = string.Empty;
        public string fileName = string.Empty;
        public int fileCount;
        public int maxFile;
        public int fileSize;
        public int extractSize;
    
        /// <summary>
        /// This member function <c>CanDownload</c>
        /// </summary>
        public bool CanDownload()
        {
            // A pack that declares no files is never downloaded whole. This check also keeps the
            // division below from dividing by zero.
            if (maxFile == 0)
            {
                return false;
            }
            
            // 비율을 계산하고 90.0 이상이면 다운로드 리스트에 추가한다.
            float rate = (float)fileCount / (float)maxFile;
            // For example, 9 stale files out of maxFile 10 gives 0.9 and the whole pack is
            // fetched. 8 of 10 gives 0.8, and those files are downloaded one by one.
            if (rate < 0.9f)
            {
                // 어느정도의 허용범위가 있다.
                return false;
            }
        
            return true;
        } 
    }
    #endregion

    //-------------------------------------------------------
    #region 멤버 함수 선언부
    /// <summary>
    /// This member function <c>Entering</c>
    /// </summary>
    public override void Entering()
	{
		// 초기값 설정
		subState = SubState.ProcessCheck;
	    // Every run starts from a clean scan. This includes the owner's download list and its read
	    // index.
	    updateMakerUpdateInfoIndex = 0;
        updateInfos.Clear();
        zipInfos.Clear();
		owner.ClearDownloadInfos();
		owner.TheUpdaterSlider.ClearSliderValue();
		owner.TheUpdaterSlider.UISetText(TextType.UpdateWnd_SetUpdateTextLabel01);
        downloadInfo = null;
		downloadTotalSize = 0;
	}

	/// <summary>
	/// This member function <c>Leaving</c>
	/// </summary>
	public override void Leaving()
	{
		// 모든 정보를 제거한다.
        updateInfos.Clear();
        zipInfos.Clear();
        owner.TheUpdateMaker.Clear();
	}

	/// <summary>
	/// This member function <c>Reason</c>
	/// </summary>
	protected override void Reason()
	{
		if (subState == SubState.CompleteFail)
		{
			manager.ChangeState(UpdaterStateID.Fail);
		}
		else if (subState == SubState.CompleteSuccess)
		{
			// Success gets true from here and false from the move state.
			manager.AddArgument(true);
			manager.ChangeState(UpdaterStateID.Success);
		}
		else if (subState == SubState.CompleteDownload)
        {
            // The download state's SetArguments reads these in order: [0] the first download info,
            // [1] prepare = false.
            manager.AddArgument(downloadInfo);
            manager.AddArgument(false);
			manager.ChangeState(UpdaterStateID.Download);
	    }
        else
        {
            ErrorLogReasonSubState((int) subState);
        }
	}

	/// <summary>
	/// This member function <c>Act</c>
	/// </summary>
	protected override void Act()
	{
		switch (subState)
		{
			case SubState.ProcessCheck:
				OnProcessCheck();
				break;
			case SubState.ActionMakeZipInfos:
				OnActionMakeZipInfos();
				break;
			case SubState.ActionMinusUpdateInfoInZip:
				OnActionMinusUpdateInfoInZip();
				break;
			case SubState.ActionAddDownloadInfoZip:
				OnActionAddDownloadInfoZip();
				break;
			case SubState.ActionDeleteUpdateInfo:
				OnActionDeleteUpdateInfo();
				break;
			case SubState.ActionAddDownloadInfoFile:
				OnActionAddDownloadInfoFile();
				break;
			case SubState.ActionCheck:
				OnActionCheck();
				break;
			case SubState.ProcessConfirm:
				OnProcessConfirm();
				break;
            default:
                ErrorLogActSubState((int) subState);
                break;
        }
	}

	/// <summary>
	/// This member function <c>OnProcessCheck</c>
	/// 업데이트 파일들을 최신 상태 인지 아닌지 리스트로 분류한다.
	/// </summary>
	private void OnProcessCheck()
	{
		try
		{
			// 슬라이더를 초기화 한다.
			owner.TheUpdaterSlider.SetSlider(updateMakerUpdateInfoIndex, owner.TheUpdateMaker.UpdateInfoCount, UpdaterStateID.Check);

			// 모든 정보를 순회했다면 성공적으로 끝낸다.
			if (updateMakerUpdateInfoIndex >= owner.TheUpdateMaker.UpdateInfoCount)
			{
				subState = SubState.ActionMakeZipInfos;
				return;
			}

			var updateInfo = owner.TheUpdateMaker.GetPatchInfo(updateMakerUpdateInfoIndex);

			// The index moves on before any file work. An exception on this entry ends the run in
			// CompleteFail and does not retry it.
			updateMakerUpdateInfoIndex++;

			stringBuilder.Length = 0;
			stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
			stringBuilder.Append(Updater.NormalFolder);
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FilePathName]);

			var filePathName = stringBuilder.ToString();
			// A file that is missing locally is always treated as stale.
			if (File.Exists(filePathName))
			{
				// CRC가 다르면 업데이트가 필요한 파일이다.
				var fileStream = new FileStream(filePathName, FileMode.Open, FileAccess.Read);
				crc32.ComputeHash(fileStream);
				fileStream.Close();

				// The CRC is compared as uppercase hex with no leading zeros, e.g. 0x0000ABCD
				// gives "ABCD". FileCRC must use the same form, or the file counts as stale.
				string crcString = crc32.Sum.ToString("X");
				if (crcString.Equals(updateInfo.items[UpdateInfo.Index.FileCRC]))
				{
					// 최신 상태이므로 무시한다.
					return;
				}
			}

			var newUpdateInfo = new UpdateInfo();
			newUpdateInfo.Add(updateInfo);
			updateInfos.Add(newUpdateInfo);
		}
		catch (System.Exception error)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
			subState = SubState.CompleteFail;
		}
    }

	/// <summary>
	/// This member function <c>OnActionMakeZipInfos</c>
	/// 업데이트 리스트에 있는 정보를 토대로 Zip 목록을 만든다.
	/// </summary>
	private void OnActionMakeZipInfos()
	{
		// Only stale files create pack entries. The "FolderName.PackName" key is rebuilt the same
		// way in the next steps and compared with the downloaded pack's file name.
		foreach (var updateInfo in updateInfos)
		{
			if (updateInfo == null)
			{
				continue;
			}

			stringBuilder.Length = 0;
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FolderName]);
			stringBuilder.Append(".");
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.PackName]);
			
			var zipFileName = stringBuilder.ToString();
			var zipFileInfo = zipInfos.Find(element =>
			{
				return element.fileName.Equals(zipFileName) == true;
			});
			if (zipFileInfo == null)
			{
				var newZipFileInfo = new ZipFileInfo();
				newZipFileInfo.folderName = updateInfo.items[UpdateInfo.Index.FolderName];
				newZipFileInfo.fileName = zipFileName;
				newZipFileInfo.fileCount = 0;
				newZipFileInfo.maxFile = Convert.ToInt32(updateInfo.items[UpdateInfo.Index.PackInFileNumber]);
				newZipFileInfo.fileSize = Convert.ToInt32(updateInfo.items[UpdateInfo.Index.PackSize]);
				newZipFileInfo.extractSize = Convert.ToInt32(updateInfo.items[UpdateInfo.Index.ExtractSize]);
				
				zipInfos.Add(newZipFileInfo);
			}
		}
		
		subState = SubState.ActionMinusUpdateInfoInZip;
	}

	/// <summary>
	/// This member function <c>OnActionMinusUpdateInfoInZip</c>
	/// 업데이트 리스트에 있는 정보에 포함된 Zip 파일 목록에 있는 것들의 업데이트 정보를 제거한다.
	/// </summary>
	private void OnActionMinusUpdateInfoInZip()
	{
		// Counts the stale files in each pack. CanDownload compares this count with the pack's
		// total maxFile.
		foreach (var zipFileInfo in zipInfos)
		{
			if (zipFileInfo == null)
			{
				continue;
			}
			
			foreach (var updateInfo in updateInfos)
			{
				if (updateInfo == null)
				{
					continue;
				}
				
				stringBuilder.Length = 0;
				stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FolderName]);
				stringBuilder.Append(".");
				stringBuilder.Append(updateInfo.items[UpdateInfo.Index.PackName]);
				
				var fileName = stringBuilder.ToString();
				if (zipFileInfo.fileName.Equals(fileName) == false)
				{
					continue;
				}

				++zipFileInfo.fileCount;
			}
		}
		
		subState = SubState.ActionAddDownloadInfoZip;
	}

	/// <summary>
	/// This member function <c>OnActionAddDownloadInfoZip</c>
	/// Zip 파일 리스트를 돌면서 비율에 90% 이상인 것들을 다운로드 리스트에 추가한다.
	/// </summary>
	private void OnActionAddDownloadInfoZip()
	{
		// A whole pack adds both fileSize and extractSize to the slider maximum, because unpacking
		// reports to the same slider. downloadTotalSize counts only fileSize.
		foreach (var zipFileInfo in zipInfos)
		{
			if (zipFileInfo == null)
			{
				continue;
			}

			// 다운로드 가능 여부 체크
			if (zipFileInfo.CanDownload() == false)
			{
				continue;
			}

            // 다운로드 리스트에 추가한다.
            DownloadInfo downloadInfo = new DownloadInfo();

			// 패치 URL을 저장한다.
			stringBuilder.Length = 0;
			stringBuilder.Append(owner.TheUpdateMaker.TheXmlAdmin.cdn);
			stringBuilder.Append(zipFileInfo.folderName);
			stringBuilder.Append("/");
			stringBuilder.Append(zipFileInfo.fileName);
			stringBuilder.Append(Updater.PackExtension);
			// The URL is cdn + folder + "/" + "folder.pack" + ".jp".
			downloadInfo.patchURL = stringBuilder.ToString();

			// 저장 경로를 저장한다.
			stringBuilder.Length = 0;
			stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
			stringBuilder.Append(Updater.TempFolder);
			stringBuilder.Append(zipFileInfo.folderName);
			stringBuilder.Append("/");
			stringBuilder.Append(zipFileInfo.fileName);
			stringBuilder.Append(Updater.PackExtension);
			// The ".jp" extension decides routing: the download state sends it to Unzip, and the
			// move state later deletes every ".jp" under temp.
			downloadInfo.filePathName = stringBuilder.ToString();

			// 파일 크기를 저장한다.
			downloadInfo.fileSize = zipFileInfo.fileSize;
			downloadTotalSize = downloadTotalSize + downloadInfo.fileSize;
			
			// 다운로드 리스트에 추가한다.
			owner.AddDownloadInfo(downloadInfo);

			// 갱신 슬라이더에 값을 추가
			owner.TheUpdaterSlider.AddMaxSliderValue(downloadInfo.fileSize);
			
            // 압축해제 타입 추가
            owner.TheUpdaterSlider.AddMaxSliderValue(zipFileInfo.extractSize);
	    }

		subState = SubState.ActionDeleteUpdateInfo;
	}

    /// <summary>
    /// This member function <c>OnActionDeleteUpdateInfo</c>
	/// 다운로드 정보에 포함되어 있는 Zip 파일의 정보를 업데이트 리스트에서 제거함
    /// </summary>
    private void OnActionDeleteUpdateInfo()
	{
		// 다운로드 정보를 돌린다.
		for (int downloadIndex = 0; downloadIndex < owner.CountDownloadInfos(); ++downloadIndex)
		{
			var downloadInfo = owner.GetDownloadInfo(downloadIndex);
			if (downloadInfo == null)
			{
				continue;
			}

			// 해당 다운로드 정보의 파일명을 가져온다.
			var downloadFileName = Path.GetFileNameWithoutExtension(downloadInfo.filePathName);

			// 업데이트 정보를 돌린다.
			var updateIndex = 0;
			// The index advances only when nothing is removed, because Remove shifts the later
			// entries down one slot.
			while (updateIndex < updateInfos.Count)
			{
				// 업데이트 정보에 포함된 다운로드 정보를 찾아서 업데이트 리스트에서 제거한다.
				var updateInfo = updateInfos[updateIndex];
				stringBuilder.Length = 0;
				stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FolderName]);
				stringBuilder.Append(".");
				stringBuilder.Append(updateInfo.items[UpdateInfo.Index.PackName]);

				var updateFileName = stringBuilder.ToString();
				if (downloadFileName.Equals(updateFileName))
				{
					// 업데이트 정보의 목록을 비워준다.
					updateInfo.items.Clear();

					// 업데이트 정보를 제거한다.
					updateInfos.Remove(updateInfo);
				}
				else
				{
					// 같은 이름이 아니면 다음 목록으로 이동한다.
					updateIndex = updateIndex + 1;
				}
			}
		}

		subState = SubState.ActionAddDownloadInfoFile;
	}

	/// <summary>
	/// This member function <c>OnActionAddDownloadInfoFile</c>
	/// 업데이트 리스트의 정보를 다운로드 리스트에 추가
	/// </summary>
	private void OnActionAddDownloadInfoFile()
	{
		// 돌면서 다운로드 리스트에 추가한다.
		foreach (var updateInfo in updateInfos)
		{
			if (updateInfo == null)
			{
				continue;
			}

            // 다운로드 리스트에 추가한다.
            DownloadInfo downloadInfo = new DownloadInfo();

			// 패치 URL을 저장한다.
			stringBuilder.Length = 0;
			stringBuilder.Append(owner.TheUpdateMaker.TheXmlAdmin.cdn);
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FolderName]);
			stringBuilder.Append("/");
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FilePathName]);
			// No extension is added here. The download state sends these files on to Move, not
			// Unzip, unless FilePathName itself ends in ".jp".
			downloadInfo.patchURL = stringBuilder.ToString();

			// 저장 경로를 저장한다.
			stringBuilder.Length = 0;
			stringBuilder.Append(MonoSingleton<UtilManager>.Instance.PersistentDataPath());
			stringBuilder.Append(Updater.TempFolder);
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FolderName]);
			stringBuilder.Append("/");
			stringBuilder.Append(updateInfo.items[UpdateInfo.Index.FilePathName]);
			downloadInfo.filePathName = stringBuilder.ToString();
			
			// 파일 크기를 저장한다.
			downloadInfo.fileSize = Convert.ToInt32(updateInfo.items[UpdateInfo.Index.FileSize]);
			downloadTotalSize = downloadTotalSize + downloadInfo.fileSize;

			// 다운로드 리스트에 추가한다.
			owner.AddDownloadInfo(downloadInfo);
			
			// 갱신 슬라이더에 값을 추가
			owner.TheUpdaterSlider.AddMaxSliderValue(downloadInfo.fileSize);
		}
		
		subState = SubState.ActionCheck;
	}

	/// <summary>
	/// This member function <c>OnActionCheck</c>
	/// </summary>
	private void OnActionCheck()
	{
        // Takes the first entry. An empty list means everything is current, so the run goes
        // straight to Success with no notice.
        downloadInfo = owner.MoveNextDownloadInfo();
        if (downloadInfo == null)
        {
            subState = SubState.CompleteSuccess;
            return;
        }

        ShowNotice();
		
		subState = SubState.ProcessConfirm;
	}

    private void ShowNotice()
    {
        var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
        if (topWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(1);
            subState = SubState.CompleteFail;
            return;
        }

        messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
        if (messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(2);
            subState = SubState.CompleteFail;
            return;
        }

	    // Example: 5,242,880 bytes / 1,048,576 = 5.0 is passed to the format string.
	    var downloadMegaByteSize = downloadTotalSize / (float) MegaByteSize;

        string valueString = MonoSingleton<TextManager>.Instance.GetValue(TextType.UpdaterCheckStage_ShowNotice);
	    // This is an Ok-only window with no callbacks. OnProcessConfirm polls IsShow to find out
	    // when it closes.
	    messageWnd.Message(string.Format(valueString, downloadMegaByteSize), MessageWnd.Type.Ok, null, null);
    }

    /// <summary>
    /// This member function <c>OnProcessConfirm</c>
	/// 사용자로 부터 허락이 떨어졌는지 확인
    /// </summary>
    private void OnProcessConfirm()
    {
        if (messageWnd == null)
        {
            MonoSingleton<CLog>.Instance.ErrorLog();
            subState = SubState.CompleteFail;
            return;
        }

        // The state stays here while the window is shown. Closing it always leads to the download,
        // and nothing here cancels.
        if (messageWnd.IsShow())
        {
            return;
        }

        subState = SubState.CompleteDownload;
    }
    #endregion
}
