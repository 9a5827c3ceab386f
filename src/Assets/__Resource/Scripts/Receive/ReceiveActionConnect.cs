/*
 * Handles the server's login reply. Init resolves the managers, the busy window and the terms
 * window under the title window, and InitWnd finds the message window. Do hides the busy window.
 * On Error or AlreadyConnecting it shows a message and stops. Otherwise it reads the account,
 * login type, name and nation and registers the player's own account. It then shows the terms
 * popup or starts loading the lobby, saves the login type to user.xml and caps the frame rate.
 * TermsShow and LoadXml read the same user.xml that SaveXml writes.
 */
using UnityEngine;

/**
@brief	리시브 서버 - 클라이언트 접속
*/
public class ReceiveActionConnect : ReceiveAction 
{
	//-----------------------------------------------------------------------
	// Member Variable
	//-----------------------------------------------------------------------
	
	private UserManager	userManager;					//< 유저 매니저
	private MessageWnd messageWnd;						//< 메시지 윈도우
	private StageManager stageManager;					//< 스테이지 매니저
	private BusyWnd busyWnd;							//< 로딩 윈도우
	private TermsWnd termsWnd;							//< 이용 약관 윈도우 
	private GameOptionManager gameOptionManager;		//< 게임 옵션 매니저

	//-----------------------------------------------------------------------
	// Method
	//-----------------------------------------------------------------------

	/**
	@brief	매니저 초기화
 	*/
	public override void Init()
	{
		userManager = MonoSingleton<UtilManager>.Instance.FindComponent<UserManager>("UserManager");
		if(userManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		
		stageManager = MonoSingleton<UtilManager>.Instance.FindComponent<StageManager>("StageManager");
		if(stageManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		busyWnd = topWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		TitleWnd titleWnd = topWnd.FindChild(WndType.Title) as TitleWnd;
		if(titleWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(4);
			return;
		}

		termsWnd = titleWnd.FindChild(WndType.Terms) as TermsWnd;
		if(termsWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(5);
			return;
		}

		gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
		if(gameOptionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(6);
			return;
		}
	}

	/**
	@brief	UI 초기화
	-	메시지 윈도우
	*/
	public override void InitWnd()
	{
		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		messageWnd = topWnd.Find(WndType.Message) as MessageWnd;
		if (messageWnd == null) 
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
	}

	/** 
	@brief	TCP의 Respond가 들어온 경우 처리
	@param[in]	respond 받은 패킷
 	*/
	public override void Do(SP2Packet respond)
	{
		if(userManager == null || 
		   messageWnd == null || 
		   stageManager == null || 
		   busyWnd == null || 
		   termsWnd == null ||
		   gameOptionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		busyWnd.Hide();

		int subType = respond.PopInt();
		// Each failure code shows its own text. Succeed and any unlisted code continue to read the
		// account data.
		if(subType == (int)SubType.Error)
		{
			messageWnd.Message
			(
				MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionConnect_Do01), 
				MessageWnd.Type.Ok
			);

			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		
		if(subType == (int)SubType.AlreadyConnecting)
		{
			messageWnd.Message
			(
				MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionConnect_Do02), 
				MessageWnd.Type.Ok
			);

			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		// Packet order: account, login type, name as a string, then nation.
		int account = respond.PopInt();
		int loginType = respond.PopInt();
		string name = string.Empty;
		respond.PopString(out name);
		int nation = respond.PopInt();

		// MyAccount is set first so that TermsShow can later read the name for this account.
		userManager.MyAccount = account;
		userManager.Add(account);
		userManager.SetName(account, name);
		userManager.SetTeam(account, Identifier.Team.My);
		userManager.SetState(account, User.State.StateConnect);
		userManager.SetNation(account, nation);
		
		// The lobby load starts only when the terms popup was not shown.
		if(!TermsShow())
		{
			stageManager.Loading(StageManager.LoadingState.LobbySecond);
		}

		// This runs after TermsShow, so LoadXml reads the file before this login's type is
		// written.
		SaveXml(loginType);

		// Unity ignores targetFrameRate while vSyncCount is non-zero, so vsync is turned off first
		// for the 30 fps cap to apply.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
	}

	/** 
	@brief	유저 로그인의 종류를 xml화 / 정보 저장
	@param[in]	loginType	클라이언트가 로그인한 방법
	*/
	private void SaveXml(int loginType)
	{
		XmlUser xmlUser = null;
		// With no file a new XmlUser is created. With a file it is read and only loginType is
		// overwritten, so other saved fields such as termsShow are written back unchanged.
		string path = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/user.xml");
		
		if(!System.IO.File.Exists(path))
		{
			xmlUser = new XmlUser();
		}
		else
		{
			MonoSingleton<XMLController>.Instance.ReadXML<XmlUser>(out xmlUser, path);
		}
		
		if(xmlUser == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		xmlUser.loginType = loginType;
		MonoSingleton<XMLController>.Instance.WriteXML<XmlUser>(xmlUser, path);
	}

	/** 
	@brief	조건이 맞으면 이용 약관 팝업 띄우기
	@return	이용 약관 팝업을 띄웠으면 true
	*/
	private bool TermsShow()
	{		
		// The popup needs all three conditions: Korean language, a saved termsShow flag that is
		// true (true by default when no file exists) and an own name equal to "#". For example,
		// Korean with no save file and the name "#" shows the popup and returns true.
		if(gameOptionManager.Language != TextManager.LanguageType.Korean)
		{
			return false;
		}
		
		bool termsShow = true;
		LoadXml(ref termsShow);
		if(!termsShow)
		{
			return false;
		}

		if(!userManager.GetName(userManager.MyAccount).Equals("#"))
		{
			return false;
		}

		termsWnd.Show();
		return true;
	}

	/** 
	@brief	xml 파일로 이용 약관 팝업 켜고 끄기
	@param[out]	termsShow	이용 약관 팝업 띄우기 on / off
	*/
	private void LoadXml(ref bool termsShow)
	{
		// Leaves termsShow unchanged when the file is missing or cannot be read, so the caller's
		// default applies.
		string path = MonoSingleton<UtilManager>.Instance.GetFileFullName("/save/user.xml");

		if(!System.IO.File.Exists(path))
		{
			return;
		}
		
		XmlUser xmlUser = null;
		MonoSingleton<XMLController>.Instance.ReadXML<XmlUser>(out xmlUser, path);
		if(xmlUser == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		termsShow = xmlUser.termsShow;
	}

	/// <summary>
	/// Succeed = 0, Error = 1, AlreadyConnecting = 2, matching the server's int code.
	/// </summary>
	private enum SubType
	{
		Succeed,
		Error, 
		AlreadyConnecting
	}
}
