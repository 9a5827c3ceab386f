/*
 * Lets the player search for a player by name or browse suggested players, and send friend
 * requests to them. Search and suggestion requests go to the server as ClientFriends packets.
 * Results come back through the public methods: SetSearchData shows a single hit, while
 * AddSuggestedData and SuggestDataClear fill a cache that ShowSggestedFriends draws. Refreshing
 * suggestions locks the suggest button for 7 seconds, which OnUpdate tracks through buttonState
 * and buttonLapse. OnHide clears the input and the stored search result.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsSearchWnd : MyFriendsWnd
{
	private const string GameObjectNameInputName = "InputName";
	private const string SpriteNameInactive = "ButtonSuggestedFriends/SpriteInactive";

	private const string ButtonNameFind = "ButtonFind";
	private const string ButtonNameSuggestedFriends = "ButtonSuggestedFriends";
	private const string ButtonNameAdd = "ButtonAdd";

	/// <summary>
	/// Search text length limits, inclusive: 2 to 16 characters are accepted, so 1 or 17 are
	/// refused.
	/// </summary>
	private const int MinSize = 2;
	private const int MaxSize = 16;

	/// <summary>
	/// Seconds that the suggest button stays disabled after a refresh.
	/// </summary>
	private const float SuggestLength = 7.0f;

	private UIInput input = null;
	private GameOptionManager gameOptionManager = null;
	private UISprite spriteInactive = null;
	/// <summary>
	/// buttonState becomes ProcessDelayButton on a refresh. buttonLapse records Time.time at that
	/// moment, and the wait is measured from it.
	/// </summary>
	private ButtonState buttonState = ButtonState.None;

	private float buttonLapse = 0.0f;

	private WordFilter wordFilter = new WordFilter();

	private FriendsData searchFriendsData = new FriendsData();

	/// <summary>
	/// Cached suggestion results. The cache persists across shows and is only emptied by
	/// SuggestDataClear or a suggest-button refresh.
	/// </summary>
	private List<FriendsData> suggestdDatas = new List<FriendsData>();

	public override void SetType()
	{
		wndType = WndType.FriendsSerach;
	}

	protected override void InitUILabelSetter()
	{ 
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType("ButtonSuggestedFriends/Label", TextType.FriendsSearchWnd_InitUILabelSetter01);
		uiLabelSetter.AddLabelPathAndTextType("InputName/LabelName", TextType.FriendsSearchWnd_InitUILabelSetter02);
		uiLabelSetter.SetUILabelText();
	}

	protected override void SetWndVariable()
	{
		gameOptionManager = MonoSingleton<UtilManager>.Instance.FindComponent<GameOptionManager>("GameOptionManager");
		if(gameOptionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		input = MonoSingleton<UtilManager>.Instance.GetChild<UIInput>(GameObjectNameInputName, transform);
		spriteInactive = MonoSingleton<UtilManager>.Instance.GetChild<UISprite>(SpriteNameInactive, transform);
	}

	/// <summary>
	/// With an empty cache it only sends a suggestion request and draws nothing. Otherwise it
	/// clears the input and redraws from the cache.
	/// </summary>
	protected override void OnShow()
	{
		if(suggestdDatas.Count == 0)
		{
			SendSuggestedFriends();
			return;
		}

		input.value = string.Empty;
		ShowSggestedFriends();
	}

	private void SendSuggestedFriends()
	{
		if(sendActionManager == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		sendActionManager.AddArgument(SendActionFriends.SubType.Suggest);
		// The account slot is 0 and the name slot is empty, the same layout that a search fills
		// with the typed name.
		sendActionManager.AddArgument(0);
		sendActionManager.AddArgument(string.Empty);
		sendActionManager.Do(ClientPacketID.ClientFriends);
	}

	/// <summary>
	/// Sorts the cache with LogoutDateSort and skips anyone whose account already appears in the
	/// player's friends data of any type. Row numbers stay consecutive: if B is skipped among A, B
	/// and C, then A gets 1 and C gets 2.
	/// </summary>
	public void ShowSggestedFriends()
	{
		if(uiGrid == null || uiScrollView == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		DestroyGridChilds();
		List<FriendsData> friends = userManager.Friends.GetDatas(userManager.MyAccount);

		int index = 1;

		suggestdDatas.Sort(FriendsData.LogoutDateSort);
		foreach(var suggestdData in suggestdDatas)
		{
			if(friends.Find(x => x.TheFriendAccount == suggestdData.TheFriendAccount) != null)
			{
				continue;
			}

			AddChild(index, suggestdData, uiGrid.gameObject, GetPrefab(0));
			++index;
		}

		ResetPosition();
	}

	protected override void OnHide()
	{
		input.value = string.Empty;
		searchFriendsData.Clear();
	}

	public override void OnClick(string buttonName, GameObject theGameObject)
	{
		if(friendsWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if(buttonName.Equals(ButtonNameFind))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			SendFriendsSearch();
		}

		if(buttonName.Equals(ButtonNameDeck))
		{
			ShowDeck(theGameObject);
		}

		if(buttonName.Equals(ButtonNameAdd))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

			// Adding is refused while 30 or more outgoing requests are pending, and then while the
			// friend count is 30 or more, checked in that order.
			if(userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.RequestWait) >= 30)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsSearchWnd_OnClick01), MessageWnd.Type.Ok, null, null);
				return;
			}

			if(userManager.Friends.GetTypeAmmount(userManager.MyAccount, (int)FriendsData.Type.Friend) >= 30)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.FriendsSearchWnd_OnClick02), MessageWnd.Type.Ok, null, null);
				return;
			}

			SendFriends(theGameObject, SendActionFriends.SubType.Add);
		}

		if(buttonName.Equals(ButtonNameSuggestedFriends))
		{
			MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);
			suggestdDatas.Clear();
			SendSuggestedFriends();

			// Empties the cache before asking again, then locks the button until
			// OnProcessDelayButton unlocks it.
			SetActiveButton(false, Color.gray);
			buttonLapse = Time.time;
			buttonState = ButtonState.ProcessDelayButton;
		}
	}

	/// <summary>
	/// Checks the input in order: missing dependencies, empty text, text equal to the input's
	/// default text, length outside 2 to 16, and then the word filter. Only Korean language
	/// settings check for slang. Other languages only check the format.
	/// </summary>
	private void SendFriendsSearch()
	{
		if(input == null || sendActionManager == null || gameOptionManager == null)
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do01), MessageWnd.Type.Ok, null, null);
			return;
		}

		if(string.IsNullOrEmpty(input.value))
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send01), MessageWnd.Type.Ok, null, null);
			return;
		}

		if(input.value.Equals(input.defaultText))
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send01), MessageWnd.Type.Ok, null, null);
			return;
		}

		if(input.value.Length < MinSize || input.value.Length > MaxSize)
		{
			Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.ReceiveActionNickname_Do02), MessageWnd.Type.Ok, null, null);
			return;
		}

		if(gameOptionManager.Language == TextManager.LanguageType.Korean)
		{
			WordFilter.FilterType filterType = wordFilter.Do(input.value);

			if(filterType == WordFilter.FilterType.Slang)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send02), MessageWnd.Type.Ok, null, null);
				return;
			}

			if(filterType == WordFilter.FilterType.WrongFormat)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send03), MessageWnd.Type.Ok, null, null);
				return;
			}
		}
		else
		{
			WordFilter.FilterType filterType = wordFilter.DoForeign(input.value);

			if(filterType == WordFilter.FilterType.WrongFormat)
			{
				Message(MonoSingleton<TextManager>.Instance.GetValue(TextType.LobbyNicknameWnd_Send03), MessageWnd.Type.Ok, null, null);
				return;
			}
		}

		sendActionManager.AddArgument(SendActionFriends.SubType.Search);
		sendActionManager.AddArgument(0);
		sendActionManager.AddArgument(input.value);
		sendActionManager.Do(ClientPacketID.ClientFriends);
	}

	/// <summary>
	/// A null result or account 0 returns early, so the grid keeps what it showed. A real hit
	/// replaces the grid with a single row numbered 1.
	/// </summary>
	public void SetSearchData(FriendsData friendsData)
	{
		if(searchFriendsData == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog();
			return;
		}

		if(friendsData == null || friendsData.TheFriendAccount == 0)
		{
			return;
		}
		
		DestroyGridChilds();
		input.value = string.Empty;
		searchFriendsData.Set(friendsData);
		AddChild(1, searchFriendsData, uiGrid.gameObject, GetPrefab(0));
		ResetPosition();
	}

	/// <summary>
	/// Only adds to the cache. Nothing is drawn until ShowSggestedFriends runs.
	/// </summary>
	public void AddSuggestedData(FriendsData friendsData)
	{
		if(friendsData == null || friendsData.TheFriendAccount == 0)
		{
			return;
		}

		suggestdDatas.Add(friendsData);
	}

	public void SuggestDataClear()
	{
		suggestdDatas.Clear();
	}

	/// <summary>
	/// Turns the collider off and shows the inactive sprite over the button while locked, and does
	/// the reverse to unlock.
	/// </summary>
	private void SetActiveButton(bool active, Color color)
	{
		UIButton uiButton = MonoSingleton<UtilManager>.Instance.GetChild<UIButton>(ButtonNameSuggestedFriends, transform);
		if(uiButton == null || spriteInactive == null)
		{
			return;
		}

		BoxCollider boxCollider = uiButton.GetComponent<BoxCollider>();
		if(boxCollider == null)
		{
			return;
		}

		boxCollider.enabled = active;
		spriteInactive.gameObject.SetActive(!active);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if(buttonState == ButtonState.ProcessDelayButton)
		{
			OnProcessDelayButton();
		}
	}

	/// <summary>
	/// If clicked when Time.time was 10.0, the button unlocks on the first update at 17.0 or later,
	/// and the state returns to None.
	/// </summary>
	private void OnProcessDelayButton()
	{
		if(Time.time - buttonLapse < SuggestLength)
		{
			 return;
		}

		SetActiveButton(true, Color.white);
		buttonState = ButtonState.None;
	}

	private enum ButtonState
	{
		None = 0,
		ProcessDelayButton,
	}
}
