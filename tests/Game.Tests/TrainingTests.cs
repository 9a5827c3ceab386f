using System;
using System.Globalization;
using System.IO;
using Xunit;

// The training chapters, as a new player plays them through the Player against the server stand-in: the client's own
// training scripts guide the player and play the scripted opponent.
public class TrainingTests
{
	// The first training: the guide's lines, the archer summoned and moved, the opponent's turn, the archer's skill,
	// the attack on the enemy leader; the result gives the training's gold and opens the next training, and the quest
	// for a cleared training is complete at once.
	[Fact]
	public void TheFirstTrainingIsWonAsTheGuideLeads()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			StartTraining(player, "[TrainingChapter01]", "Item01");

			Talk(player);
			Talk(player);
			Summon(player, "Archer", 12);
			Talk(player);
			Talk(player);
			Move(player, "Archer", 14);
			Talk(player);
			player.Execute("click ButtonTurnComplete");
			// The opponent's turn plays out before the guide speaks again, hence the longer wait.
			Talk(player, 30f);
			player.Execute("press Archer 1");
			Talk(player);
			player.Execute("tap Archer");
			player.Execute("click ButtonSkill");
			player.TapTile(20);
			player.TapTile(20);
			Talk(player);
			Move(player, "Archer", 15);
			player.TapTile(17);
			player.TapTile(17);
			player.WaitFor(string.Format(TextOf(TextType.QuestReportWnd_Do01), TextOf(TextType.QuestReportWnd_Define08)));
			player.WaitFor("LabelOut: " + TextOf(TextType.ResultWnd_InitUILabelSetter01));
			// The "\n" ends the match at the label's end, so "LabelGold: 100" can't also match
			// "LabelGold: 1000".
			player.WaitFor("LabelGold: 100\n");
			player.Execute("click ButtonResult");
			string list = player.WaitFor("[TrainingChapter01]");

