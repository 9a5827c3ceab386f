/*
 * Lists pending incoming friend requests (FriendsData type AcceptWait), shows their count against
 * 30, and lets the player accept or reject each one. Its text label is also reused by the
 * FriendsRequestWnd subclass.
 */
using UnityEngine;

public class FriendsAcceptWnd : MyFriendsWnd
{
	/// <summary>
	/// "new" hides the inherited constant of the same name, so this class binds to its own label
	/// path.
	/// </summary>
	private new const string LabelNameAcceptNumber = "LabelAcceptNumber";
	private const string ButtonNameAccept = "ButtonAccept";
	private const string ButtonNameReject = "ButtonReject";

	/// <summary>
	/// Protected so that FriendsRequestWnd can bind the same field to a different label.
	/// </summary>
	protected UILabel label;

	public override void SetType()
	{
		wndType = WndType.FriendsAccept;
	}

	/// <summary>
	/// An empty override, so none of the base class's label texts are set by this window.
	/// </summary>
	protected override void InitUILabelSetter()
	{
	}

	protected override void SetWndVariable()
	{
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameAcceptNumber, transform);
		if(label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}
	}

	protected override void OnShow()
	{
		if(label == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsAcceptWnd_OnShow01), userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.AcceptWait), 30);
		ShowFriends(FriendsData.Type.AcceptWait);
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if(buttonName.Equals(ButtonNameDeck))
		{
			ShowDeck(theGameObject);
		}

		if(buttonName.Equals(ButtonNameAccept))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			// Accepting is refused with a message once the player already has 30 or more entries
			// of type Friend.
			if(userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.Friend) >= 30)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsSearchWnd_OnClick02), MessageWnd.Type.Ok, null, null);
				return;
			}

			SendFriends(theGameObject, SendActionFriends.SubType.Accept);
		}

		if(buttonName.Equals(ButtonNameReject))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			// Rejecting sends the same Delete sub-type that FriendsRequestWnd uses to cancel.
			SendFriends(theGameObject, SendActionFriends.SubType.Delete);
		}
	}
}
