/*
 * Collects a coupon code from a text input and passes it to SendActionManager under ClientCoupon.
 * Send checks, in order, that the dependencies exist, the input is not empty, its length is 10 to
 * 32, it holds only ASCII letters and digits, and the rate limit allows it; the first failure
 * shows a message and stops. The input is cleared each time the window is shown.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CouponWnd : Wnd
{
	private const string InputName = "Panel/Input";
	private const string ButtonNameOk = "ButtonOk";
	private const string ButtonNameCancel = "ButtonCancel";
	private const float Length = 10.0f;
	/// <summary>
	/// Number of successful sends allowed before the 10-second spacing applies.
	/// </summary>
	private const int DelayedSendCount = 3;
	private const int MinSize = 10;
	private const int MaxSize = 32;

	private UIInput input;
	private SendActionManager sendActionManager;

	private float lapse;
	/// <summary>
	/// Counts successful sends; together with lapse it drives the rate limit in Send.
	/// </summary>
	private int SendCount;

	public override void SetType() { wndType = WndType.Coupon; }

	protected override void OnInit()
	{
		input = MonoSingleton<UtilManager>.Instance.GetChild<UIInput>(InputName, transform);
		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if (sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("Panel/LabelTitle", TextType.CouponWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("Panel/LabelDescription", TextType.CouponWnd_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonOk/Label", TextType.CouponWnd_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Panel/ButtonCancel/Label", TextType.CouponWnd_InitUILabelSetter04);
		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		if (input == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		input.value = string.Empty;
	}

	public override void OnClick(string buttonName, GameObject gameObject)
	{
		// Plays the click for every button, including names neither branch handles.
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
		if (buttonName.Equals(ButtonNameOk))
		{
			Send();
		}
		else if (buttonName.Equals(ButtonNameCancel))
		{
			Hide();
		}
	}

	private void Send()
	{
		if (input == null ||
		    sendActionManager == null)
		{
		    	Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.CouponWnd_Send01), MessageWnd.Type.Ok);
			return;
		}

		if (string.IsNullOrEmpty(input.value))
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.CouponWnd_Send02), MessageWnd.Type.Ok);
			return;
		}

		// E.g. a 9-character code fails, 10 and 32 characters pass, and 33 fails.
		if (input.value.Length < MinSize || input.value.Length > MaxSize)
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.CouponWnd_Send03), MessageWnd.Type.Ok);
			return;
		}

		// 정규 표현식 숫자와 알파벳만 허용한다.
		string pattern = @"^[0-9a-zA-Z]+$";
		if (Regex.IsMatch(input.value, pattern) == false)
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.CouponWnd_Send04), MessageWnd.Type.Ok);
			return;
		}

		// SendCount has to exceed 3, so the first four sends go through freely; from the fifth on,
		// a send within 10 s of the last successful one is refused, e.g. after a send at 20.0 s
		// the next is blocked until 30.0 s.
		if (SendCount > DelayedSendCount && Time.time - lapse < Length)
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.CouponWnd_Send05), MessageWnd.Type.Ok);
			return;
		}

		sendActionManager.AddArgument(input.value);
		sendActionManager.Do(ClientPacketID.ClientCoupon);
		
		// Counted only after the packet is handed off, so refused attempts change neither the
		// count nor lapse.
		SendCount++;
		lapse = Time.time;
	}
}
