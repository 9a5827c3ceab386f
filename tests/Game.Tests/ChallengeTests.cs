using System;
using System.Globalization;
using Xunit;

// A challenge stage and a unit tried from the card book, as a new player plays them through the Player against the
// server stand-in: the challenge's one turn against a set board, and the client's AI against the unit tried.
public class ChallengeTests
{
	// The first beginner's stage: the cannon summoned, the restart puts the stage back as it began (the cannon in the
	// hand again, off the board); then the archer on the board moves and shoots the enemy leader: the stage is
	// cleared, its reward given, and the stage list shows it cleared.
	[Fact]
	public void TheFirstChallengeStageRestartsAsItBeganAndIsWon()
	{
		// The account this World makes starts at 1,000 gold, as the lobby shows in the card-book
		// test below.
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonChallenge");
			player.WaitFor("[ChallengeBeginning]");
			player.Execute("click Item01");
			player.Execute("click ButtonOK");
			player.WaitFor("LabelTitle: Cannon");
			// After the two taps the cannon has left the hand (no title) and stands on the board
			// with attack 4.
			string summoned = Summon(player, "Cannon", 12);
			Assert.DoesNotContain("LabelTitle: Cannon", summoned);
			Assert.Contains("LabelAttack: 4", summoned);

			player.Execute("wait 3");
			// The restart must undo that summon: the cannon is back in hand and no longer on the
			// board.
			string restarted = player.Execute("click ButtonRestart");
			Assert.Contains("LabelTitle: Cannon", restarted);
			Assert.DoesNotContain("LabelAttack: 4", restarted);

			player.Execute("tap Archer");
			// Each target tile is tapped twice, as in Summon: first the archer's move to 15, then
			// its shot at 17.
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");
			player.TapTile(17);
			player.TapTile(17);
			player.WaitFor("[Result]");
			// The trailing newline pins the line to exactly 100. Without it, "LabelGold: 1000"
			// would also match.
			player.WaitFor("LabelGold: 100\n");
			player.Execute("click ButtonResult");
			player.WaitFor("[ChallengeBeginning]");
			string stage = player.Execute("click Item01");

			Assert.Contains("LabelClear: " + TextOf(TextType.TrainingWnd_InitUILabelSetter04), stage);
			// The stage list now shows 1,000 starting gold plus the 100 reward.
			Assert.Contains("LabelGold: 1,100", stage);
			Assert.Equal(1, world.Server.AccountNamed("#").challengeLevel);
		}
	}

	// Trying the archer from the card book: the hand is the archer, the client's AI plays the opponent's turn with
	// the data's unit; the archer summoned stands on the board with its attack and health; giving up goes back to the
	// card book in the lobby.
	[Fact]
	public void AUnitTriedFromTheCardBookIsSummonedAgainstTheAI()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");
			player.WaitFor("LabelTitle: Archer");
			player.Execute("click CardItemSmall(Clone) Archer");
			player.WaitFor("<ButtonTry>");
			player.Execute("click ButtonTry");
			player.WaitFor("LabelTitle: Archer");
			player.Execute("click ButtonTurnComplete");
			// The client's AI plays the opponent's turn, which can take up to 30 seconds. Turn 3
			// means that turn is over.
			string opponent = player.WaitFor("LabelTurn: 3", 30f);
			// The newline and indent tie attack 3 and health 4 to the same unit's labels, not to
			// any two labels on the screen.
			Assert.Contains("LabelAttack: 3\n    LabelHealth: 4", opponent);

			string summoned = Summon(player, "Archer", 12);
			Assert.Contains("LabelAttack: 2\n    LabelHealth: 3", summoned);
			player.Execute("click ETCButton");
			player.Execute("click ButtonSurrender");
			player.Execute("click ButtonOkCancelTypeOk");
			string book = player.WaitFor("[Book]");
			Assert.Contains("LabelTitle: Archer", book);
			player.Execute("click ButtonBack");
			player.WaitFor("[BookCardList]");
			player.Execute("click ButtonBack");
			Assert.Contains("LabelGold: 1,000", player.WaitFor("[Lobby]"));
		}
	}

	// The hand card, its summon button, the tile twice.
	private static string Summon(UnityPlayer player, string card, int mapIndex)
	{
		player.Execute("click HandCardItemSmall(Clone) " + card);
		player.Execute("click Panel/ButtonSummon");
		player.TapTile(mapIndex);
		return player.TapTile(mapIndex);
	}


	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
