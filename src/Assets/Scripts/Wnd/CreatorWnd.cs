/*
 * Runs the credits screen as a state machine advanced once per OnUpdate. OnShow hides the lobby,
 * starts the credit music and starts the title and card tweens. When the title tween finishes,
 * EndTitle starts dealing cards. One card is added per pass, with a 3 second wait between cards,
 * until a "*" separator entry or the end of the list. After a 3.6 second pause, the cards are
 * played back out from newest to oldest. Then either the next group starts or the logo tween
 * plays. When the logo finishes, EndLogo waits 3 seconds and hides the window. EndTitle, EndLogo
 * and DestroyCards are called only by name from tween finish events. OnHide restores the lobby and
 * resets the setter for the next showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatorWnd : Wnd
{
	// State
	private enum State
	{
		None                  = 0, // None
		ActionAddChild        = 1, // In Action - AddChild
		ActionReverseChild    = 2, // In Action - ReverseChild
		ProcessWaitEnd        = 3, // In Procession - WaitEnd
		ProcessReverseWaitEnd = 4, // In Procession - ReverseWaitEnd
		End                   = 5, // Action - End
		EndLogo               = 6, // Action - EndLogo
	};

	// PrefabType
	private enum PrefabType
	{
		CardItem = 0,
	};

	// State
	private State state;

	// Class
	private LobbyWnd                  lobbyWnd;
	private CreatorWndSetter          creatorSetter = new CreatorWndSetter();
	private GameObject                gameObjectCards;
	private List<CardItemCreator>     cardItems = new List<CardItemCreator>();
	
	// Value
	private float lapse;
	private int   reverseNum;

	// GameObjct
	private const string GameObjectNameCards = "Cards";
	private const string ButtonNameSkip       = "ButtonSkip";

	// Constants
	private const float WaitLength        = 3.0f;
	private const float ReverseWaitLength = 3.6f;

	public CreatorWnd()
	{
	}

	public override void SetType()
	{
		wndType = WndType.Creator;
	}

	protected override void OnInit()
	{
		backButtonName = "backButton";

		TopWnd topWnd = MonoSingleton<UtilManager>.Instance.FindComponent<TopWnd>("TopWnd");
		if (topWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(1);
			return;
		}

		lobbyWnd = topWnd.FindChild(WndType.Lobby) as LobbyWnd;
		if (lobbyWnd == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(2);
			return;
		}

		Transform theTransform = transform.FindChild(GameObjectNameCards);
		if (theTransform == null)
		{
			MonoSingleton<CLog>.Instance.ErrorLog(3);
			return;
		}
		gameObjectCards = theTransform.gameObject;

		creatorSetter.Init(gameObjectCards);

		InitUILabelSetter();
	}

	protected override void InitUILabelSetter()
	{
		uiLabelSetter.Init(transform);
		uiLabelSetter.AddLabelPathAndTextType(ButtonNameSkip + "/Label", TextType.CreatordWnd_InitUILabelSetter01);
		uiLabelSetter.SetUILabelText();
	}

	public override void OnClick(string buttonName, GameObject gameObject)
	{
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.CommonClick);

		// The skip button and the back button both close the credits at any point.
		if (buttonName.Equals(ButtonNameSkip) || buttonName.Equals(backButtonName))
		{
			Hide();
		}
	}

	protected override void OnShow()
	{
		if (lobbyWnd == null || creatorSetter == null)
		{
			return;
		}

		// Playing sounds are stopped first, so the credit music replaces the lobby music.
		MonoSingleton<SoundManager>.Instance.Stop(true, Sound.Type.None, 0);
		MonoSingleton<SoundManager>.Instance.Play(Sound.Type.BGMCredit);

		// Cards left from an earlier showing are cleared before the title and card tweens start
		// again.
		DestroyCards();

		creatorSetter.OnShow();
		lobbyWnd.gameObject.SetActive(false);
		MonoSingleton<GA>.Instance.LogScreen("Creator");
	}

	protected override void OnUpdate()
	{
		if (state == State.ActionAddChild)
		{
			AddChild();
		}
		else if (state == State.ActionReverseChild)
		{
			ReverseChild();
		}
		else if (state == State.ProcessWaitEnd)
		{
			OnProcessWaitEnd();
		}
		else if (state == State.ProcessReverseWaitEnd)
		{
			OnProcessReverseWaitEnd();
		}
		else if (state == State.End)
		{
			OnProcessEnd();
		}
		else if (state == State.EndLogo)
		{
			OnProcessEndLogo();
		}
	}

	private void AddChild()
	{
		if (creatorSetter == null || cardItems == null)
		{
			return;
		}

		// A "*" entry ends the current group without adding a card, so the pause is timed from the
		// previous card's lapse.
		if (creatorSetter.CheckStringStar() == true)
		{
			state = State.ProcessReverseWaitEnd;
			return;
		}

		CardItemCreator cardItem = creatorSetter.SetCardItem(GetPrefab((int)PrefabType.CardItem));
		if (cardItem == null)
		{
			return;
		}
		cardItems.Add(cardItem);

		lapse = Time.time;
		// Once the entry list is used up, the last group is played out in the same way as a group
		// ended by "*".
		if (creatorSetter.CheckCreatorMaX() == true)
		{
			state = State.ProcessReverseWaitEnd;
		}
		else
		{
			state = State.ProcessWaitEnd;
		}
	}

	private void ReverseChild()
	{
		if (gameObjectCards == null)
		{
			return;
		}

		// The gap between exits shrinks as more cards go. With 5 cards, reverseNum 4 waits 0.3 − 1
		// × 0.05 = 0.25 s, then 0.2, 0.15 and 0.1, and index 0 waits 0.05 s.
		if (Time.time - lapse < 0.3f - (cardItems.Count - reverseNum) * 0.05f)
		{
			return;
		}
		lapse = Time.time;

		// reverseNum is decremented after indexing, so the loop ends one pass after card 0 starts
		// leaving.
		cardItems[reverseNum--].ReverseTween();
		if (reverseNum >= 0)
		{
			return;
		}

		// Only the oldest card, which leaves last, sends DestroyCards when its exit tween
		// finishes. That clears the whole group once it is off screen.
		cardItems[0].EndTween(gameObject);
		if (creatorSetter.CheckCreatorMaX() == true)
		{
			state = State.End;
		}
		else
		{
			state = State.ProcessWaitEnd;
		}
	}

	private void OnProcessWaitEnd()
	{
		if (gameObjectCards == null)
		{
			return;
		}

		if (Time.time - lapse < WaitLength)
		{
			return;
		}

		state = State.ActionAddChild;
	}

	private void OnProcessReverseWaitEnd()
	{
		if (Time.time - lapse < ReverseWaitLength)
		{
			return;
		}

		// The count is taken from the Cards object's children rather than from cardItems, to find
		// the newest card.
		reverseNum = gameObjectCards.transform.childCount - 1;

		state = State.ActionReverseChild;
	}

	private void OnProcessEnd()
	{
		if (creatorSetter == null)
		{
			return;
		}

		// The logo waits 0.3 s per card in cardItems; with 5 cards that is 1.5 s after the last
		// exit began.
		if (Time.time - lapse < cardItems.Count * 0.3f)
		{
			return;
		}

		creatorSetter.ActionTween(CreatorWndSetter.Tweener.Logo);

		// The state is set to None because the logo tween's finish event calls EndLogo, which
		// restarts the timing.
		state = State.None;
	}

	private void OnProcessEndLogo()
	{
		if (Time.time - lapse < WaitLength)
		{
			return;
		}

		Hide();
	}

	protected override void OnHide()
	{
		if (lobbyWnd == null || creatorSetter == null)
		{
			return;
		}

		// The state is cleared first so no further OnUpdate step runs on a hidden window.
		state = State.None;

		DestroyCards();

		lobbyWnd.Show();

		creatorSetter.ResetSetter();
	}

	private void DestroyCards()
	{
		if (cardItems == null || gameObjectCards == null)
		{
			return;
		}

		// Clearing the list together with the child objects keeps cardItems indexes matched to the
		// cards on screen.
		cardItems.Clear();

		NGUITools.DestroyChildren(gameObjectCards.transform);
	}

	private void EndTitle()
	{
		state = State.ActionAddChild;
	}

	private void EndLogo()
	{
		state = State.EndLogo;

		// The 3 second wait before hiding starts from the moment the logo finishes.
		lapse = Time.time;
	}
}
