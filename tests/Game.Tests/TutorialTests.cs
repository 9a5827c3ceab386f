using Xunit;

// The lobby tutorial after the first trainings, as a new player follows the guide through the Player against the
// server stand-in (SettingsTests has its way from the intro to the first training, TrainingTests the trainings).
public class TutorialTests
{
	// The crown of the first trainings, the reward box with the starter deck, the first battle against the AI (given
	// up), its quest claimed for two packs, the shop's free pack: the player reaches My Cards' step with the 39 cards
	// that the step asks for, and the quest menu stays open.
	[Fact]
	public void TheTutorialLeadsFromTheCrownThroughTheFirstBattleAndItsQuestToTheShopsFreePack()
	{
		using (World world = new World())
		{
			// The new account starts at this stage with the first three trainings cleared.
			UnityPlayer player = LogIn(world, TutorialStage.TutorialStageType.BronzeCrown, a => a.trainingLevel = 3);
			Guide(player, "<ButtonClose>");
			player.Execute("click ButtonClose");
			Guide(player, "LabelCard: " + TextOf(TextType.LobbyTutorialRewardWnd_InitUILabelSetter01));
			player.Execute("wait 1");
			player.Execute("click ButtonBack");
			Guide(player, "[StartCard]");
			GiveUp(player);
			Guide(player, "[PackOpen]");
			player.WaitFor("<ButtonOk>");
			player.Execute("click Panel/ButtonOk");
			Guide(player, "[ShopPackPopUp]");
			player.Execute("click Button(Clone)");
			player.WaitFor("[PackOpen]");
			string free = player.WaitFor("<ButtonOk>");
			player.Execute("click Panel/ButtonOk");
			Guide(player, "[LobbyTutorialIndicate]");
			string quests = player.Execute("click ButtonQuest");

			Assert.Contains("LabelGold: 1,010", free);
			Assert.Equal(39, world.Server.AccountNamed("Hero").cards.Count);
			// StageAfter stops once the stage is reached, so equality also fails if the server has
			// gone past MyCard.
			Assert.Equal(TutorialStage.TutorialStageType.MyCard, StageAfter(world, player, TutorialStage.TutorialStageType.MyCard));
			Assert.Contains("[Quest]", quests);
		}
	}

	// The second battle against the AI (given up) opens the challenge, whose first stage is won; the player is left
	// at the challenges, which tell of the new stage.
	[Fact]
	public void TheTutorialLeadsFromTheSecondBattleToTheFirstChallengeStage()
	{
		using (World world = new World())
		{
			UnityPlayer player = LogIn(world, TutorialStage.TutorialStageType.AI02GameBefore, a => a.trainingLevel = 3);
			Guide(player, "[StartCard]");
			GiveUp(player);
			OpenChallenge(player);
			Guide(player, "<ButtonOK>");
			player.Execute("click ButtonOK");
			Guide(player, "[GameChallengeTutorial]");
			// Clicks through at most 20 of the challenge guide's lines.
			for (int i = 0; i < 20 && player.Screen().Contains("<ButtonSpeech>"); ++i) player.Execute("click ButtonSpeech");
			player.Execute("tap Archer");
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");
			player.TapTile(17);
			player.TapTile(17);
			player.WaitFor("LabelOut: ");
			player.Execute("click ButtonResult");
			string challenges = Guide(player, "Label: " + TextOf(TextType.ChallengeTutorialWnd_OnProcessUpdaterEnd02));

			Assert.Contains("[ChallengeBeginning]", challenges);
			// Winning the first challenge stage raises challengeLevel from 0 to 1.
			Assert.Equal(1, world.Server.AccountNamed("Hero").challengeLevel);
			Assert.Equal(TutorialStage.TutorialStageType.ChallengeBeginning05, StageAfter(world, player, TutorialStage.TutorialStageType.ChallengeBeginning05));
		}
	}

	// With five challenge stages cleared the challenge tutorial opens the story, whose training (given up) leads to
	// the last step.
	[Fact]
	public void TheTutorialLeadsFromTheFifthChallengeStageThroughATrainingToTheLastStep()
	{
		using (World world = new World())
		{
			// Ten trainings and five challenge stages cleared, as this step expects.
			UnityPlayer player = LogIn(world, TutorialStage.TutorialStageType.ChallengeBeginning05, a => { a.trainingLevel = 10; a.challengeLevel = 5; });
			OpenChallenge(player);
			Guide(player, "<ButtonOK>");
			player.Execute("click ButtonOK");
			Guide(player, "<ETCButton>");
			GiveUp(player);
			Guide(player, TextOf(TextType.TrainingNPCWnd_OnProcessStoryGameAfter));

			Assert.Equal(TutorialStage.TutorialStageType.StoryStage08, StageAfter(world, player, TutorialStage.TutorialStageType.StoryStage08));
		}
	}

