using Xunit;

// Ranked matches and what a match's end gives, as players past the lobby tutorial play them through the Player against
// the server stand-in.
public class RankedTests
{
	// Alone, the player waits for an opponent as long as the AI match data says, then plays the AI; the skateboarder
	// played gains its experience and rises a level; the defeat takes rank points; the battle counts for the quests.
	[Fact]
	public void ARankedMatchAloneIsAgainstTheAIAndItsEndLevelsTheCardPlayedAndCountsTheQuests()
	{
		using (World world = MatchTests.NewWorld(MatchTests.QuietSeed))
		{
			world.Server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.End;
			world.Server.NewAccountSetup = a =>
			{
				a.rank[0] = 110;
				a.rank[1] = (int)Rank.Type.Bronze2;
				a.entityLevels.Add(new Account.EntityLevel { id = 1, type = (int)Identifier.Type.Skateboarder, exp = 9 });
			};
			UnityPlayer player = world.Start();
			player.Login();
			string searching = player.Execute("click ButtonGame");
			player.WaitFor("<ButtonOk>");
			player.Execute("click ButtonOk");
			player.WaitFor("LabelNotice: Your turn");
			MatchTests.EndTurn(player, 3, 4);
			MatchTests.Summon(player, "Skateb..", 12);
			player.Execute("click ETCButton");
			player.Execute("click ButtonSurrender");
			player.Execute("click ButtonOkCancelTypeOk");
			string levels = player.WaitFor("LabelUp: UP");
			string points = player.WaitFor("LabelRankPoint: 20\n");
			player.WaitFor("LabelOut: ");
			player.Execute("click ButtonResult");
			player.WaitFor("[Lobby]");
			string quests = player.Execute("click ButtonQuest");

			Assert.Contains("LabelAI: " + string.Format(Text(TextType.LoadingWnd_InitUILabelSetter01), 5), searching);
			Assert.Contains("LabelEntityLevel: 2", levels);
			Assert.Contains(string.Format(Text(TextType.QuestReportWnd_Do01), Text(TextType.QuestReportWnd_Define10)), levels);
			Assert.Contains("LabelOpponentName: AI", points);
			Assert.Equal(new[] { 90, (int)Rank.Type.Bronze3 }, world.Server.AccountNamed("#").rank[..2]);
			Assert.Matches("LabelTitle: " + Text(TextType.QuestItemTitle) + "\\n.*\\n\\s*LabelSlider: 1/3", quests);
		}
	}

	// Ann plays the AI in the tutorial's battle, which goes on looking for an opponent; Ben's ranked match finds her:
	// she is told, and when her battle ends the ranked match comes next. Ben gives up: Ann's win shows the rank points
	// gained and raises her rank, and back in the lobby the game asks her to rate it; Ben falls from Gold to Silver.
	[Fact]
	public void AnOpponentFoundDuringABattleIsPlayedNextAndTheRankedWinRaisesTheRank()
	{
		using (World world = new World())
		{
			world.Server.PlayerFirst = true;
			world.Server.MatchSeed = MatchTests.QuietSeed;
			world.Server.PrepareAccount("device-2", a =>
			{
				a.name = "Ben";
				a.tutorialStage = (int)TutorialStage.TutorialStageType.End;
				a.rank[0] = 760;
				a.rank[1] = (int)Rank.Type.Gold3;
			});
			UnityPlayer ann = ShopPlay.LogIn(world, a =>
			{
				a.name = "Ann";
				a.trainingLevel = 3;
				a.challengeLevel = 1;
				a.rank[0] = 90;
			}, TutorialStage.TutorialStageType.ChallengeBeginning05);
			ann.Execute("click ButtonGame");
			ann.WaitFor("<ButtonOk>", 40f);
			ann.Execute("click ButtonOk");
			string battle = ann.WaitFor("LabelNotice: Your turn");
			using (FriendlyTests.OtherPlayer ben = new FriendlyTests.OtherPlayer(world, "device-2", ann))
			{
				ben.Login();
				ben.Execute("click ButtonGame");
				for (int i = 0; i < 50 && !UnityEngine.GameObject.Find("Matched").activeInHierarchy; ++i) ann.RunFrames(0.1f);
				bool found = UnityEngine.GameObject.Find("Matched").activeInHierarchy;
				ann.RunFrames(2f);
				ann.Execute("click ETCButton");
				ann.Execute("click ButtonSurrender");
				ann.Execute("click ButtonOkCancelTypeOk");
				string reserved = ann.WaitFor("[Reserve]");
				string versus = ann.WaitFor("<ButtonOk>", 60f);
				ben.WaitFor("<ButtonOk>", 60f);
				ann.Execute("click ButtonOk");
				ben.Execute("click ButtonOk");
				ben.WaitFor("LabelNotice: Your turn");
				ben.Execute("click ETCButton");
				ben.Execute("click ButtonSurrender");
				ben.Execute("click ButtonOkCancelTypeOk");
				ann.WaitFor("LabelRankPoint: 30\n");
				string rankDown = ben.WaitFor("LabelRankDownNotice: ");
				ann.WaitFor("LabelOut: ");
				ann.Execute("click ButtonResult");
				string lobby = ann.WaitFor("[Lobby]");

				Assert.Contains("[MatchingNotice]", battle);
				Assert.True(found);
				Assert.Contains(Text(TextType.ReserveWnd_InitUILabelSetter01), reserved);
				Assert.Contains("LabelOpponentName: Ben", versus);
				Assert.Equal(new[] { 120, (int)Rank.Type.Bronze2 }, world.Server.AccountNamed("Ann").rank[..2]);
				Assert.Contains(Text(TextType.RankUpDownEvent_SetLabelRankNotice02) + Text(TextType.RankUpDownEvent_SetLabelRankNotice08), rankDown);
				Assert.Contains(Text(TextType.LobbyWnd_OnShow01), lobby);
			}
		}
	}

	private static string Text(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
