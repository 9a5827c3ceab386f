// Network.ReadConnectInfo 의 접속 정보 읽기 실패 코드
public enum EConnErrorMsg
{
	XMLLOAD				= 1,	// 어셋번들 로드 에러
	XML_RESOURCES_LOAD	= 2,	// XML 리소스 폴더 조회 실패
	LOCAL_PARSING		= 3,	// 파싱 에러
}
