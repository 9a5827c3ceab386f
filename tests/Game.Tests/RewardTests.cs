/*
 * Goes through the lobby's reward paths with a UnityPlayer logged in by ShopPlay.LogIn. The server
 * state is set before or after login through World.Server's PrepareAccount, Command and
 * ClockShift. Each test clicks through windows and checks screen text. Most expected strings are
 * built from TextManager entries, so they follow the loaded text table. Amounts are checked as the
 * formatted labels show them, such as LabelGold: 1,500.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Rewards as a player gets them: the post box, quests, the daily visit and the lobby's events, coupons, season
// rewards, the team's announcements and the request to rate the app.
public class RewardTests
{
	[Fact]
	public void AClaimedPresentLeavesThePostBoxAndItsGoldIsAdded()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			Assert.Contains("LabelContent: 500 gold", player.Execute("click ButtonPresent"));
			// ClickNth clicks the first ButtonGet, which claims the 500-gold present listed at the
			// top.
			ShopPlay.ClickNth(player, "ButtonGet", 0);
			string screen = player.WaitFor("[Report]");
			string lobby = player.Execute("click ButtonBack");

			Assert.DoesNotContain("LabelContent: 500 gold", screen);
			Assert.Contains("LabelContent: 100 gems", screen);
			// 1,500 gold after a 500-gold present means the account starts with 1,000.
			Assert.Contains("LabelGold: 1,500", lobby);
		}
	}

	[Fact]
	public void ClaimingAllPresentsLeavesOnlyThePacks()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonPresent");
			player.Execute("click ButtonAll");
			string screen = player.Screen();
			// Polls in 0.1-second frames for up to 5 seconds until at most one ButtonGet is left,
			// the one on the pack that ButtonAll does not claim.
			for (int i = 0; i < 50 && Regex.Matches(screen, "<ButtonGet>").Count > 1; ++i)
			{
				player.RunFrames(0.1f);
				screen = player.Screen();
			}
			string lobby = player.Execute("click ButtonBack");

			Assert.Single(Regex.Matches(screen, "<ButtonGet>"));
			Assert.Contains("LabelContent: " + string.Format(ShopPlay.Text(TextType.PresentItem_SetLabelPack), 1), screen);
			Assert.Contains("LabelGold: 1,500", lobby);
			Assert.Contains("LabelGem: 150", lobby);
			Assert.Contains("LabelFragment: 10", lobby);
		}
	}

	[Fact]
	public void ThePostBoxFillsWhenTheLobbyRefreshesItAfterTheTutorialsFirstGames()
	{
		using (World world = new World())
		{
			// At the AI02GameBefore stage the post box holds the tutorial present; an account at
			// the MyCard stage below has nothing to claim.
			UnityPlayer player = ShopPlay.LogIn(world, null, TutorialStage.TutorialStageType.AI02GameBefore);
			string presents = player.Execute("click ButtonPresent");

			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.PresentItem_SetLabelTitle17), presents);
		}
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world, null, TutorialStage.TutorialStageType.MyCard);
			string presents = player.Execute("click ButtonPresent");

			Assert.DoesNotContain("<ButtonGet>", presents);
		}
	}

	[Fact]
	public void ACompleteQuestIsClaimedForItsReward()
	{
		using (World world = new World())
		{
			// A player who has cleared the first training stage.
			UnityPlayer player = ShopPlay.LogIn(world, a => a.trainingLevel = 1);
			string daily = player.Execute("click ButtonQuest");
			string achievements = player.Execute("click ButtonTabAchievement");
			ShopPlay.ClickNth(player, "ButtonGet", 0);
			// Claiming it pays 200 gold: 1,000 becomes 1,200.
			string claimed = player.WaitFor("LabelGold: 1,200");

			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.QuestItemTitle), daily);
			Assert.Matches("LabelTitle: " + ShopPlay.Text(TextType.QuestItemTitle08) + "\\n.*\\n\\s*LabelSlider: 1/1", achievements);
			Assert.Contains("LabelGold: 1,200", claimed);
			// After the claim the same quest shows the claimed state and no ButtonGet is left.
			Assert.Matches("LabelTitle: " + ShopPlay.Text(TextType.QuestItemTitle08) + "\\n.*\\n\\s*LabelSlider: 1/1\\n\\s*LabelState: "
				+ ShopPlay.Text(TextType.QuestItem_SetLabelState02), claimed);
			Assert.DoesNotContain("<ButtonGet>", claimed);
		}
	}

	[Fact]
	public void ANewDayBringsNewDailyQuests()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			string today = player.Execute("click ButtonQuest");
			// The server clock moves a day ahead while the quest window is open, and the window
			// refreshes within 5 seconds.
			world.Server.ClockShift = TimeSpan.FromDays(1);
			string tomorrow = player.WaitFor(ShopPlay.Text(TextType.QuestReportWnd_Do02), 5f);

			Assert.NotEqual(RandomDailyQuest(today), RandomDailyQuest(tomorrow));
			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.QuestItemTitle), tomorrow);
		}
	}

	// The third daily quest: the day's random one.
	private static string RandomDailyQuest(string screen)
	{
		// Only the text after [Quest] is searched, so earlier titles on screen are skipped; index
		// 2 is the third title. This throws if [Quest] is absent or fewer than three titles follow
		// it.
		return Regex.Matches(screen.Substring(screen.IndexOf("[Quest]")), "LabelTitle: (.*)")[2].Groups[1].Value;
	}

	[Fact]
	public void TheDailyVisitPutsTheDaysFragmentsInThePostBox()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonPresent");
			string presents = player.WaitFor(ShopPlay.Text(TextType.PresentItem_SetLabelTitle04));

			// The daily visit present lists 10 fragments under its title on the next line.
			Assert.Matches("LabelTitle: " + ShopPlay.Text(TextType.PresentItem_SetLabelTitle04) + "\\n\\s*LabelContent: "
				+ string.Format(ShopPlay.Text(TextType.PresentItem_SetLabelFragment), 10), presents);
		}
	}

	[Fact]
	public void TheLobbysEventBannerOpensEachEventsPopUp()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			string quests = player.Execute("click ButtonPore");
			player.Execute("click ButtonClose");
			// ButtonRight slides the banner to the next event, and the one-second wait lets the
			// slide finish before the second popup opens.
			player.Execute("click ButtonRight");
			player.Execute("wait 1");
			string visit = player.Execute("click ButtonPore");
			player.Execute("click ButtonClose");

			Assert.Contains("[LobbyEventPopUp]", quests);
			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.EventPopUpWnd_InitUILabelSetter02), quests);
			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.EventPopUpWnd_InitUILabelSetter08), visit);
			// The visit event counts seven days of fragments.
			Assert.Contains("LabelDay: " + string.Format(ShopPlay.Text(TextType.EventFragmentItem_SetFragmentValue01), 7), visit);
			Assert.Contains("<ButtonQuestDaily>", quests);
		}
	}

	[Fact]
	public void ARedeemedCouponPutsItsGemsInThePostBox()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonOption");
			player.Execute("click ButtonTabAccount");
			player.Execute("click ButtonCoupon");
			player.Execute("type Input virtuetactics2017");
			player.Execute("click ButtonOk");
			// The toast joins its lines with " / ", so the newlines in the text table are replaced
			// the same way before waiting.
			string redeemed = player.WaitFor(ShopPlay.Text(TextType.ReceiveActionPresent_Do03).Replace("\n", " / "));
			player.Execute("click ButtonCancel");
			// Two ButtonCancel clicks close the windows opened above before the post box is
			// opened.
			player.Execute("click ButtonCancel");
			string presents = player.Execute("click ButtonPresent");

			// the toast's two texts on their own lines
			Assert.Contains(string.Format(ShopPlay.Text(TextType.ReportWnd_TextGem), 100) + " / " + ShopPlay.Text(TextType.ReceiveActionPresent_Do03).Trim(), redeemed);
			Assert.Matches("LabelTitle: " + ShopPlay.Text(TextType.PresentItem_SetLabelTitle02) + "\\n\\s*LabelContent: "
				+ string.Format(ShopPlay.Text(TextType.PresentItem_SetLabelGem), 100), presents);
		}
	}

	[Fact]
	public void AnEmptyOrUnknownCouponCodeShowsTheGamesMessages()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			player.Execute("click ButtonOption");
			player.Execute("click ButtonTabAccount");
			player.Execute("click ButtonCoupon");
			string empty = player.Execute("click ButtonOk");
			// ButtonOkTypeOk closes the empty-code message so the second code can be typed.
			player.Execute("click ButtonOkTypeOk");
			player.Execute("type Input NOSUCHCOUPON0000");
			player.Execute("click ButtonOk");
			string unknown = player.WaitFor("[Message]");

			Assert.Contains(ShopPlay.Text(TextType.CouponWnd_Send02), empty);
			Assert.Contains(ShopPlay.Text(TextType.ReceiveActionCoupon_Do02), unknown);
		}
	}

	[Fact]
	public void AnEndedSeasonShowsItsRewardAtLoginAndPutsItInThePostBox()
	{
		using (World world = new World())
		{
			// The player's best in the first season: 500 points, Silver II; the operator ends the season.
			world.Server.PrepareAccount(ShopPlay.Device, a => { a.rank[5] = 500; a.rankedSeason = 1; });
			// The season command ends the season that was prepared in the account above.
			world.Server.Command("season");
			UnityPlayer player = ShopPlay.LogIn(world);
			// The window waits until the player has closed the day's notice.
			player.WaitFor("[SeasonReward]");
			player.Execute("click ButtonCancel");
			string season = player.WaitFor(string.Format(ShopPlay.Text(TextType.SeasonRewardWnd_SetSeasonNumberAndSeasonRank01), 1), 10f);
			player.Execute("click ButtonClose");
			string presents = player.Execute("click ButtonPresent");

			Assert.Contains(string.Format(ShopPlay.Text(TextType.SeasonRewardWnd_SetSeasonNumberAndSeasonRank01), 1), season);
			// The rank notice text gets " II" before its [-] marker, so the expected text names
			// the tier.
			Assert.Contains(ShopPlay.Text(TextType.RankUpDownEvent_SetLabelRankNotice02).Replace("[-]", " II[-]"), season);
			Assert.Contains("LabelTitle: " + ShopPlay.Text(TextType.PresentItem_SetLabelTitle03), presents);
			// The season reward is 30 gems.
			Assert.Contains("LabelContent: " + string.Format(ShopPlay.Text(TextType.PresentItem_SetLabelGem), 30), presents);
		}
	}

	[Fact]
	public void TheTeamsAnnouncementShowsInTheLobby()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			world.Server.Command("announce 12");
			DateTime today = DateTime.Now;

			// ToString("00") pads the month and day to two digits (3 becomes 03) and leaves a
			// four-digit year whole.
			player.WaitFor(string.Format(ShopPlay.Text(TextType.ReceiveActionAnnouncement_Do),
				today.Year.ToString("00"), today.Month.ToString("00"), today.Day.ToString("00"), "12"), 5f);
		}
	}

	[Fact]
	public void ARatingAgreedToIsKeptAndNotAskedForAgain()
	{
		using (World world = new World())
		{
			UnityPlayer player = ShopPlay.LogIn(world);
			string asked = AfterARankUp(player);
			player.Execute("click ButtonOkCancelTypeOk");
			// Agreeing opens the store page, which Application.LastOpenedURL records.
			string store = Application.LastOpenedURL;
			player.Execute("quit");
			// The half-second pause lets the quit complete before the same device starts again.
			System.Threading.Thread.Sleep(500);
			// Starting again with ShopPlay.Device logs in to the same account, so the kept
			// agreement applies.
			player = world.Start(ShopPlay.Device);
			player.WaitFor("<ButtonStart>");
			player.Execute("click ButtonStart");
			player.WaitFor("[Lobby]");

			Assert.Contains(ShopPlay.Text(TextType.LobbyWnd_OnShow01), asked);
			Assert.StartsWith("market://details?id=", store);
			Assert.DoesNotContain(ShopPlay.Text(TextType.LobbyWnd_OnShow01), AfterARankUp(player));
		}
	}

	// A game won to a higher rank asks, back in the lobby, for a rating (ReceiveActionResult sets the request).
	private static string AfterARankUp(UnityPlayer player)
	{
		UserManager users = UnityEngine.Object.FindObjectOfType<UserManager>();
		// SetShowMessage sets the rating request directly, with no game played.
		users.AppReview.SetShowMessage(users.MyAccount, true);
		// Going to the shop and back shows the lobby again, and that is when the request appears.
		player.Execute("click ButtonShop");
		return player.Execute("click ButtonBack");
	}
}
