// CLog.ErrorLog 에 넘기는 오류 번호. (IntroWnd, HelpWnd)
public enum Error
{
	Attach = 1,
	Attach2,
	Attach3,
	Attach4,
	Attach5,
	Attach6,
	Attach7,
	Load,
	Load2,
}
