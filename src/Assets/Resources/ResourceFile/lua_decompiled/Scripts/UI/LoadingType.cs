//***********************************************************
// LoadingType
//  LoadingManager.AddReserve 로 예약하는 로딩의 종류.
//  None 은 0 이어야 한다. (LoadingManager.type 의 기본값 = 로딩 없음)
//***********************************************************
public enum LoadingType
{
	None = 0,
	UIWnd,				// UI Wnd 번들 생성 (UIWndLoading)
	Lobby,				// 로비 진입 (LobbyLoading)
	GameSimple,			// 게임 진입 간단 로딩 (GameSimpleLoading)
	MyResource,			// 내 카드 리소스 (MyResourceLoading)
	OpponentResource,	// 상대 카드 리소스 (OpponentResourceLoading)
}