			// 1,000 starting gold plus the training's 100.
			Assert.Contains("LabelGold: 1,100", list);
			// trainingLevel counts the trainings cleared: 0 before, 1 after the first.
			Assert.Equal(1, world.Server.AccountNamed("#").trainingLevel);
		}
	}

	// The second training: the opponent moves first; the angry man's skill, its move and attack, the turret captain
	// summoned against the second soldier; the opponent gives up, the result opens the third training.
	[Fact]
	public void TheSecondTrainingIsWonAfterTheOpponentMovesFirst()
	{
		using (World world = new World())
		{
			// Level 1 opens the second training without playing the first.
			world.Server.NewAccountSetup = a => a.trainingLevel = 1;
			UnityPlayer player = world.Start();
			player.Login();
			StartTraining(player, "[TrainingChapter01]", "Item02");

			Talk(player, 30f);
			player.Execute("tap AngryMan");
			player.Execute("click ButtonSkill");
			player.TapTile(20);
			player.TapTile(20);
			Notice(player, TextType.Training02Turn02_OnProcessWaitOpponentUnitDie);
			Move(player, "AngryMan", 15);
			Attack(player, "LeaderAllianceSoldier");
			Talk(player);
			player.Execute("click ButtonTurnComplete");
			Talk(player, 30f);
			Summon(player, "Turret..", 12);			// the hand card shows the name shortened
			Move(player, "TurretCaptain", 14);
			Attack(player, "MarineShortLow03");
			Talk(player);
			player.Execute("click ButtonTurnComplete");
			Talk(player, 30f);
			player.WaitFor("LabelOut: " + TextOf(TextType.ResultWnd_InitUILabelSetter01));
			player.WaitFor("LabelGold: 100\n");
			player.Execute("click ButtonResult");
			string list = player.WaitFor("[TrainingChapter01]");

			Assert.Contains("LabelGold: 1,100", list);
			Assert.Equal(2, world.Server.AccountNamed("#").trainingLevel);
		}
	}

	// The third training: the opponent's golem kills the soldier standing on the stage's attack item; the biker
	// summoned moves onto the item and takes its attack buff, kills the golem, and the arrow finishes the enemy leader.
	[Fact]
	public void TheThirdTrainingIsWonWithAnItemAndAMagicCard()
	{
		using (World world = new World())
		{
			world.Server.NewAccountSetup = a => a.trainingLevel = 2;
			UnityPlayer player = world.Start();
			player.Login();
			StartTraining(player, "[TrainingChapter01]", "Item03");

			Talk(player, 30f);
			Summon(player, "Biker", 12);
			Move(player, "Biker", 15);
			Identifier biker = null;
			// Picks the last Biker found; with none, biker stays null and the next line throws.
			foreach (Identifier unit in UnityEngine.Object.FindObjectsOfType(typeof(Identifier))) if (unit.TheType == Identifier.Type.Biker) biker = unit;
			Assert.Contains(biker.GetComponents<Buff>(), b => b.TheType == Buff.Type.ItemAttack);
			Attack(player, "Golem");
			Talk(player);
			player.Execute("press Biker 1");
			Talk(player);
			Summon(player, "Arrow", 17);
			player.WaitFor("LabelOut: " + TextOf(TextType.ResultWnd_InitUILabelSetter01));
			player.WaitFor("LabelGold: 150\n");
			player.Execute("click ButtonResult");
			string list = player.WaitFor("[TrainingChapter01]");

			// 1,000 plus the third training's 150.
			Assert.Contains("LabelGold: 1,150", list);
			Assert.Equal(3, world.Server.AccountNamed("#").trainingLevel);
		}
	}

	// The second chapter's trainings: after the prolog the player ends each turn; on the opponent's turn the training's
	// script plays its card or hands the turn to the client's AI (turned on by the script, or by the turn's AI packet
	// once it is on), which ends it. The fourth and fifth go on to the opponent's second turn: the AI kept on, and the
	// random arrow that the script plays. The player gives up: the defeat, the training's ending, and back to the list
	// with the training not cleared.
	[Theory]
	[InlineData(4, 5)]
	[InlineData(5, 5)]
	[InlineData(6, 3)]
	[InlineData(7, 3)]
	[InlineData(8, 3)]
	[InlineData(9, 3)]
	[InlineData(10, 3)]
	[InlineData(11, 3)]
	public void ATrainingOfTheSecondChapterPlaysTheOpponentsTurnsUntilThePlayerGivesUp(int level, int lastTurn)
	{
		using (World world = new World())
		{
			// trainingLevel one below the level leaves this training as the next one to clear.
			world.Server.NewAccountSetup = a => { a.trainingLevel = level - 1; a.challengeLevel = 5; };
			UnityPlayer player = world.Start();
			player.Login();
			// The second chapter's items start at Item01 for level 4: level 4 gives "Item01",
			// level 11 "Item08".
			StartTraining(player, "[TrainingChapter02]", "Item" + (level - 3).ToString("00"));

			Talk(player, 30f);
			// The turn label counts both sides, so the player's turns are the odd ones. With
			// lastTurn 5 turns 1 and 3 run; with 3, only turn 1.
			for (int turn = 1; turn < lastTurn; turn += 2)
			{
				player.WaitFor("LabelTurn: " + turn + "\n", 60f);
				// Up to 10 s for the notice to go before the turn button is tried.
				for (int i = 0; i < 100 && player.Screen().Contains("LabelNotice: "); ++i) player.RunFrames(0.1f);
				// Up to 30 clicks a second apart, until the label leaves this turn.
				for (int i = 0; i < 30 && player.Screen().Contains("LabelTurn: " + turn + "\n"); ++i)
				{
					player.Execute("click ButtonTurnComplete");		// the button slides in a while after the turn starts
					player.RunFrames(1f);
				}
				// Up to 90 s for the opponent's turn, clicking through the script's speech; it
				// doesn't fail by itself.
				for (int i = 0; i < 900 && !player.Screen().Contains("LabelTurn: " + (turn + 2) + "\n"); ++i)
				{
					if (player.Screen().Contains("<ButtonSpeech>")) player.Execute("click ButtonSpeech");
					player.RunFrames(0.1f);
				}
			}
			// The short wait fails here if the opponent's turn never reached the player's next
			// turn.
			player.WaitFor("LabelTurn: " + lastTurn + "\n", 1f);
			player.Execute("click ETCButton");
			player.Execute("click ButtonSurrender");
			player.Execute("click ButtonOkCancelTypeOk");
			player.WaitFor("LabelDefeat: ");
			player.Execute("click ButtonResult");
			player.WaitFor("[TrainingChapter02]");

			// Giving up leaves the level where it was.
			Assert.Equal(level - 1, world.Server.AccountNamed("#").trainingLevel);
		}
	}

	// Training, the chapter's list, a stage and its start.
	private static void StartTraining(UnityPlayer player, string chapter, string item)
	{
		player.Execute("click ButtonTraining");
		player.WaitFor(chapter);
		player.Execute("click " + item);
		player.WaitFor("<ButtonOK>");
		player.Execute("click ButtonOK");
	}

	// Waits for the guide's speech and clicks through its lines.
	private static void Talk(UnityPlayer player, float seconds = 20f)
	{
		player.WaitFor("<ButtonSpeech>", seconds);
		// The cap of 30 clicks stops a speech that never closes from looping forever.
		for (int i = 0; i < 30 && player.Screen().Contains("<ButtonSpeech>"); ++i) player.Execute("click ButtonSpeech");
	}

	// The hand card, its summon button, the tile twice.
	private static void Summon(UnityPlayer player, string card, int mapIndex)
	{
		player.WaitFor("LabelTitle: " + card);
		// The card is matched by the name it shows, which may be shortened, as "Turret..".
		player.Execute("click HandCardItemSmall(Clone) " + card);
		player.Execute("click Panel/ButtonSummon");
		player.TapTile(mapIndex);
		player.TapTile(mapIndex);
	}

	// Waits for the guide's notice and for it to go.
	private static void Notice(UnityPlayer player, TextType type)
	{
		string text = "Label: " + TextOf(type) + "\n";
		player.WaitFor(text);
		// Up to 5 s for the notice to leave; it doesn't fail if it stays.
		for (int i = 0; i < 50 && player.Screen().Contains(text); ++i) player.RunFrames(0.1f);
	}

	// The unit, then the tile twice.
	private static void Move(UnityPlayer player, string unit, int mapIndex)
	{
		player.Execute("tap " + unit);
		player.TapTile(mapIndex);
		player.TapTile(mapIndex);
		// Lets the move play out before the next input.
		player.Execute("wait 1");
	}


	// Waits for the guide to point at the target, then taps it twice: once to aim, once to attack.
	private static void Attack(UnityPlayer player, string unit)
	{
		string half = TextOf(TextType.TrainingControlAttack_OnProcessSelectUnit01), full = TextOf(TextType.TrainingControlAttack_OnProcessSelectUnit02);
		// Up to 20 s, without failing, for either of the guide's two pointing texts; the tap goes
		// ahead either way.
		for (int i = 0; i < 200 && !player.Screen().Contains(half) && !player.Screen().Contains(full); ++i) player.RunFrames(0.1f);
		player.Execute("tap " + unit);
		player.WaitFor(TextOf(TextType.TrainingControlAttack_OnProcessAttackPrepare));
		player.Execute("tap " + unit);
	}

	private static string TextOf(TextType type)
	{
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
