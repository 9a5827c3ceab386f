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

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
