using System.Collections.Generic;		// List
using System.IO;							// FileStream
using System.Runtime.Serialization;		// SerializationException
using UnityEngine;						// MonoBehavior
using System;

/// <summary>
/// This class <c>Updater</c> is a class for management data update.
/// </summary>
public class Updater : MonoBehaviour
{
	//--------------------------------------------------------------
	#region 상수 선언부
	private const int MaxLoopPerUpdate = 20;
	/// <summary>
	/// These start and end with "/" and are appended right after PersistentDataPath. The move state
	/// strips them by their length.
	/// </summary>
	public const string TempFolder = "/temp/";
	public const string NormalFolder = "/files/";
	/// <summary>
	/// The extensions include the dot so they compare equal to Path.GetExtension and
	/// FileInfo.Extension.
	/// </summary>
	public const string PackExtension = ".jp";
	public const string BundleExtension = ".jb";
	#endregion

	//-------------------------------------------------------------
	#region 멤버 변수 선언부
	private UpdateMaker updateMaker;						// 업데이트 폴더에서 XML을 보고 업데이트 정보 생성
	private List<DownloadInfo> downloadInfos = new List<DownloadInfo>();		// 다운로드 받을 파일 리스트
	private UpdaterStateManager stateManager = new UpdaterStateManager();
	private int downloadInfoIndex;							// 다운로드 정보 순회 할 인덱스
	private UpdaterSlider updaterSlider = new UpdaterSlider();				// 업데이트 정도를 UI에 갱신해주는 객체
	private bool action;									// 업데이트 실행 여부
	/// <summary>
	/// This starts true, so Update does nothing until NoneVersionUpdate is called, even after Do.
	/// </summary>
	private bool versionUpdate = true;						// 소켓 통신을 한후 업데이트 할지에 대한 변수

	public UpdateMaker TheUpdateMaker { get { return updateMaker; } set { updateMaker = value; } }
	public UpdaterSlider TheUpdaterSlider { get { return updaterSlider; } set { updaterSlider = value; } }
	#endregion

