/*
 * Runs a popup for friendly-match invitations with two panels: the "Request" panel shows an
 * outgoing invite that can be cancelled, and the "Accept" panel shows an incoming one that can be
 * accepted or rejected. ShowRequest and ShowAccept open the window, switch on one panel, show the
 * friend's name and store the friend's account. A button click sends a ClientFriendlyMatch packet
 * through SendActionManager, carrying a sub-type and that stored account, and then hides the
 * window. OnHide turns both panels off and clears the stored account.
 */
using UnityEngine;

public class FriendlyMatchWnd : Wnd
{
	private const string LabelNameName = "LabelName";
	private const string ButtonNameCancel = "ButtonCancel";
	private const string ButtonNameAccept = "ButtonAccept";
	private const string ButtonNameReject = "ButtonReject";

	private const string TransformNameRequest = "Request";
	private const string TransformNameAccept = "Accept";

	/// <summary>
	/// Child panels found in OnInit. ShowRequest and ShowAccept each turn on one of them and turn
	/// off the other. OnHide turns both off.
	/// </summary>
	private Transform request;
	private Transform accept;

	private UILabel labelRequestName;
	private UILabel labelAcceptName;

	private SendActionManager sendActionManager;

	/// <summary>
	/// Account of the friend on the other side of the invite. It is set by ShowRequest or
	/// ShowAccept and sent with every reply, and OnHide sets it back to 0.
	/// </summary>
	private int friendsAccount = 0;

	public override void SetType()
	{
		wndType = WndType.FriendlyMatch;
	}

	/// <summary>
	/// Each failed lookup returns early, so the fields after it stay null. ShowRequest and
	/// ShowAccept check those fields and only log instead of showing when they are null.
	/// </summary>
	protected override void OnInit()
	{
		request = transform.FindChild(TransformNameRequest);
		accept = transform.FindChild(TransformNameAccept);
		if(request == null || accept == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		sendActionManager = MonoSingleton<UtilManager>.Instance.FindComponent<SendActionManager>("SendActionManager");
		if(sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		InitEffetCircle(request, new Vector3(-1.28f, 1.53f));
		InitEffetCircle(accept, new Vector3(1.39f, 3.77f));
		labelRequestName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameName, request);
		labelAcceptName = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameName, accept);
		InitUILabelSetter();
	}

	/// <summary>
	/// Looks up the circle effect at "PanelCircle/EffectCircle" under the given panel and builds it
	/// with its parent transform as the argument. It then places the effect at the given local
	/// position. If the effect or its parent is missing, it only logs.
	/// </summary>
	private void InitEffetCircle(Transform theTransform, Vector3 position)
	{
		Effect effect = MonoSingleton<UtilManager>.Instance.GetChild<Effect>("PanelCircle/EffectCircle", theTransform);
		if(effect == null || effect.transform.parent == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
		effect.Init();
		effect.AddArgument(effect.transform.parent);
		effect.Create();
		effect.transform.localPosition = position;
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("Request/LabelFriendly", TextType.FriendsItem_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Accept/LabelFriendly", TextType.FriendsItem_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("Accept/ButtonAccept/Label", TextType.FriendsItem_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType("Accept/ButtonReject/Label", TextType.FriendsItem_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType("Request/ButtonCancel/Label", TextType.FriendsItem_InitUILabelSetter08);
		uiLabelSetter.SetUILabelText();
	}

	protected override void OnShow()
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.GameMatch);
	}

	protected override void OnHide()
	{
		if(request == null || accept == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		friendsAccount = 0;
		request.gameObject.SetActive(false);
		accept.gameObject.SetActive(false);
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		// Cancel on the Request panel and Reject on the Accept panel send the same RejectToFriend
		// sub-type, so both end the invite in the same way.
		if(buttonName.Equals(ButtonNameCancel) || buttonName.Equals(ButtonNameReject))
		{
			sendActionManager.AddArgument(SendActionFriendlyMatch.SubType.RejectToFriend);
			sendActionManager.AddArgument(friendsAccount);
			sendActionManager.Do(ClientPacketID.ClientFriendlyMatch);

			Hide();
		}

		if(buttonName.Equals(ButtonNameAccept))
		{
			sendActionManager.AddArgument(SendActionFriendlyMatch.SubType.AcceptToFriend);
			sendActionManager.AddArgument(friendsAccount);
			sendActionManager.Do(ClientPacketID.ClientFriendlyMatch);

			Hide();
		}
	}

	/// <summary>
	/// The name fills the placeholder of the localized FriendlyMatchWnd_ShowRequest01 format.
	/// </summary>
	public void ShowRequest(string friendsName, int theFirendsAccount)
	{
		if(accept == null || request == null || labelRequestName == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		Show();
		request.gameObject.SetActive(true);
		accept.gameObject.SetActive(false);
		friendsAccount = theFirendsAccount;
		labelRequestName.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendlyMatchWnd_ShowRequest01), friendsName);
	}

	/// <summary>
	/// Works like ShowRequest but turns on the Accept panel and uses the ShowAccept01 format.
	/// </summary>
	public void ShowAccept(string friendsName, int theFirendsAccount)
	{
		if(accept == null || request == null || labelAcceptName == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		Show();
		friendsAccount = theFirendsAccount;
		request.gameObject.SetActive(false);
		accept.gameObject.SetActive(true);
		labelAcceptName.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendlyMatchWnd_ShowAccept01), friendsName);
	}
}
