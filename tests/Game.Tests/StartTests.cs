using Xunit;

public class StartTests
{
	[Fact]
	public void GuestLoginShowsTheLobbyWithTheGoldAndGemTheServerSent()
	{
		using (World world = new World())
		{
			string lobby = world.Start().Login();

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

	// The operator lets no more players on: the login is refused with the game's message.
	[Fact]
	public void ALoginBeyondTheServersPlayerLimitIsRefused()
	{
		using (World world = new World())
		{
			world.Server.Command("limit 0");
			UnityPlayer player = world.Start();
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
