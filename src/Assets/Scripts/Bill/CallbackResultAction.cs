/*
 * Turns numeric result codes sent back from the billing plugin into UI feedback: it hides the busy
 * window and may show a message box. Init must find both windows before Adds fills the lookup
 * tables; if either window is missing, Do logs and ignores every result.
 */
using System;
using System.Collections.Generic;

public class CallbackResultAction
{
	private const int ConsumeSuccess = 71;
	private MessageWnd messageWnd;
	private BusyWnd busyWnd;
	private Dictionary<int, TextType> textTypes = new Dictionary<int, TextType>();
	private List<int> successTypes = new List<int>();

	//----- method -----
	public CallbackResultAction()
	{
	}

	public void Init(AndroidManager theParent)
	{
		TopWnd theTopWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if(theTopWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}
		messageWnd = theTopWnd.Find(WndType.Message) as MessageWnd;
		if(messageWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}
		busyWnd = theTopWnd.Find(WndType.Busy) as BusyWnd;
		if(busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}

		Adds();
	}

	private void Adds()
	{
		textTypes.Clear();
		textTypes.Add(37, TextType.CallbackResultAction_Adds01);
		textTypes.Add(54, TextType.CallbackResultAction_Adds02);
		textTypes.Add(55, TextType.CallbackResultAction_Adds03);

		successTypes.Clear();
		successTypes.Add(ConsumeSuccess);
	}

	public void Do(string theResult)
	{
		if(messageWnd == null || busyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		int theResultValue = Convert.ToInt32(theResult);
		if(theResultValue <= 0)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		// ConsumeSuccess is checked first because 71 ends in 1 and would otherwise return below
		// with the busy window still shown.
		if(successTypes.Contains(theResultValue) == true)
		{
			busyWnd.Hide();
			return;
		}

		//정상동작인 경우
		if(theResultValue%10 == 1)
			return;

		// Only codes not ending in 1 get here: 37 shows its mapped text, while 42 shows the
		// generic text formatted with 42.
		busyWnd.Hide();

		if(textTypes.ContainsKey(theResultValue) == true)
		{
			messageWnd.Message(MonoSingleton<TextManager>.Instance.GetValue(textTypes[theResultValue]), MessageWnd.Type.Ok);
			return;
		}

		messageWnd.Message(String.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.CallbackResultAction_Do), theResultValue), MessageWnd.Type.Ok);
	}
}
