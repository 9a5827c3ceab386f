using System;
using System.Linq;
using Xunit;

// The ranking, profile, nickname and friends jobs, as a new player does them through the Player. The other players are
// the ranked players the server stand-in starts with (Aria 3900 pts ... Elke 480 pts); what they do is acted through
// the server (Server.Act), since one Player runs at a time.
public class SocialTests
{
	[Fact]
	public void TheTopRankingListsTheRankedPlayersByTheirPoints()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();

			string ranking = Do(player, "click ButtonRanking", "[Ranking]");

			// IndexOf checks the listing order; a name missing from the screen gives -1, so the
			// comparison is only meaningful while all three names are shown.
			Assert.True(ranking.IndexOf("Aria") < ranking.IndexOf("Borin") && ranking.IndexOf("Borin") < ranking.IndexOf("Elke"));
			Assert.Contains("LabelPoint: 3900 pts", ranking);
			Assert.Contains("LabelRanking: 5", ranking);
		}
	}

	[Fact]
	public void ATopPlayersDeckShowsTheirCards()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click ButtonRanking", "[Ranking]");

			// The deck opened is asserted to belong to Elke, with an Archer card counted x12.
			string deck = Do(player, "click SpriteDeck", "[HighRankDeck]");

			Assert.Contains("LabelNickName: Elke's deck", deck);
			Assert.Contains("LabelTitle: Archer", deck);
			Assert.Contains("Label: x12", deck);
		}
	}

	[Fact]
	public void TheRankingTutorialShowsTheFirstTimeOnly()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			// The first visit waits for the tutorial's own guide text; the returned screen is then
			// checked for the [RankingTutorial] tag.
			string first = Do(player, "click ButtonRanking", TextOf(TextType.LobbyTrainingLabelUpdater_AddInfos27));
			ClickWhile(player, "ButtonSpeech", "[RankingTutorial]");
			Do(player, "click ButtonBack", "[Lobby]");

			string again = Do(player, "click ButtonRanking", "[Ranking]");

			Assert.Contains("[RankingTutorial]", first);
			Assert.DoesNotContain("[RankingTutorial]", again);
			Assert.Equal((int)Tutorial.Type.Complete, world.Server.AccountNamed("#").tutorialRanking);
		}
	}

	[Fact]
	public void TheRouletteTutorialShowsTheFirstTimeOnly()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			string first = Do(player, "click ButtonRoulette", TextOf(TextType.LobbyTrainingLabelUpdater_AddInfos31));
			ClickWhile(player, "ButtonSpeech", "[RouletteTutorial]");
			Do(player, "click ButtonBack", "[Lobby]");

			string again = Do(player, "click ButtonRoulette", "[Roulette]");

			Assert.Contains("[RouletteTutorial]", first);
			Assert.DoesNotContain("[RouletteTutorial]", again);
			Assert.Equal((int)Tutorial.Type.Complete, world.Server.AccountNamed("#").tutorialRoulette);
		}
	}

	// A player of the tier Silver II: the profile names the tier.
	[Fact]
	public void TheProfileShowsTheRankAndTheRankTable()
	{
		using (World world = new World())
		{
			// The rank array is replaced whole; its second entry carries the tier Silver2, which
			// the profile's rank label is checked against.
			world.Server.NewAccountSetup = a => a.rank = new[] { 480, (int)Rank.Type.Silver2, 0, 0, 0, 480, 0 };
			UnityPlayer player = world.Start();
			player.Login();
			string profile = Do(player, "click SpriteNameBack", "[Profile]");

			// Only the label name is awaited, which shows that the rank table has rendered.
			string table = Do(player, "click ButtonRankTable", "LabelMillenniumStarRank");

			Assert.Contains("LabelLevel: 1", profile);
			Assert.Contains("LabelPoint: 0/100", profile);
			// The tier label is compared with a client text entry rather than a literal, so the
			// check holds in either language table.
			Assert.Contains("LabelRank: " + TextOf(TextType.RankUpDownEvent_SetLabelRankNotice02), profile);
			Assert.Contains("LabelSilver: 300 - 450", table);
		}
	}

	[Fact]
	public void ANationChosenInTheProfileIsThePlayersNation()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			Do(player, "click SpriteNameBack", "[Profile]");
			Do(player, "click ButtonNation", "NationItem(Clone)");

			// The item is picked by its France suffix; the confirm popup with ButtonOk comes
			// before the choice is stored.
			string popup = Do(player, "click NationItem(Clone) France", "<ButtonOk>");
			player.Execute("click ButtonOk");
			// WaitWithout returns the first screen without the popup, and that screen is then
			// checked for the profile's nation tag.
			string profile = player.WaitWithout("<ButtonOk>");

			Assert.Contains("LabelNation: France", popup);
			// The server stores the choice as Nation.Type.FR, the value behind the France item.
			Assert.Equal((int)Nation.Type.FR, world.Server.AccountNamed("#").nation);
			Assert.Contains("[ProfileNation]", profile);
		}
	}

	[Fact]
	public void TheNicknameChosenInTheLobbyTutorialIsThePlayersName()
	{
		using (World world = new World())
		{
			UnityPlayer player = NicknameWindow(world);
			player.Execute("type InputName Hero");

			// Clicking Button sends the typed name; the lobby's name label is the sign that it was
			// accepted.
			player.Execute("click Button");
			string lobby = player.WaitFor("LabelName: Hero");

			Assert.DoesNotContain("[LobbyNickname]", lobby);
			Assert.Equal("Hero", world.Server.AccountNamed("Hero").name);
		}
	}

	[Fact]
	public void AnEmptyNicknameShowsTheGamesMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = NicknameWindow(world);
			// A type command with no text leaves InputName empty.
			player.Execute("type InputName");

			string screen = Do(player, "click Button", "[Message]");

			Assert.Contains(TextOf(TextType.LobbyNicknameWnd_Send01), screen);
		}
	}

	// The slang list is checked on a Korean device (the game's WordFilter.Do); others check the characters only.
	[Fact]
	public void ASlangNicknameOnAKoreanDeviceShowsTheGamesMessage()
	{
		// systemLanguage is static for the whole process, so the finally block restores English
		// whatever the test's outcome.
		UnityEngine.Application.systemLanguage = UnityEngine.SystemLanguage.Korean;
		try
		{
			using (World world = new World())
			{
				UnityPlayer player = NicknameWindow(world);
				player.Execute("type InputName 개새끼123");

				string screen = Do(player, "click Button", "[Message]");

				Assert.Contains(TextOf(TextType.LobbyNicknameWnd_Send02), screen);
				// AccountNamed gives null here, meaning that no account was stored under the
				// refused name.
				Assert.Null(world.Server.AccountNamed("개새끼123"));
			}
		}
		finally
		{
			UnityEngine.Application.systemLanguage = UnityEngine.SystemLanguage.English;
		}
	}

	[Fact]
	public void AnotherPlayersNicknameShowsTheServersMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = NicknameWindow(world);
			// The test expects the lower-case form of a ranked player's name to count as taken.
			player.Execute("type InputName aria");

			string screen = Do(player, "click Button", "[Message]");

			Assert.Contains(TextOf(TextType.ReceiveActionNickname_Do03), screen);
			// The nickname window stays open after the message, so the player can try another
			// name.
			Assert.Contains("[LobbyNickname]", screen);
		}
	}

	[Fact]
	public void AFoundPlayerIsSentAFriendRequest()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			Search(player, "Borin");

			player.Execute("click ButtonAdd");
			// The Busy overlay gets at most 5 seconds to go before the request tab is opened; a
			// longer wait throws TimeoutException.
			player.WaitWithout("[Busy]", 5f);
			string sent = Do(player, "click ButtonTabRequest", "[FriendsRequest]");

			Assert.Contains("LabelNickName: Borin", sent);
			// The label counts one sent request against a limit of 30.
			Assert.Contains("LabelRequestNumber: Sent 1/30", sent);
			// The entry sits in the other account's friends, keyed by this player's id; type 2 is
			// the pending request, while the accepted case below expects 3.
			Assert.Equal(2, world.Server.AccountNamed("Borin").friends[Me(world)].type);
		}
	}

	[Fact]
	public void AnUnknownNicknameShowsTheGamesMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			Do(player, "click ButtonTabSerach", "<ButtonFind>");
			player.Execute("type InputName Nobody");

			string screen = Do(player, "click ButtonFind", "[Message]");

			Assert.Contains(TextOf(TextType.ReceiveActionFriends_Do01), screen);
		}
	}

	[Fact]
	public void AReceivedRequestIsAcceptedAndTheNewFriendShowsOnline()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			// The request is acted from the other side while the friends window is already open,
			// so it has to arrive live.
			world.Server.Act("Aria", ClientPacketID.ClientFriends, SendActionFriends.SubType.Add, Me(world));
			Do(player, "click ButtonTabAccept", "LabelNickName: Aria");

			player.Execute("click ButtonAccept");
			// Requests 0/30 confirms that the accepted request left the incoming list before the
			// friends tab opens.
			player.WaitFor("LabelAcceptNumber: Requests 0/30");
			string friends = Do(player, "click ButtonTabFriend", "LabelNickName: Aria");

			Assert.Contains("LabelLogoutDate: " + TextOf(TextType.FriendsItem_SetLogoutDate01), friends);
			Assert.Contains("LabelFriendsNumber: Friends 1/30", friends);
			Assert.Equal(3, world.Server.AccountNamed("Aria").friends[Me(world)].type);
		}
	}

	[Fact]
	public void ASentRequestIsCancelled()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			Search(player, "Borin");
			player.Execute("click ButtonAdd");
			player.WaitWithout("[Busy]", 5f);
			Do(player, "click ButtonTabRequest", "LabelNickName: Borin");

			player.Execute("click ButtonCancel");
			string sent = player.WaitFor("LabelRequestNumber: Sent 0/30");

			Assert.DoesNotContain("Borin", sent);
			// Cancelling removes the entry from the other account entirely; it is not just given
			// another type.
			Assert.Empty(world.Server.AccountNamed("Borin").friends);
		}
	}

	[Fact]
	public void AFriendIsDeleted()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			MakeFriend(world, player, "Dario");
			Do(player, "click ButtonDelete", TextOf(TextType.MyFriendsWnd_OnClick01));

			player.Execute("click ButtonOkCancelTypeOk");
			// The count label updates first, and the row is awaited separately below.
			player.WaitFor("Friends 0/30");
			player.WaitWithout("Dario");			// the list's item goes at the end of the frame

			Assert.Empty(world.Server.AccountNamed("Dario").friends);
		}
	}

	[Fact]
	public void AFriendsInfoShowsTheirRank()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			MakeFriend(world, player, "Borin");

			string info = Do(player, "click ButtonInfo", "[MyFriendsInfo]");

			Assert.Contains("LabelNickName: Borin", info);
			Assert.Contains("LabelPoint: 3100 pts", info);
			// The rank follows from the ranked players the server starts with, among whom 3100
			// points stands second.
			Assert.Contains("LabelRanking: Rank 2", info);
		}
	}

	[Fact]
	public void AFriendInvitedToAFriendlyMatchDeclines()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			MakeFriend(world, player, "Aria");
			// The confirm text is a format string filled with the friend's name.
			Do(player, "click ButtonFriendlyMatch", string.Format(TextOf(TextType.MyFriendsWnd_OnClick02), "Aria"));

			string waiting = Do(player, "click ButtonOkCancelTypeOk", "[FriendlyMatch]");
			// The decline is acted straight after the invitation; Any looks for a
			// ServerFriendlyMatch among the returned packets, which the test takes as the
			// invitation having been sent.
			bool asked = world.Server.Act("Aria", ClientPacketID.ClientFriendlyMatch, SendActionFriendlyMatch.SubType.RejectToFriend, Me(world))
				.Any(p => p.GetPacketID() == (uint)ServerPacketID.ServerFriendlyMatch);
			string declined = player.WaitFor(string.Format(TextOf(TextType.ReceiveActionFriendlyMatch_Reject01), "Aria"));

			Assert.Contains(string.Format(TextOf(TextType.FriendlyMatchWnd_ShowRequest01), "Aria"), waiting);
			Assert.True(asked);
			Assert.DoesNotContain("[FriendlyMatch]", declined);
		}
	}

	[Fact]
	public void AFriendsInvitationToAFriendlyMatchIsAccepted()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			MakeFriend(world, player, "Aria");
			Do(player, "click ButtonBack", "[Lobby]");

			// The roles turn here: the other account invites (SubType spelt RqeustToFriend) while
			// this player waits in the lobby.
			var ariaGot = world.Server.Act("Aria", ClientPacketID.ClientFriendlyMatch, SendActionFriendlyMatch.SubType.RqeustToFriend, Me(world));
			string invited = player.WaitFor("[FriendlyMatch]");
			player.Execute("click ButtonAccept");
			string after = player.WaitWithout("[FriendlyMatch]");

			Assert.Contains(string.Format(TextOf(TextType.FriendlyMatchWnd_ShowAccept01), "Aria"), invited);
			Assert.Contains("[Lobby]", after);
			// A ServerFriendlyMatch among the packets returned to the inviter is the sign that the
			// acceptance went back.
			Assert.Contains(ariaGot, p => p.GetPacketID() == (uint)ServerPacketID.ServerFriendlyMatch);
		}
	}

	[Fact]
	public void InvitingAFriendWhoWentOfflineShowsTheGamesMessage()
	{
		using (World world = new World())
		{
			UnityPlayer player = FriendsWindow(world);
			MakeFriend(world, player, "Aria");
			// Leave takes the friend offline only after the friendship is made, so the list still
			// offers the invite.
			world.Server.Leave("Aria");
			Do(player, "click ButtonFriendlyMatch", "[Message]");

			player.Execute("click ButtonOkCancelTypeOk");
			string screen = player.WaitFor(TextOf(TextType.ReceiveActionFriendlyMatch_Do02));

			Assert.DoesNotContain("[FriendlyMatch]", screen);
		}
	}

	// The lobby tutorial at its nickname step: the guide's lines, then the nickname window.
	private static UnityPlayer NicknameWindow(World world)
	{
		// New accounts start at the NickName stage, so the guide leads straight to the nickname
		// step.
		world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.NickName;
		UnityPlayer player = world.Start();
		player.Patch();
		Do(player, "click ButtonStart", "<ButtonGuest>");
		player.Execute("click ButtonGuest");
		// on a Korean device the terms come first
		if (player.WaitFor("[Lobby]|[Terms]".Split('|')).Contains("[Terms]")) player.Execute("click ButtonOk");
		// Waits again for [Lobby], because after the terms branch the screen returned was the
		// terms screen, not the lobby.
		player.WaitFor("[Lobby]");
		// At most 20 speech clicks; the loop stops as soon as the nickname window shows.
		for (int i = 0; i < 20 && !player.Screen().Contains("[LobbyNickname]"); ++i) player.Execute("click ButtonSpeech");
		// The helper treats ButtonNation on the screen as the window being ready for typing.
		player.WaitFor("<ButtonNation>");
		return player;
	}

	private static UnityPlayer FriendsWindow(World world)
	{
		UnityPlayer player = world.Start();
		player.Login();
		Do(player, "click ButtonFriends", "[MyFriends]");
		// Up to 5 seconds for Busy to go, so later clicks meet a loaded window.
		player.WaitWithout("[Busy]", 5f);
		return player;
	}

	// The search tab, a nickname found: its row replaces the suggested players.
	private static void Search(UnityPlayer player, string name)
	{
		Do(player, "click ButtonTabSerach", "<ButtonFind>");
		player.Execute("type InputName " + name);
		player.Execute("click ButtonFind");
		player.WaitFor("LabelNumber: Rank 1");
		// Waiting for Rank 2 to vanish leaves a single result row, so the following ButtonAdd
		// click has only one target.
		player.WaitWithout("LabelNumber: Rank 2", 5f);
	}

	// The player asks, the other player accepts (acted through the server); the friend list shows them.
	private static void MakeFriend(World world, UnityPlayer player, string name)
	{
		Search(player, name);
		player.Execute("click ButtonAdd");
		player.WaitWithout("[Busy]", 5f);
		// Accept is acted from the other account toward this id, which completes the friendship
		// without a second Player.
		world.Server.Act(name, ClientPacketID.ClientFriends, SendActionFriends.SubType.Accept, Me(world));
		Do(player, "click ButtonTabFriend", "LabelNickName: " + name);
	}

	private static int Me(World world)
	{
		return world.Server.AccountNamed("#").id;
	}

	private static string Do(UnityPlayer player, string command, string expected)
	{
		player.Execute(command);
		return player.WaitFor(expected);
	}

	private static void ClickWhile(UnityPlayer player, string button, string text)
	{
		// At most 20 clicks; the assertion then fails at once if the text still shows, instead of
		// a later wait timing out.
		for (int i = 0; i < 20 && player.Screen().Contains(text); ++i) player.Execute("click " + button);
		Assert.DoesNotContain(text, player.Screen());
	}

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}

