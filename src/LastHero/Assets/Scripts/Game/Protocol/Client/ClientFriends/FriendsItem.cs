/*
 * Drives one row in the friends lists. It builds on RankingItem and adds a number label, a
 * logout-time label and a set of per-window buttons. SetLogoutDate fills the time label and,
 * through SetFriendlyMatchButton, greys out and disables the friendly-match button for friends who
 * are offline. SetIconByWndType picks which buttons a row shows for the window it sits in. Rows in
 * MyFriends keep their prefab layout as it is.
 */
using UnityEngine;

public class FriendsItem : RankingItem
{
	private const string LabelNumberName = "LabelNumber";
	private const string LabelLogoutDateName = "LabelLogoutDate";

	private const string ButtonNameFriendlyMatch = "ButtonFriendlyMatch";
	private const string ButtonNameAdd = "ButtonAdd";
	private const string ButtonNameDeck = "ButtonDeck";
	private const string ButtonNameAccept = "ButtonAccept";
	private const string ButtonNameReject = "ButtonReject";
	private const string ButtonNameCancel = "ButtonCancel";
	private const string ButtonNameInfo = "ButtonInfo";
	private const string ButtonNameDelete = "ButtonDelete";

	private int type = 0;

	/// <summary>
	/// Holds the row's friend type as an int. This class only stores it.
	/// </summary>
	public int FriendsType
	{
		get { return type; }
		set { type = value; }
	}

	/// <summary>
	/// Converts the nation int to Nation.Type and uses that enum name as the sprite name. If either
	/// child is missing, it returns quietly.
	/// </summary>
	protected override void SetRankingLabelAndSprite(int theRanking, int theNation)
	{
		UILabel label = GetLabel(LabelNumberName, transform);
		UISprite sprite = GetSprite(SpriteNameNation, transform);
		if(label == null || sprite == null)
		{
			return;
		}

		label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsItem_SetRankingLabelAndSprite01), theRanking);
		sprite.spriteName = ((Nation.Type)theNation).ToString();
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("ButtonInfo/Label", TextType.FriendsItem_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("ButtonDelete/Label", TextType.FriendsItem_InitUILabelSetter02);
		uiLabelSetter.AddLabelPathAndTextType("ButtonFriendlyMatch/Label", TextType.FriendsItem_InitUILabelSetter03);
		uiLabelSetter.AddLabelPathAndTextType("ButtonAdd/Label", TextType.FriendsItem_InitUILabelSetter04);
		uiLabelSetter.AddLabelPathAndTextType("ButtonDeck/Label", TextType.FriendsItem_InitUILabelSetter05);
		uiLabelSetter.AddLabelPathAndTextType("ButtonAccept/Label", TextType.FriendsItem_InitUILabelSetter06);
		uiLabelSetter.AddLabelPathAndTextType("ButtonReject/Label", TextType.FriendsItem_InitUILabelSetter07);
		uiLabelSetter.AddLabelPathAndTextType("ButtonCancel/Label", TextType.FriendsItem_InitUILabelSetter08);
		uiLabelSetter.SetUILabelText();
	}

	/// <summary>
	/// An active friend gets yellow "online" text and a usable friendly-match button. Any other
	/// friend gets elapsed-time text and a grey button that cannot be clicked.
	/// </summary>
	public void SetLogoutDate(bool active, System.DateTime logoutDate)
	{
		UILabel label = GetLabel(LabelLogoutDateName, transform);
		if(label == null)
		{
			return;
		}

		if(active == true)
		{
			label.text = MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsItem_SetLogoutDate01);
			label.color = Color.yellow;

			SetFriendlyMatchButton(true, Color.white);
			return;
		}

		// Days, Hours and Minutes are the parts of the span, not totals. For a logout 1 day, 2
		// hours and 30 minutes ago, the values are 1, 2 and 30.
		System.TimeSpan timeSpan = System.DateTime.Now - logoutDate;
		label.text = string.Format(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsItem_SetLogoutDate02), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);

		SetFriendlyMatchButton(false, Color.gray);
	}

	/// <summary>
	/// Gives every button state the same colour, so hover and press do not change how it looks. It
	/// then tints the child sprites and labels and turns the collider on or off, which is what
	/// decides whether the button can be clicked. If a step finds nothing, it returns and skips the
	/// steps after it.
	/// </summary>
	private void SetFriendlyMatchButton(bool active, Color color)
	{
		UIButton uiButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameFriendlyMatch, transform);
		if(uiButton == null)
		{
			return;
		}

		uiButton.defaultColor = color;
		uiButton.hover = color;
		uiButton.pressed = color;
		uiButton.disabledColor = color;

		UISprite[] uiSprites = uiButton.GetComponentsInChildren<UISprite>();
		if(uiSprites == null)
		{
			return;
		}

		foreach(var value in uiSprites)
		{
			value.color = color;
		}

		UILabel[] uiLabels = uiButton.GetComponentsInChildren<UILabel>();
		if(uiLabels == null)
		{
			return;
		}

		foreach(var value in uiLabels)
		{
			value.color = color;
		}

		BoxCollider boxCollider = uiButton.GetComponent<BoxCollider>();
		if(boxCollider == null)
		{
			return;
		}

		boxCollider.enabled = active;
	}

	/// <summary>
	/// Rows outside MyFriends hide the friendly-match, delete and info buttons and show the deck
	/// button. They then show the action buttons for their window: Add for search, Cancel for
	/// requests, and Accept plus Reject for incoming requests.
	/// </summary>
	public void SetIconByWndType(WndType type)
	{
		if(type == WndType.MyFriends)
		{
			return;
		}

		SetButtonActive(ButtonNameFriendlyMatch, false);
		SetButtonActive(ButtonNameDelete, false);
		UIButton buttonInfo = SetButtonActive(ButtonNameInfo, false);

		UIButton uiButton = SetButtonActive(ButtonNameDeck, true);
		if(uiButton == null || buttonInfo == null)
		{
			return;
		}

		if(type == WndType.FriendsSerach)
		{
			SetButtonActive(ButtonNameAdd, true);
		}
		else if(type == WndType.FriendsRequest)
		{
			SetButtonActive(ButtonNameCancel, true);
		}
		else if(type == WndType.FriendsAccept)
		{
			SetButtonActive(ButtonNameAccept, true);
			SetButtonActive(ButtonNameReject, true);
			// Moves the deck button into the spot the hidden info button held, which makes room
			// for Accept and Reject.
			uiButton.transform.localPosition = buttonInfo.transform.localPosition;
		}
	}

	/// <summary>
	/// Returns null and logs when the named child is missing, so callers must null-check before
	/// using the button.
	/// </summary>
	private UIButton SetButtonActive(string name, bool active)
	{
		UIButton uiButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(name, transform);
		if(uiButton == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return null;
		}

		uiButton.gameObject.SetActive(active);
		return uiButton;
	}
}
