using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The collection jobs (lobby.md §1 rows 5-6, 12-17, 19) as a player does them in the Player, against the server stand-in.
public class CollectionTests
{
	/// <summary>
	/// Asks the TextManager singleton for the game's own text of a TextType, so assertions compare
	/// against what the game itself would show.
	/// </summary>
	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}

	// The titles of the cards a list shows, in order (a card is a button with a LabelTitle under it).
	private static List<string> Titles(string screen, string item)
	{
		// An item's title is counted only when the line right after its "<item>" line is a
		// LabelTitle. The loop stops one line early, so lines[i + 1] always exists. Trim removes
		// the screen's indentation, so "  <CardItem(Clone)>" followed by "    LabelTitle: Archer"
		// yields "Archer".
		List<string> titles = new List<string>();
		string[] lines = screen.Split('\n');
		for (int i = 0; i + 1 < lines.Length; ++i)
		{
			if (lines[i].Trim() == "<" + item + ">" && lines[i + 1].Trim().StartsWith("LabelTitle: "))
				titles.Add(lines[i + 1].Trim().Substring("LabelTitle: ".Length));
		}
		return titles;
	}

	// The deck list's highlighted deck: the one whose selection sprite shows.
	private static string HighlightedDeck()
	{
		// Reads scene objects rather than screen text. It returns the name of the first active
		// DeckItem whose SpriteSelected child is active, or null when no deck is highlighted.
		foreach (DeckItem item in UnityEngine.Object.FindObjectsOfType(typeof(DeckItem)))
		{
			if (item.gameObject.activeInHierarchy && item.transform.Find("PanelFoward/SpriteSelected").gameObject.activeSelf)
				return item.transform.Find("PanelFoward/LabelName").GetComponent<UILabel>().text;
		}
		return null;
	}

	// A returning player's second deck: the same 24 cards under another name.
	private static void SecondDeck(Account a)
	{
		// ToList gives the second deck its own copy of the card list rather than sharing the first
		// deck's list.
		a.decks.Add(new Account.Deck { id = 2, name = "Deck 2", cards = a.decks[0].cards.ToList() });
	}

	// Fills the deck being made with all 24 cards, the list's two pages.
	private static string DragAllCardsIntoTheDeck(UnityPlayer player)
	{
		// Sixteen drags fill from the first page, then the arrow turns to the second page for the
		// other eight (16 + 8 = 24); only the screen after the last drag is returned.
		for (int i = 0; i < 16; ++i) player.Execute("drag CardItem(Clone) DeckEditWnd");
		player.Execute("click ButtonArrowRight");
		string screen = null;
		for (int i = 0; i < 8; ++i) screen = player.Execute("drag CardItem(Clone) DeckEditWnd");
		return screen;
	}

	[Fact]
	public void LobbyButtonsOpenMyCardsTheCardBookAndTheLeaderAndBackReturnsToTheLobby()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();

			// Each lobby button must open its own window header, and Back from each must come back
			// to "[Lobby]".
			Assert.Contains("[MyCard]", player.Execute("click ButtonMyCard"));
			Assert.Contains("[Lobby]", player.Execute("click ButtonBack"));
			Assert.Contains("[Book]", player.Execute("click ButtonCardBook"));
			Assert.Contains("[Lobby]", player.Execute("click ButtonBack"));
			string leader = player.Execute("click ButtonLeader");
			Assert.Contains("[Leader]", leader);
			Assert.DoesNotContain("[Lobby]", leader);
			Assert.Contains("[Lobby]", player.Execute("click ButtonBack"));
		}
	}

	[Fact]
	public void TheBackKeyInTheLobbyAsksAndOkQuitsTheGame()
	{
		using (World world = new World())
		{
			world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.End;
			UnityPlayer player = world.Start();
			player.Login();

			// The game's notice comes first: closed, the lobby takes the back key.
			player.Execute("click WebViewWnd(Clone)/ButtonCancel");
			// Gives the game a second after the notice closes before the Escape key goes in.
			player.Execute("wait 1");
			string screen = player.Execute("key Escape");
			Assert.Contains("LabelMessage: " + TextOf(TextType.LobbyWnd_OnClick01), screen);
			player.Execute("click ButtonOkCancelTypeOk");
			Assert.True(player.Quit);
		}
	}

	[Fact]
	public void MyCardsListsTheOwnCardsByPageAndSortsThemByHighMana()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();

			string screen = player.Execute("click ButtonMyCard");
			// Twenty-four owned cards fill two pages of items, 8 on the first and 4 after the
			// right arrow.
			Assert.Contains("LabelCountCardList: 24", screen);
			Assert.Equal(8, Titles(screen, "CardItem(Clone)").Count);
			Assert.Equal(4, Titles(player.Execute("click ButtonArrowRight"), "CardItem(Clone)").Count);

			player.Execute("click ButtonFilter");
			// The filter panel is opened once, and both sort buttons are clicked from it;
			// descending mana puts Armor Man first and ascending puts Archer first.
			List<string> sorted = Titles(player.Execute("click ButtonHighMana"), "CardItem(Clone)");
			Assert.Equal("Armor Man", sorted[0]);
			List<string> rising = Titles(player.Execute("click ButtonLowMana"), "CardItem(Clone)");
			Assert.Equal("Archer", rising[0]);

			string big = player.Execute("click CardItem(Clone) Archer");
			Assert.Contains("[MyCardShowBig]", big);
			// Only the "0/" prefix is checked, so the upper experience bound shown after the slash
			// does not matter.
			Assert.Contains("LabelEntityExp: 0/", big);
		}
	}

	[Fact]
	public void MakingADeckOf24CardsPutsItInTheDeckListWithItsCards()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonMyCard");
			player.Execute("click ButtonMake");

			Assert.Contains("LabelCountDeckEdit: 24", DragAllCardsIntoTheDeck(player));
			player.Execute("click ButtonOK");
			// The test waits here rather than reading OK's screen; the count of 2 is the starter
			// Deck 1 plus the deck just made.
			string list = player.WaitFor("LabelCount: 2");

			// Named after its highest-mana card, as the game names a deck left with its default name; now the active one.
			Assert.Contains("LabelName: Armor Man", list);
			Assert.Equal("Armor Man", HighlightedDeck());
			string deck = player.Execute("click DeckItem(Clone) Armor Man");
			Assert.Contains("LabelCountDeckEdit: 24", deck);
			// The editor shows 12 MyCardItemSmall titles for the deck's 24 cards.
			Assert.Equal(12, Titles(deck, "MyCardItemSmall(Clone)").Count);
		}
	}

	[Fact]
	public void SavingADeckThatIsNotFullShowsTheGamesMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonMyCard");
			player.Execute("click ButtonMake");
			player.Execute("drag CardItem(Clone) DeckEditWnd");

			// A deck with a single card is refused with DeckSender_Make, and the editor stays open
			// with its count still at 1.
			string screen = player.Execute("click ButtonOK");

			Assert.Contains("LabelMessage: " + TextOf(TextType.DeckSender_Make), screen);
			Assert.Contains("LabelCountDeckEdit: 1", screen);
		}
	}

	[Fact]
	public void EditingADeckSavesItsNewNameAndCards()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonMyCard");
			player.Execute("click DeckItem(Clone) Deck 1");
			// A card out of the deck and back in, and a new name.
			player.Execute("drag MyCardItemSmall(Clone) CardListWnd Archer");
			Assert.Contains("LabelCountDeckEdit: 23", player.Screen());
			Assert.Contains("LabelMessage: " + TextOf(TextType.DeckSender_Renew), player.Execute("click ButtonOK"));
			player.Execute("click ButtonOkTypeOk");
			player.Execute("drag CardItem(Clone) DeckEditWnd Archer");
			player.Execute("click ButtonEtc");
			player.Execute("click ButtonEdit");
			player.Execute("type InputName Rangers");

			// This OK saves both the name and the cards; the list then shows Rangers and no longer
			// shows Deck 1.
			string list = player.Execute("click ButtonOK");

			Assert.Contains("[DeckList]", list);
			Assert.Contains("LabelName: Rangers", list);
			Assert.DoesNotContain("LabelName: Deck 1", list);
		}
	}

	[Fact]
	public void DeletingADeckTakesItOffTheDeckList()
	{
		using (World world = new World())
		{
			// SecondDeck gives the new account Deck 2, so there is a deck that may be deleted.
			world.Server.NewAccountSetup = SecondDeck;
			UnityPlayer player = world.Start();
			player.Login();
			Assert.Contains("LabelCount: 2", player.Execute("click ButtonMyCard"));
			player.Execute("click DeckItem(Clone) Deck 2");
			player.Execute("click ButtonEtc");

			Assert.Contains("LabelMessage: " + TextOf(TextType.DeckListWnd_OnClick), player.Execute("click ButtonDelete"));
			// Confirming the delete brings the list count back to 1.
			string list = player.Execute("click ButtonOkCancelTypeOk");

			Assert.Contains("LabelCount: 1", list);
			Assert.DoesNotContain("Deck 2", list);
		}
	}

	[Fact]
	public void TheOnlyDeckCannotBeDeleted()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonMyCard");
			player.Execute("click DeckItem(Clone) Deck 1");
			player.Execute("click ButtonEtc");
			player.Execute("click ButtonDelete");

			// With Deck 1 the only deck, confirming the delete shows DeckListWnd_MessageAction01
			// instead, and all 24 cards are still in the editor.
			string screen = player.Execute("click ButtonOkCancelTypeOk");

			Assert.Contains("LabelMessage: " + TextOf(TextType.DeckListWnd_MessageAction01), screen);
			Assert.Contains("LabelCountDeckEdit: 24", screen);
		}
	}

	[Fact]
	public void ChoosingADeckAndOkMakesItTheActiveDeck()
	{
		using (World world = new World())
		{
			world.Server.NewAccountSetup = SecondDeck;
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonMyCard");
			Assert.Equal("Deck 1", HighlightedDeck());

			player.Execute("click DeckItem(Clone) Deck 2");
			player.Execute("click ButtonOK");

			// HighlightedDeck reads scene objects, so the test waits for the deck list to come
			// back before checking the highlight.
			player.WaitFor("[DeckList]");
			Assert.Equal("Deck 2", HighlightedDeck());
		}
	}

	[Fact]
	public void TheMyCardTutorialWalksANewPlayerThroughEditingTheDeck()
	{
		using (World world = new World())
		{
			world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.MyCard;
			UnityPlayer player = world.Start();
			player.Login();

			// At the MyCard tutorial stage, ButtonMyCard opens the tutorial window instead of the
			// plain card screen.
			Assert.Contains("[MyCardTutorial]", player.Execute("click ButtonMyCard"));
			// Lina's lines, then the pointer on the deck; out with a card, then the filter, newest first, and in with it.
			ClickUntil(player, "ButtonSpeech", "LabelMessage", TextOf(TextType.MyCardTutorialWnd_OnProcessUpdaterEnd03));
			player.Execute("click Button(Clone)");
			ClickUntil(player, "ButtonSpeech", "Notice", TextOf(TextType.MyCardTutorialWnd_OnProcessUpdaterEnd05));
			player.Execute("drag MyCardItemSmall(Clone) CardListWnd");
			ClickUntil(player, "ButtonSpeech", "Notice", TextOf(TextType.MyCardTutorialWnd_OnProcessUpdaterEnd06));
			player.Execute("click Button(Clone)");
			Assert.Contains(TextOf(TextType.MyCardTutorialWnd_OnProcessFilterSort), player.Execute("click Button(Clone)"));
			// The card taken out is dragged back in from Form01, which brings the deck back to 24.
			player.Execute("drag Form01/CardItem(Clone) DeckEditWnd");
			Assert.Contains("LabelCountDeckEdit: 24", player.Screen());
			ClickUntil(player, "ButtonSpeech", "Notice", TextOf(TextType.MyCardTutorialWnd_OnProcessFilter));

			string done = player.Execute("click Button(Clone)");

			Assert.Contains("[DeckList]", done);
			// Finishing the tutorial returns to the deck list and moves the account's stage on to
			// AI02GameBefore, read through the scene's UserManager.
			Assert.Contains(TextOf(TextType.QuestTutorialWnd_OnProcessUpdaterEnd02), done);
			UserManager user = UnityEngine.Object.FindObjectOfType<UserManager>();
			Assert.Equal(TutorialStage.TutorialStageType.AI02GameBefore, user.Player.GetTutorialStage(user.MyAccount));
		}
	}

	// Clicks the button until the screen shows the text (the tutorial's speech runs line by line).
	private static void ClickUntil(UnityPlayer player, string button, string what, string text)
	{
		// The screen is checked before every click, so text already showing costs no click. After
		// at most 30 clicks, the assertion fails with the whole screen in its message.
		for (int i = 0; i < 30 && !player.Screen().Contains(text); ++i) player.Execute("click " + button);
		Assert.True(player.Screen().Contains(text), what + " never showed \"" + text + "\":\n" + player.Screen());
	}

	[Fact]
	public void TheCardBookShowsAUnitsDetailAndRange()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			string book = player.Execute("click ButtonCardBook");
			// The card book lists 10 CardItemSmall items.
			Assert.Equal(10, Titles(book, "CardItemSmall(Clone)").Count);

			string unit = player.Execute("click CardItemSmall(Clone) Archer");

			Assert.Contains("[BookCard]", unit);
			Assert.Contains("LabelTitle: Archer", unit);
			Assert.Contains("LabelKind: Unit", unit);
			Assert.Contains("[BookRange]", unit);
			// The unit info comes in after the card opens, so the test waits for it. Back must
			// leave no "[BookUnit]" window behind.
			player.WaitFor("[BookUnitInfo]");
			string back = player.Execute("click ButtonBack");
			Assert.Contains("[BookCardList]", back);
			Assert.DoesNotContain("[BookUnit]", back);
		}
	}

	[Fact]
	public void ChoosingAnotherLeaderAndOkMakesItTheLeader()
	{
		using (World world = new World())
		{
			// A second leader, Jason (id 999), gives the leader screen something else to choose.
			world.Server.NewAccountSetup = a => a.leaders.Add(new Account.Card { id = 999, type = (int)Identifier.Type.LeaderJason });
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonLeader");

			Assert.Contains("LabelName: Jason", player.Execute("click LeaderItem(Clone) Jason"));
			string screen = player.Execute("click ButtonOK");

			// Single fails unless exactly one LabelLeaderNotice line is shown. The notice must end
			// with the format's text after "{1}". For a format "A {0} B {1} C", the expected
			// ending is " C".
			string notice = screen.Split('\n').Single(line => line.Trim().StartsWith("LabelLeaderNotice: "));
			string format = TextOf(TextType.LeaderNoticeSetter_SetNoticeLabel);
			Assert.Contains("Jason", notice);
			Assert.EndsWith(format.Substring(format.IndexOf("{1}") + 3), notice);
			UserManager user = UnityEngine.Object.FindObjectOfType<UserManager>();
			// The choice must also reach the account's leader selection in UserManager, not just
			// the notice.
			Assert.Equal(Identifier.Type.LeaderJason, user.Leader.GetSelectType(user.MyAccount));
		}
	}

	[Fact]
	public void ChoosingTheLeaderOneHasShowsTheGamesNotice()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonLeader");
			// The first LeaderItem is the leader the account already has, so OK gives
			// NotChangeLeader.
			player.Execute("click LeaderItem(Clone)");

			Assert.Contains("LabelLeaderNotice: " + TextOf(TextType.LeaderNoticeSetter_NotChangeLeader), player.Execute("click ButtonOK"));
		}
	}

	// A card shown big sells from its sell window: a third Archer, out of the deck, goes for its gold (a common card's
	// 5, x/xfragment); the Fighters, both in the deck, stay with the game's message.
	[Fact]
	public void ACardOutOfTheDeckSellsForGoldAndOneInTheDeckDoesNot()
	{
		using (World world = new World())
		{
			// Card 900 is a third Archer, which is in no deck; that makes the card list count 25.
			world.Server.NewAccountSetup = a => a.cards.Add(new Account.Card { id = 900, type = (int)Identifier.Type.Archer });
			UnityPlayer player = world.Start();
			player.Login();
			Assert.Contains("LabelCountCardList: 25", player.Execute("click ButtonMyCard"));
			player.Execute("click CardItem(Clone) Archer");
			Assert.Contains("[MyCardSell]", player.Execute("click Card"));

			string sold = player.Execute("click ButtonYes");
			player.Execute("click ButtonOk");
			player.Execute("click CardItem(Clone) Fighter");
			player.Execute("click Card");
			string kept = player.Execute("click ButtonYes");

			// Selling gives 5 gold, and the gold label reads 1005, meaning the account started at
			// 1000. The count drops back to 24.
			Assert.Contains("LabelMessage: " + string.Format(TextOf(TextType.ReceiveActionCardDelete_Do01), 5), sold);
			Assert.Contains("LabelGold: " + string.Format(TextOf(TextType.MyCardSellWnd_CardSell), 1005), sold);
			Assert.Contains("LabelCountCardList: 24", sold);
			// Fighter is in Deck 1, so its sale is refused with a message naming the deck, and the
			// count stays 24.
			Assert.Contains("LabelMessage: " + string.Format(TextOf(TextType.MyCardSellWnd_CheckSendCardDelete01), "Deck 1"), kept);
			Assert.Contains("LabelCountCardList: 24", kept);
		}
	}

	// The deck rule (UserDeck, DeckData): a deck is exactly 24 owned cards, at most two of a card.
	[Fact]
	public void ADeckIsExactly24OwnedCardsWithAtMostTwoOfACard()
	{
		Dictionary<int, User> users = new Dictionary<int, User> { { 1, new User() } };
		UserCard cards = new UserCard();
		cards.Init(users);
		UserDeck decks = new UserDeck();
		decks.Init(users);
		// Cards 1-24 get types (id + 1) / 2, so ids 1 and 2 are type 1 and ids 23 and 24 are type
		// 12. Cards 25 and 26 add two more of type 1, so type 1 is owned four times.
		for (int id = 1; id <= 26; ++id) cards.Add(1, id, id <= 24 ? (id + 1) / 2 : 1);
		Dictionary<int, int> types = Enumerable.Range(1, 12).ToDictionary(t => t, t => 2);

		// Twelve types at two each is 24 cards; one less of type 12 makes 23, and the deck is
		// refused.
		types[12] = 1;
		Assert.False(decks.Make(1, "Short", types));
		types[12] = 2;
		// This is still 24 cards in all, but three of type 1. The refusal comes from the
		// two-per-card rule, since four of type 1 are owned.
		types[1] = 3;
		types[2] = 1;
		Assert.False(decks.Make(1, "Three", types));
		types[1] = 2;
		types[2] = 2;
		Assert.True(decks.Make(1, "Full", types));
		Assert.Equal(24, decks.GetDatas(1).Single().GetDatas().Count);
	}
}
