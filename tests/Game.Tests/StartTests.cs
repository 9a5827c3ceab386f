using Xunit;

public class StartTests
{
	[Fact]
	public void GuestLoginShowsTheLobbyWithTheGoldAndGemTheServerSent()
	{
		using (World world = new World())
		{
			string lobby = world.Start().Login();

			// The lobby shows the gold with a group separator, so a thousand gold reads "1,000".
			Assert.Contains("LabelGold: 1,000", lobby);
			Assert.Contains("LabelGem: 50", lobby);
		}
	}

	[Fact]
	public void WithoutTheWebServerTheTitleShowsTheGamesOwnMessage()
	{
		using (World world = new World(withWeb: false))
		{
			string screen = world.Start().WaitFor("[Message]");

			Assert.Contains(TextOf(TextType.UpdateWnd_ErrorConnectWebServer), screen);
		}
	}

	// A guest whose cards are all of one unit: the lobby's second stand finds no other unit to show and stays empty.
	[Fact]
	public void AGuestWhoseCardsAreAllOfOneUnitReachesTheLobby()
	{
		using (World world = new World())
		{
			world.Server.NewAccountSetup = a =>
			{
				a.cards.Clear();
				a.decks[0].cards.Clear();
				// Twenty-four cards, ids 100 to 123, all of one unit; each object goes into both
				// the account's list and deck 0.
				for (int i = 0; i < 24; ++i)
				{
					Account.Card card = new Account.Card { id = 100 + i, type = (int)Identifier.Type.Jason };
					a.cards.Add(card);
					a.decks[0].cards.Add(card);
				}
			};
			UnityPlayer mine = world.Start("device-1");
			using (FriendlyTests.OtherPlayer guest = new FriendlyTests.OtherPlayer(world, "device-2", mine))
			{
				guest.Login();
			}
		}
	}

	// The operator lets no more players on: the login is refused with the game's message.
	[Fact]
	public void ALoginBeyondTheServersPlayerLimitIsRefused()
	{
		using (World world = new World())
		{
			// A limit of 0 lets no player on; the refusal text at the end is formatted with that
			// same 0.
			world.Server.Command("limit 0");
			UnityPlayer player = world.Start();
			// Login() can't be used here: it waits for the lobby, which never comes.
			player.Patch();
			player.Execute("click ButtonStart");
			player.WaitFor("<ButtonGuest>");
			player.Execute("click ButtonGuest");

			player.WaitFor(string.Format(TextOf(TextType.ReceiveActionLimit_Do), 0));
		}
	}

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
