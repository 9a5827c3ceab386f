/*
 * Downloads the queued files over HTTP one after another, streaming each response into its target
 * path in 8192-byte chunks, one chunk per Act call. SetArguments supplies the first DownloadInfo
 * and the prepare flag before entry. ActionOpen opens the request and the file, ProcessDownload
 * copies until the response reports end of stream, and ActionClose releases the handles and picks
 * the next step. A finished pack file goes to the Unzip state with its info and the prepare flag,
 * a plain file pulls the next entry from the owner's queue, and an empty queue hands off to the
 * Move state.
 */
using System.Collections;
using System.IO;						// Directory
using System.Net;						// HttpWebRequest
using UnityEngine;						// Debug

/// <summary>
/// This class <c>UpdaterDownloadState</c>
/// </summary>
public class UpdaterDownloadState : State <UpdaterStateID, Updater, UpdaterStateManager>
{
    //-------------------------------------------------------
    #region 열거 선언부
    private enum SubState
	{
		/// <summary>
		/// Values of 100 and up are end states read only by Reason, which maps each to the next
		/// updater state; Act logs them as unexpected.
		/// </summary>
		ActionOpen,				// 다운로드를 오픈함
		ProcessDownload,		// 다운로드 중
		ActionClose,			// 다운로드 닫기
		CompleteMove = 100,		// 파일 이동
		CompleteUnzip,			// 압축 해제
		CompleteFail,			// 실패
	}
    #endregion

    //-------------------------------------------------------
    #region 상수 선언부
    private const int BufferSize = 8192;
    #endregion

    //-------------------------------------------------------
    #region 멤버 변수 선언부
    private bool prepare;									// 최초 준비 과정인지 여부
	private HttpWebRequest request;							// HTTP 요청
	private HttpWebResponse response;						// HTTP 응답
	private Stream stream;									// 다운로드 한 데이터 스트림
	private FileStream fileStream;							// 파일 스트림 저장소
	private byte[] buffers = new byte[BufferSize];			// 저장한 버퍼
	private DownloadInfo downloadInfo;						// 다운로드 정보
	private SubState subState;								// 하위 상태
    #endregion

    //-------------------------------------------------------
    #region 멤버 함수 선언부
    public bool Prepare
    {
        get { return prepare; }
    }

    /// <summary>
    /// This member function <c>Entering</c>
    /// </summary>
    public override void Entering()
	{
		// Releases any streams still held from an earlier pass, so a new request never opens over
		// an old file handle.
		Close();

	    subState = SubState.ActionOpen;
		owner.TheUpdaterSlider.UISetText(TextType.UpdateWnd_SetUpdateTextLabel02);
    }

	/// <summary>
	/// This member function <c>SetArguments</c>
	/// </summary>
	/// <param name="theValues"></param>
	public override void SetArguments(ArrayList theValues)
	{
        downloadInfo = theValues[0] as DownloadInfo;
        // The caller must pass exactly this order, the DownloadInfo and then a boxed bool; the
        // cast throws if the second value is not a bool.
        prepare = (bool)theValues[1];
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
        else if (subState == SubState.CompleteUnzip)
        {
            manager.AddArgument(downloadInfo);
			manager.AddArgument(prepare);
			manager.ChangeState(UpdaterStateID.Unzip);
        }
        else if (subState == SubState.CompleteMove)
        {
            manager.AddArgument(false);
            manager.ChangeState(UpdaterStateID.Move);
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
            case SubState.ActionOpen:
                OnActionOpen();
                break;
            case SubState.ProcessDownload:	
                OnProcessDownload();
                break;
				
            case SubState.ActionClose:	
                OnAcionClose();
                break;

			default:
				ErrorLogActSubState((int) subState);
				break;
		}
    }

	private void OnActionOpen()
	{
        try
        {
            if (downloadInfo == null)
            {
                MonoSingleton<CLog>.Instance.ErrorLog();
                subState = SubState.CompleteFail;
                return;
            }

            request = (HttpWebRequest)WebRequest.Create(downloadInfo.patchURL);
            // GetResponse waits for the server's answer; an error status is thrown as a
            // WebException and ends in CompleteFail through the catch below.
            response = (HttpWebResponse)request.GetResponse();
            stream = response.GetResponseStream();

            string path = Path.GetDirectoryName(downloadInfo.filePathName);
            Directory.CreateDirectory(path);
            // Deleting is harmless when the file is absent, and together with FileMode.Create it
            // makes the download start from an empty file.
            File.Delete(downloadInfo.filePathName);

            fileStream = new FileStream(downloadInfo.filePathName, FileMode.Create);
            subState = SubState.ProcessDownload;
        }
        catch (System.Exception error)
        {
            MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
            MonoSingleton<CLog>.Instance.ErrorLog(downloadInfo.patchURL);
			subState = SubState.CompleteFail;
        }
    }

	/// <summary>
	/// This member function <c>OnProcessDownload</c>
	/// </summary>
	private void OnProcessDownload()
    {
	    try
	    {
		    // Read returns 0 only at end of stream, which moves on to ActionClose; any positive
		    // count is written and added to the slider, and the next call reads again.
		    var bytesize = stream.Read(buffers, 0, buffers.Length);
		    if (bytesize > 0)
		    {
			    fileStream.Write(buffers, 0, bytesize);
			    owner.TheUpdaterSlider.SetSlider(bytesize, UpdaterStateID.Download, prepare);
			    return;
		    }

		    subState = SubState.ActionClose;
	    }
	    catch (System.Exception error)
	    {
		    MonoSingleton<CLog>.Instance.ErrorLog(error.Message);
		    subState = SubState.CompleteFail;
	    }
   }
	
    /// <summary>
    /// This member function <c>OnAcionClose</c>
    /// </summary>
    private void OnAcionClose()
    {
        Close();

	    string extension = Path.GetExtension(downloadInfo.filePathName);
		// A pack file stops the queue walk here: the Unzip state receives this info, and the next
		// queue entry is not taken in this state.
		if (extension.Equals(Updater.PackExtension))
		{
			subState = SubState.CompleteUnzip;
		    return;
		}

	    downloadInfo = owner.MoveNextDownloadInfo();
	    if (downloadInfo == null)
	    {
		    subState = SubState.CompleteMove;
		    return;
	    }

	    subState = SubState.ActionOpen;
	}
	
	private void Close()
	{
		// The file stream is closed first so its buffered bytes reach disk; the request has no
		// handle of its own and is only dropped.
		if (fileStream != null)
		{
			fileStream.Close();
			fileStream = null;
		}

		if (stream != null)
		{
			stream.Close();
			stream = null;
		}

		if (response != null)
		{
			response.Close();
			response = null;
		}

		if (request != null)
		{
			request = null;
		}
	}
    #endregion
}