public static class SocialPlayerExtensions
{
	// Runs the game until the screen no longer shows the text, or fails after the given seconds.
	// Runs the game until the screen shows one of the texts.
	public static string WaitFor(this UnityPlayer player, string[] texts, float seconds = 20f)
	{
		// Time is simulated: each pass runs 0.1 s of frames, so the default 20 seconds gives about
		// 200 checks, and the float sum of steps can add one more.
		for (float waited = 0f; waited < seconds; waited += 0.1f)
		{
			string screen = player.Screen();
			// Array.Exists with screen.Contains as the predicate matches any one of the texts; the
			// matching screen is returned for the caller's assertions.
			if (Array.Exists(texts, screen.Contains)) return screen;
			player.RunFrames(0.1f);
		}
		// The message lists every text awaited plus the last screen, so a failing test shows what
		// was shown instead.
		throw new TimeoutException("the screen never showed \"" + string.Join("\" or \"", texts) + "\":\n" + player.Screen());
	}

	public static string WaitWithout(this UnityPlayer player, string text, float seconds = 20f)
	{
		for (float waited = 0f; waited < seconds; waited += 0.1f)
		{
			string screen = player.Screen();
			// This is the reverse test: it returns the first screen that lacks the text, checking
			// before running any frames.
			if (!screen.Contains(text)) return screen;
			player.RunFrames(0.1f);
		}
		throw new TimeoutException("the screen still showed \"" + text + "\":\n" + player.Screen());
	}
}
