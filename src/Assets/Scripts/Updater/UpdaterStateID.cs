//***********************************************************
// UpdaterStateID
// 패치 업데이터(Updater)의 상태.
// 시작 상태는 첫 값(0)인 Move: temp 폴더를 정리하고(previous = true) Prepare 로 간다.
//***********************************************************
public enum UpdaterStateID
{
	Move,		// temp 의 번들을 files 로 옮긴다 (시작 상태)
	Prepare,	// 준비 파일 다운로드 정보
	Parsing,	// 업데이트 정보 분석
	Download,	// 다운로드
	Unzip,		// 압축 해제
	Check,		// 파일 검사
	Success,	// 성공
	/// <summary>
	/// Values are implicit, so inserting a state shifts every later value.
	/// </summary>
	Fail,		// 실패
}