	//----------------------------------------------------------------
	#region 멤버 함수 선언부
	/// <summary>
	/// This member function <c>Init</c> is a function for confirm main function setting value.
	/// </summary>
	public void Init()
	{
		// 상태 초기화
		stateManager.AddStates(this, stateManager);

		// XML을 불러온다.
		// 서버 주소가 들어있는 XML을 사용하고, 로컬일 경우는 로컬 주소가 있는 XML을 사용한다.
	    var assetBundleLoader = MonoSingleton<UtilManager>.Instance.FindComponent<AssetBundleLoader>("AssetBundleLoader");
	    if (assetBundleLoader == null)
	    {
		    MonoSingleton<CLog>.Instance.ErrorLog(1);
		    return;
	    }
	    
	    // 서버 접속 시도
	    XmlConfig xmlConfig = assetBundleLoader.LoadXml<XmlConfig>("x/c/xconfig");
		if (xmlConfig != null)
	    {
		    xmlConfig.Do();
	    }

	    // Falls back to the bundled config when loading fails or url is empty.
	    if (xmlConfig == null || string.IsNullOrEmpty(xmlConfig.url))
	    {
		    // 로컬 XML을 읽어온다.
		    var memoryXMl = Resources.Load("XML/Config") as TextAsset;
		    if (memoryXMl == null)
		    {
			    MonoSingleton<CLog>.Instance.ErrorLog(2);
			    return;
		    }

		    MonoSingleton<XMLController>.Instance.ReadMemoryXML(out xmlConfig, memoryXMl.bytes);
		    if (xmlConfig == null)
		    {
			    MonoSingleton<CLog>.Instance.ErrorLog(3);
			    return;
		    }

		    xmlConfig.Do();
	    }

	    XmlAdmin xmlAdmin = new XmlAdmin();
	    // Download URLs append the folder name directly after cdn, so the joined path must end
	    // with a separator.
	    xmlAdmin.url = xmlConfig.url + xmlConfig.updatePath;
	    xmlAdmin.cdn = xmlConfig.cdn + xmlConfig.updatePath;

	    // 업데이트 메이커를 생성한다.
	    updateMaker = new UpdateMaker(xmlAdmin);

		updaterSlider.Init();

		VersionCheck versionCheck = gameObject.AddComponent<VersionCheck>();
		if (versionCheck == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		versionCheck.Init();
	}

	/// <summary>
	/// This member function <c>Do</c> is a function for start action.
	/// </summary>
	public void Do()
	{
		action = true;
	}

	public void NoneVersionUpdate()
	{
		versionUpdate = false;
	}

	/// <summary>
	/// This member function <c>Update</c> is Unity callback function.
	/// It's called once per fram.
	/// </summary>
	void Update()
	{
		if (versionUpdate == true)
		{
			return;
		}
		
		if (action == false)
		{
			// 업데이트가 불가능하거나 조건이 만족되지 않으면 무시
			return;
		}
		
		// Runs up to 20 state-manager steps per frame. The states do one unit per step, such as
		// one file or one read.
		for (int i = 0; i < MaxLoopPerUpdate; ++i)
		{
	        stateManager.OnFixedUpdate();
		}
	}

	/// <summary>
	/// This member function <c>Clear</c> is for destroy updater.
	/// </summary>
	public void Clear()
	{
		// updater 컴포넌트를 제거한다.
		Destroy(gameObject);
	}

	/// <summary>
	/// This member function <c>MoveNextDownloadInfo</c> is a function to return next download info.
	/// If not, it's return null.
	/// </summary>
	/// <returns>next download info or null</returns>
	public DownloadInfo MoveNextDownloadInfo()
	{
		if (downloadInfoIndex < 0)
		{
			return null;
		}

		// Returns null once the list is used up. Only ClearDownloadInfos resets the index.
		if (downloadInfoIndex >= downloadInfos.Count)
		{
			return null;
		}

		// 다음 다운로드 정보를 받는다.
		var downloadInfo = downloadInfos[downloadInfoIndex];

		// Advances after the read. The check state takes the first entry, so the download state's
		// next call gets the second.
		++downloadInfoIndex;

		return downloadInfo;
	}

	/// <summary>
	/// This member function <c>GetDownloadInfo</c>
	/// </summary>
	public DownloadInfo GetDownloadInfo(int index)
	{
		if (index < 0)
		{
			return null;
		}

		if (index >= downloadInfos.Count)
		{
			return null;
		}

		var downloadInfo = downloadInfos[index];

		return downloadInfo;
	}

	/// <summary>
	/// This member function <c>CountDownloadInfos</c>
	/// </summary>
	public int CountDownloadInfos()
	{
		return downloadInfos.Count;
	}

	/// <summary>
	/// This member function <c>AddDownloadInfo</c>
	/// </summary>
	public void AddDownloadInfo(DownloadInfo info)
	{
		downloadInfos.Add(info);
	}

	/// <summary>
	/// This member function <c>ClearDownloadInfos</c>
	/// </summary>
	public void ClearDownloadInfos()
	{
		downloadInfos.Clear();
		downloadInfoIndex = 0;
	}

	/// <summary>
	/// This member function <c>Complete</c>
	/// </summary>
	public void Complete()
	{
		var topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		var titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
		if (titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		var updateWnd = titleWnd.FindChild(WndType.Update) as UpdateWnd;
		if (updateWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		
		// Each window found earlier is needed: a missing one returns before LoadText runs.
		updateWnd.CompleteUpdate();

		var titleBackWnd = titleWnd.FindChild(WndType.TitleBack) as TitleBackWnd;
		if (titleBackWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}
		
		titleBackWnd.Complete();

		// 텍스트 매니저 로딩
		MonoSingleton<TextManager>.Instance.LoadText();
	}
	#endregion
}
