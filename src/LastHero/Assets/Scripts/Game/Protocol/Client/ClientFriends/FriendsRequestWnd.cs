/*
 * Lists the player's own pending outgoing friend requests (type RequestWait) with their count
 * against 30. It reuses its parent's label field and flow but binds them to request data. Its
 * OnClick replaces the parent's, so only Deck and Cancel work here.
 */
using UnityEngine;

public class FriendsRequestWnd : FriendsAcceptWnd
{
	private new const string LabelNameRequestNumber = "LabelRequestNumber";
	private const string ButtonNameCancel = "ButtonCancel";

	public override void SetType()
	{
		wndType = WndType.FriendsRequest;
	}

	protected override void InitUILabelSetter()
	{
	}

	/// <summary>
	/// Binds the inherited label field to the request-count label instead of the accept-count one.
	/// </summary>
	protected override void SetWndVariable()
	{
		label = MonoSingleton<UtilManager>.Instance.GetChild<UILabel>(LabelNameRequestNumber, transform);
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

		label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsRequestWnd_OnShow01), userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.RequestWait), 30);
		ShowFriends(FriendsData.Type.RequestWait);
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if(buttonName.Equals(ButtonNameDeck))
		{
			ShowDeck(theGameObject);
		}

		// Cancelling sends the Delete sub-type, the same one the parent sends for Reject.
		if(buttonName.Equals(ButtonNameCancel))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			SendFriends(theGameObject, SendActionFriends.SubType.Delete);
		}
	}
}
