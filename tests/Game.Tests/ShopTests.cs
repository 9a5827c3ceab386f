/*
 * Drives the game client through the shops and checks what the player sees afterwards: prices,
 * gold, gems, fragments, cards, leaders, tickets and the roulette's timer. Each test makes a
 * World, and ShopPlay.LogIn shapes the device account through Server.PrepareAccount before the
 * client logs in. The tests then click buttons by name and assert on the screen text that Execute,
 * WaitFor and Screen return. Expected messages are read from the game's TextManager, so the
 * assertions follow its texts. Cash products never succeed, because the server only hands out a
 * payload and replies 1 (not verified) to every receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The shops as a player uses them: card packs, leaders, gems and tickets (the billing stand-in answers unpaid), the
// rotation shop and the roulette.
public class ShopTests
{
	[Fact]
	public void ABoughtPackOpensAndItsCardsJoinTheCardListForItsGold()
	{
		using (World world = new World())
		{
			// The popup's pack info is formatted with 5 and 100: the pack's card count and its
			// gold price.
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonShop");
			Assert.Contains(string.Format(ShopPlay.Text(TextType.ShopPackPopUpWnd_SetPackInfo03), 5, 100),
				ShopPlay.ClickNth(player, "ShopItem(Clone)", 0));
			player.Execute("click ButtonOk");
			// Paying 100 gold leaves 900, which the shop shows once the pack opens.
			Assert.Contains("LabelGold: 900", player.WaitFor("[PackOpen]"));
			// This first table lists every card drawn; the list is replaced below only when a
			// second table follows.
			List<string> cards = ShopPlay.Titles(player.WaitFor("<ButtonOk>", 10f));
			// Cards the player already had two of turn into fragments; the others stay on the table.
			string table = player.Execute("click ButtonOk");
			// A second PackOpen window holds the cards that stayed, so its titles replace the
			// list.
			if (table.Contains("[PackOpen]"))
			{
				cards = ShopPlay.Titles(table);
				player.Execute("click ButtonOk");
			}
			player.Execute("click ButtonBack");
			string myCards = player.Execute("click ButtonMyCard");

			// The count is 24 cards held before buying plus the cards kept; cards turned into
			// fragments never join the list.
			Assert.Contains("LabelCountCardList: " + (24 + cards.Count), myCards);
			Assert.Empty(cards.Except(ShopPlay.CardList(player)));
		}
	}

	[Fact]
	public void APackCostingMoreGoldThanThePlayerHasShowsTheShopsMessage()
	{
		using (World world = new World())
		{
			// With 60 gold against the 100 gold price, OnBuy answers 3, and the message names the
			// 40 gold missing.
			UnityPlayer player = ShopPlay.LogIn(world, a => a.gold = 60);
			player.Execute("click ButtonShop");
			ShopPlay.ClickNth(player, "ShopItem(Clone)", 0);
			string screen = player.Execute("click ButtonOk");

			Assert.Contains(string.Format(ShopPlay.Text(TextType.ShopSender_CheckPay01), 40,
				ShopPlay.Text(TextType.ShopSender_PayTypeName01)), screen);
			Assert.Contains("LabelGold: 60", screen);
			Assert.DoesNotContain("[PackOpen]", screen);
		}
	}

	[Fact]
	public void APackSoldOnceLeavesTheShopWhenBought()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonShop");
			// Five items before the purchase and four after: a product with a purchase limit
			// leaves the list once bought up to that limit.
			Assert.Equal(5, Regex.Matches(player.Screen(), "<ShopItem\\(Clone\\)>").Count);
			ShopPlay.ClickNth(player, "ShopItem(Clone)", 1);
			player.Execute("click ButtonOk");

			Assert.Contains(ShopPlay.Text(TextType.ReceiveActionReceipt_Do03), player.WaitFor("[PackOpen]"));
			// The pack is paid in gems: the 50 gems held less a price of 20 leave 30.
			Assert.Contains("LabelGem: 30", player.Screen());
			Assert.Equal(4, Regex.Matches(player.Screen(), "<ShopItem\\(Clone\\)>").Count);
		}
	}

	[Fact]
	public void ALeaderBoughtWithTheWelcomeGemsJoinsTheLeadersAndTheLobbyHearsOfIt()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonPresent");
			// The second ButtonGet takes the welcome gems from the post box, raising gems from 50
			// to 150.
			ShopPlay.ClickNth(player, "ButtonGet", 1);
			player.WaitFor("[Report]");
			player.Execute("click ButtonBack");
			player.Execute("click ButtonShop");
			player.Execute("click ButtonTabLeader");
			Assert.Contains("LabelGem: 150", player.Screen());
			ShopPlay.ClickNth(player, "ShopItem(Clone)", 0);
			player.Execute("click ButtonOkCancelTypeOk");
			// The leader costs 100 gems, so waiting for 50 waits until ServerBuy has reached the
			// client.
			player.WaitFor("LabelGem: 50");
			// NoticeWealth sends to every logged-in connection, the buyer's own included, so this
			// lobby shows the notice.
			string lobby = player.Execute("click ButtonBack");
			string leaders = player.Execute("click ButtonLeader");

			string name = UnityEngine.Object.FindObjectOfType<CardInfoManager>().GetIdentifier(Identifier.Type.LeaderManTallBeginner).GetName();
			Assert.Contains(string.Format(ShopPlay.Text(TextType.NoticeWealthWnd_Show), "#", name), lobby);
			Assert.Contains(name, leaders.Substring(leaders.IndexOf("[Leader]")));
		}
	}

	[Fact]
	public void GemsBoughtWithCashAreRefusedByTheBillingAndNoneAreAdded()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonShop");
			player.Execute("click ButtonTabGem");
			Assert.Contains("for [808080FF]0.99 USD[-]?", ShopPlay.ClickNth(player, "ShopItem(Clone)", 0));
			string screen = player.Execute("click ButtonOkCancelTypeOk");

			// For a cash product the server only sends ServerPayload and the billing refuses the
			// purchase, so the store's message shows and gems stay at 50.
			Assert.Contains(ShopPlay.Text(TextType.ShopSender_Do), screen);
			Assert.Contains("LabelGem: 50", screen);
		}
	}

	[Fact]
	public void ATicketBoughtWithCashIsRefusedByTheBilling()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonShop");
			player.Execute("click ButtonTabTicket");
			Assert.Contains("LabelMonth: 1 month", ShopPlay.ClickNth(player, "ShopItemTicket(Clone)", 0));
			string screen = player.Execute("click ButtonBuy");

			Assert.Contains(ShopPlay.Text(TextType.ShopSender_Do), screen);
		}
	}

	[Fact]
	public void ATicketInUseShowsItsDaysLeftInTheLobbyAndTheShop()
	{
		using (World world = new World())
		{
			// Bought nine days ago: its 30 days end on the 21st day from now, which is left too.
			UnityPlayer player = ShopPlay.LogIn(world, a =>
			{
				// Nine days ago plus 29 days ends 20 days from today; TicketDaysLeft adds one for
				// the last day, giving 21.
				a.ticketProductId = (int)ShopTicketWnd.TicketName.Silver;
				a.ticketStart = DateTime.Now.AddDays(-9);
				a.ticketEnd = a.ticketStart.AddDays(29);
			});
			string lobby = player.Screen();
			player.Execute("click ButtonShop");
			string shop = player.Execute("click ButtonTabTicket");
			string popUp = ShopPlay.ClickNth(player, "ShopItemTicket(Clone)", 0);

			Assert.Contains(string.Format(ShopPlay.Text(TextType.LobbyWnd_SetLabel02), 21), lobby);
			Assert.Contains(string.Format(ShopPlay.Text(TextType.ShopTicketWnd_SetItem01), 21), shop);
			// While a ticket still has days left, the popup offers ButtonNotBuy and no ButtonBuy.
			Assert.Contains("<ButtonNotBuy>", popUp);
			Assert.DoesNotContain("<ButtonBuy>", popUp);
		}
	}

	[Fact]
	public void RestoredPurchasesThatTheServerCannotVerifyShowTheGamesMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonOption");
			player.Execute("click ButtonTabAccount");
			Assert.Contains("[Busy]", player.Execute("click ButtonRestore"));
			// The store's answer to the query, as the device sends it: one purchase (order, product, token).
			UnityEngine.Object.FindObjectOfType<AndroidManager>().CallbackPurchase("GPA.0001 20001 token0001");
			string screen = player.WaitFor("[Message]");

			Assert.Contains(ShopPlay.Text(TextType.ReceiveActionReceipt_Do01), screen);
			Assert.DoesNotContain("[Busy]", screen);
			Assert.Contains("LabelGem: 50", screen);
		}
	}

	// The billing refuses the restore's query, and the device's answer ends it in the game's message.
	[Fact]
	public void RestoringPurchasesEndsInTheStoresRefusal()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonOption");
			player.Execute("click ButtonTabAccount");
			Assert.Contains("[Busy]", player.Execute("click ButtonRestore"));
			string screen = player.WaitFor("[Message]");

			// Without a device answer, the billing's refusal code is formatted into the game's
			// message, and the busy marker is gone.
			Assert.Contains(string.Format(ShopPlay.Text(TextType.CallbackResultAction_Do), AndroidJavaObject.BillingUnavailable), screen);
			Assert.DoesNotContain("[Busy]", screen);
		}
	}

	[Fact]
	public void TheShopTutorialGivesTheFirstPackFree()
	{
		using (World world = new World())
		{
			// At the shop's step of the tutorial a player has the 34 cards of the steps before.
			UnityPlayer player = ShopPlay.LogIn(world, a =>
			{
				// Ten cards of the types following Golem bring the account to 34; with the free
				// pack's five it reaches the 39 that the lobby tutorial counts.
				for (int i = 0; i < 10; ++i) a.cards.Add(new Account.Card { id = 100000 + i, type = (int)Identifier.Type.Golem + i });
			}, TutorialStage.TutorialStageType.Shop);
			Assert.Contains("[ShopTutorial]", player.Execute("click ButtonShop"));
			// Speech is clicked at most ten times while the product button is missing, so a longer
			// dialogue fails at the assertion below instead of looping.
			for (int i = 0; i < 10 && !player.Screen().Contains("<Button(Clone)>"); ++i) player.Execute("click ButtonSpeech");
			Assert.Contains(ShopPlay.Text(TextType.ShopTutorialWnd_ChangeProductLabel), player.Screen());
			player.Execute("click Button(Clone)");
			player.Execute("click Button(Clone)");
			string screen = player.WaitFor("[PackOpen]");

			// The tutorial's pack is taken free: OnBuy sets the price to 0, so gold stays at
			// 1,000.
			Assert.Contains("LabelGold: 1,000", screen);
			// All five cards show because, during the tutorial, OpenPack redraws up to 100 times
			// any card already held twice, so none turn into fragments.
			Assert.Equal(5, Regex.Matches(screen, "<CardItem\\(Clone\\)>").Count);
		}
	}

	[Fact]
	public void TheRefundTermsOpenFromTheGemShop()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonShop");
			Assert.Contains(ShopPlay.Text(TextType.RefoundNoticeWnd_InitUILabelSetter01), player.Execute("click ButtonTabGem"));
			player.Execute("click ButtonTerms");

			// The terms button opens the address kept in that text, which the engine records as
			// the last opened URL.
			Assert.Equal(ShopPlay.Text(TextType.RefoundNoticeWnd_OnClick01), Application.LastOpenedURL);
		}
	}

	[Fact]
	public void ARotationCardBoughtWithFragmentsJoinsTheCardsOncePerDay()
	{
		using (World world = new World())
		{
			// Today's cards set, so that the common one is none that the new player holds.
			UnityPlayer player = ShopPlay.LogIn(world, a =>
			{
				a.fragment = 100;
				// Setting rotationDate to today keeps UpdateRotation from drawing the day's cards
				// again over the three set here.
				a.rotationDate = Server.DayNumber(DateTime.Now);
				a.rotationTypes = new[] { (int)Identifier.Type.Dwarf, (int)Identifier.Type.Biker, (int)Identifier.Type.Alice };
			});
			player.Execute("click ButtonRotation");
			ShopPlay.ClickNth(player, "RotationButtonItem", 0);
			player.Execute("click ButtonOkCancelTypeOk");
			string bought = player.WaitFor(ShopPlay.Text(TextType.ReceiveActionRotationShopCardInsert_Do02));
			player.Execute("click ButtonOkTypeOk");
			ShopPlay.ClickNth(player, "RotationButtonItem", 1);
			string again = player.Execute("click ButtonOkCancelTypeOk");

			Assert.Contains(ShopPlay.Text(TextType.ReceiveActionRotationShopCardInsert_Do02), bought);
			// The common card costs 40 fragments, so the 100 set above become 60.
			Assert.Contains("LabelFragment: 60", bought);
			// The second card is refused because only one rotation card may be bought each day.
			Assert.Contains(ShopPlay.Text(TextType.RotationItemSetter_BuyRotationCard01), again);
		}
	}

	[Fact]
	public void ARotationCardCostingMoreFragmentsThanThePlayerHasShowsTheMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonRotation");
			ShopPlay.ClickNth(player, "RotationButtonItem", 0);
			string screen = player.Execute("click ButtonOkCancelTypeOk");

			// A new account holds fewer fragments than the common card's 40, and the message
			// carries that price.
			Assert.Contains(string.Format(ShopPlay.Text(TextType.RotationItemSetter_BuyRotationCard02), 40), screen);
		}
	}

	[Fact]
	public void TheRouletteGivesAPresentAndWaitsFourHours()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			Assert.Contains("Label: " + ShopPlay.Text(TextType.RouletteWnd_SetButton01), player.Execute("click ButtonRoulette"));
			// The first time, the roulette's keeper explains it.
			for (int i = 0; i < 10 && player.Screen().Contains("[RouletteTutorial]"); ++i) player.Execute("click ButtonSpeech");
			player.Execute("click ButtonOpen");
			string spun = player.WaitFor("LabelWait: " + ShopPlay.Text(TextType.RouletteWnd_SetButton02));
			player.WaitFor(ShopPlay.Text(TextType.RouletteRotation_OnActionEffect).Replace("\n", " / "));
			player.Execute("click ButtonBack");
			string presents = player.Execute("click ButtonPresent");

			// RouletteHours sets the next spin four hours ahead; 3:59 allows for a second passing
			// before the label is read.
			Assert.Matches("Label: 0(4:00|3:59):\\d\\d\\n\\s*LabelWait: " + ShopPlay.Text(TextType.RouletteWnd_SetButton02), spun);
			// The roulette's reward goes to the post box under the roulette's present title.
			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.PresentItem_SetLabelTitle11), presents);
		}
	}

	[Fact]
	public void ARouletteSpunEarlierCountsTheMinutesToItsNextSpin()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world, a => a.rouletteOpen = DateTime.Now.AddMinutes(30));
			string screen = player.Execute("click ButtonRoulette");

			// 29 or 30 minutes, since the countdown may lose a second before this read.
			Assert.Matches("Label: (29|30):\\d\\d\\n\\s*LabelWait: " + ShopPlay.Text(TextType.RouletteWnd_SetButton02), screen);
		}
	}
}

// What the shop and reward tests share: a player logged in past the tutorial, clicking one of several same-named
// buttons (items of a list), the game's texts, and reading cards off the screen.
internal static class ShopPlay
{
	/// <summary>
	/// The login id used by both PrepareAccount and world.Start, so the account prepared is the one
	/// logged into.
	/// </summary>
	public const string Device = "device-1";

	public static UnityPlayer LogIn(World world, Action<Account> account = null,
		TutorialStage.TutorialStageType stage = TutorialStage.TutorialStageType.End)
	{
		// The tutorial stage is set before the caller's change, so that change can still override
		// it.
		world.Server.PrepareAccount(Device, a =>
		{
			a.tutorialStage = (int)stage;
			if (account != null) account(a);
		});
		UnityPlayer player = world.Start(Device);
		player.Login();
		// The lobby asks for the post box's news and the day's visit when it first shows.
		for (int i = 0; i < 50 && (i < 5 || player.Screen().Contains("[Busy]")); ++i) player.RunFrames(0.1f);
		return player;
	}

	// Clicks the index-th active button of that name, in the order the screen lists them.
	public static string ClickNth(UnityPlayer player, string name, int index)
	{
		List<UIButton> buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)).Cast<UIRoot>()
			.SelectMany(root => root.GetComponentsInChildren<UIButton>())
			.Where(b => b.name == name && b.gameObject.activeInHierarchy).ToList();
		// A missing or hidden button fails here with the whole screen in the message.
		Assert.True(buttons.Count > index, "no active button " + name + " #" + index + "\n" + player.Screen());
		// Notify sends OnClick straight to the button's object, then half a second passes before
		// the screen is returned.
		UICamera.Notify(buttons[index].gameObject, "OnClick", null);
		return player.Execute("wait 0.5");
	}

	public static string Text(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}

	// The cards' titles in the window that the screen shows last.
	public static List<string> Titles(string screen)
	{
		return Regex.Matches(screen, "<CardItem\\(Clone\\)>\\n\\s*LabelTitle: (.*)").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
	}

	// The titles on every page of MyCard's card list.
	public static List<string> CardList(UnityPlayer player)
	{
		List<string> titles = new List<string>();
		for (int page = 0; page < 40; ++page)
		{
			string screen = player.Screen();
			List<string> shown = Titles(screen.Substring(screen.IndexOf("[CardList]")));
			// A page equal to the tail of the titles gathered means the arrow stayed on the last
			// page, which ends the loop; at most 40 pages are read.
			if (titles.Count > 0 && shown.SequenceEqual(titles.Skip(titles.Count - shown.Count))) break;
			titles.AddRange(shown);
			player.Execute("click ButtonArrowRight");
		}
		return titles;
	}
}