	// The last step waits for every training cleared; then the tutorial ends and leaves the player in the lobby.
	[Fact]
	public void TheTutorialEndsWhenEveryTrainingIsCleared()
	{
		using (World world = new World())
		{
			// Level 11 is the last training that TrainingTests plays.
			UnityPlayer player = LogIn(world, TutorialStage.TutorialStageType.StoryStage08, a => a.trainingLevel = 11);
			player.WaitFor("[TrainingNPC]");
			for (int i = 0; i < 10 && player.Screen().Contains("<ButtonSpeech>"); ++i) player.Execute("click ButtonSpeech");
			string lobby = player.Execute("click ButtonBack");

			Assert.Equal(TutorialStage.TutorialStageType.End, StageAfter(world, player, TutorialStage.TutorialStageType.End));
			// The open bracket matches every lobby tutorial window, whatever its name goes on to.
			Assert.DoesNotContain("[LobbyTutorial", lobby);
		}
	}

	private static UnityPlayer LogIn(World world, TutorialStage.TutorialStageType stage, System.Action<Account> account)
	{
		// Set before Start, so the account made at the guest login takes them.
		world.Server.NewAccountTutorialStage = (int)stage;
		world.Server.NewAccountSetup = a =>
		{
			a.name = "Hero";
			account(a);
		};
		UnityPlayer player = world.Start();
		player.Patch();
		player.Execute("click ButtonStart");
		player.WaitFor("<ButtonGuest>");
		player.Execute("click ButtonGuest");
		// Returns at the lobby's name label, leaving the tutorial's windows to the test.
		player.WaitFor("LabelName: ");
		return player;
	}

	// Follows the guide, its lines and the buttons it points at, until the screen shows the text.
	private static string Guide(UnityPlayer player, string text)
	{
		for (int i = 0; i < 60; ++i)
		{
			string screen = player.Screen();
			if (screen.Contains(text)) return screen;
			// Speech is clicked before any pointed button, one action a round.
			if (screen.Contains("<ButtonSpeech>")) player.Execute("click ButtonSpeech");
			else if (screen.Contains("<Button(Clone)>")) player.Execute("click Button(Clone)");
			else player.RunFrames(0.5f);
		}
		// After 60 rounds the plain wait gives 20 s more and throws with the screen if the text
		// never shows.
		return player.WaitFor(text);
	}

	// The tutorial stage that the server holds for the player, once it has reached the given one or after a while.
	private static TutorialStage.TutorialStageType StageAfter(World world, UnityPlayer player, TutorialStage.TutorialStageType stage)
	{
		// Up to 10 s; a lagging server is returned as it is, so the assert shows it.
		for (int i = 0; i < 100 && world.Server.AccountNamed("Hero").tutorialStage < (int)stage; ++i) player.RunFrames(0.1f);
		return (TutorialStage.TutorialStageType)world.Server.AccountNamed("Hero").tutorialStage;
	}

	// Keeps the starting hand and gives the battle up; the result leads back.
	private static void GiveUp(UnityPlayer player)
	{
		// The battle opens either on the starting hand or straight at the battle controls.
		if (player.WaitFor(new[] { "<ETCButton>", "[StartCard]" }, 60f).Contains("[StartCard]"))
		{
			player.WaitFor("<ButtonOk>");
			player.Execute("click ButtonOk");
		}
		player.Execute("click ETCButton");
		player.Execute("click ButtonSurrender");
		player.Execute("click ButtonOkCancelTypeOk");
		player.WaitFor("LabelOut: ");
		player.Execute("click ButtonResult");
	}

	// The button that opens the next mode, once it has grown and shows its notice.
	private static void OpenChallenge(UnityPlayer player)
	{
		Guide(player, "LabelNotice: " + TextOf(TextType.LobbyTutorialRewardWnd_InitUILabelSetter03));
		player.Execute("click OpenChallenge(Clone)");
	}

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
