/*
 * Plays matches against the AI through a UnityPlayer the way a player would, then checks the
 * rendered screen text or the live scene objects. Each test builds a World whose match seed fixes
 * the deal, so the same cards reach the same hands every run. StartMatch, EndTurn, Summon and
 * WaitForHand chain the commands from the lobby to a given turn. Each of them waits for a screen
 * label before it returns, so the next step runs only once the game has reached that state. Unit,
 * Marks and Items search the scene with FindObjectsOfType, so they report whatever exists at the
 * moment of the call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test opens its own World in a using block, so server settings made before Start apply to
/// that test alone.
/// </summary>
public class MatchTests
{
	// Skateboarder, Fighter, Chef in hand; the AI's first cards cost 3 and more, so its first turn passes.
	internal const int QuietSeed = 28;
	// Archer, Bomber, Skateboarder in hand; the AI's first cards are Maid, Bomber, Archer, Poler.
	private const int BusySeed = 22;

	[Fact]
	public void BattlePairsTheNewPlayerWithTheAIAndDealsTheStartingHand()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			player.Login();
			// A new account's battle is paired with the AI; the versus screen names it before the
			// start-card window with its <ButtonOk> appears.
			player.Execute("click ButtonGame");
			Assert.Contains("[Versus]", player.WaitFor("LabelName: AI"));
			string screen = player.WaitFor("<ButtonOk>");

			Assert.Contains(TextOf(TextType.StartCardWnd_InitUILabelSetter01), screen);
			// The starting hand has three cards, each shown as one CardItem(Clone) in the
			// start-card window.
			Assert.Equal(3, Count(screen, "<CardItem(Clone)>"));
			Assert.Contains("LabelTitle: Skateboarder", screen);
		}
	}

	[Fact]
	public void AStartCardTappedIsChangedForAnotherFromTheDeck()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonGame");
			player.WaitFor("<ButtonOk>");

			// Tapping a start card swaps it for another card from the deck; with QuietSeed, Chef
			// becomes Spearman.
			player.Execute("click CardItem(Clone) Chef");
			string screen = player.WaitFor("StartCardLabel(Clone): " + TextOf(TextType.StartCardWnd_Redraw01));
			Assert.DoesNotContain("LabelTitle: Chef", screen);
			Assert.Contains("LabelTitle: Spearman", screen);

			player.Execute("click ButtonOk");
			string hand = player.WaitFor("LabelNotice: Your turn");
			// Hand cards show their titles cut to six letters plus "..", so Spearman reads
			// Spearm.. once the hand is kept.
			Assert.Contains("LabelTitle: Spearm..", hand);
			Assert.DoesNotContain("LabelTitle: Chef", hand);
		}
	}

	[Fact]
	public void WhenTheTurnsTimeRunsOutTheServerPassesTheTurnToTheAIAndBack()
	{
		using (World world = NewWorld(QuietSeed))
		{
			// With 3-second turns nobody acts: turn 1 times out, the AI's turn 2 passes, and turn
			// 3 is the player's again.
			world.Server.TurnSeconds = 3;
			UnityPlayer player = world.Start();
			string screen = StartMatch(player);
			Assert.Contains("LabelTurn: 1", screen);
			Assert.Contains("LabelTime: 3", screen);

			player.WaitFor("LabelTurn: 2");
			// The wait is 30 seconds because two turn timers must run out before turn 3 starts.
			screen = player.WaitFor("LabelTurn: 3", 30f);

			Assert.Contains("LabelNotice: Your turn", screen);
			// Four cards: the three kept plus the one drawn at the start of turn 3.
			Assert.Contains("LabelTitle: Spearm..", WaitForHand(player, 4));
		}
	}

	[Fact]
	public void ASummonedUnitMovesAndItsAttackTakesItsAttackFromTheAILeadersHealth()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			// Odd turns are the player's, so EndTurn(player, 3, 4) returns on the player's second
			// turn with four cards in hand.
			EndTurn(player, 3, 4);

			string card = player.Execute("click HandCardItemSmall(Clone) Skateb..");
			// The lazy [\s\S]*? takes the first LabelAttack after [CardSummon], which is the card
			// being summoned and not a label shown earlier on screen.
			int attack = int.Parse(Regex.Match(card, @"\[CardSummon\][\s\S]*?LabelAttack: (\d+)").Groups[1].Value);
			player.Execute("click Panel/ButtonSummon");
			// Every tile is tapped twice, and the screen after the second tap is kept; Summon taps
			// the same way.
			player.TapTile(12);
			string screen = player.TapTile(12);
			Assert.DoesNotContain("LabelTitle: Skateb..", screen);
			// Tiles are numbered 0-35 on a grid six wide (column i % 6, row i / 6), so tile 12 is
			// column 0, row 2.
			Assert.Equal(12, Unit(Identifier.Type.Skateboarder).MapIndex);

			// Tile 15 is column 3, row 2, three steps from tile 12.
			player.TapTile(15);
			player.TapTile(15);
			// The one-second wait lets the move finish before MapIndex is read.
			player.Execute("wait 1");
			Assert.Equal(15, Unit(Identifier.Type.Skateboarder).MapIndex);

			screen = EndTurn(player, 5, 4);
			// Two labels still read 30 health at this point.
			Assert.Equal(2, Count(screen, "LabelHealth: 30"));
			player.Execute("tap Skateboarder");
			// Tile 16 is one step from 15, where the unit began this turn.
			player.TapTile(16);
			player.TapTile(16);
			player.Execute("tap LeaderWomanBeginner");
			player.Execute("tap LeaderWomanBeginner");

			// The AI leader is expected to lose exactly the card's attack, e.g. an attack of 2
			// leaves 28.
			player.WaitFor("LabelHealth: " + (30 - attack));
			player.Execute("tap Skateboarder");
			// After moving and attacking, tapping the unit shows no move or attack marks: it has
			// no action left this turn.
			Assert.Empty(Marks(Identifier.Type.MarkMove));
			Assert.Empty(Marks(Identifier.Type.MarkAttack));
		}
	}

	[Fact]
	public void AMoveToATileBeyondTheUnitsMoveIsRefused()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);

			// Tile 16 is four steps from 12 and is refused, while 15 at three steps is accepted,
			// so this test depends on the skateboarder's move being 3.
			player.TapTile(16);
			player.TapTile(16);
			player.Execute("wait 1");
			Assert.Equal(12, Unit(Identifier.Type.Skateboarder).MapIndex);

			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");
			Assert.Equal(15, Unit(Identifier.Type.Skateboarder).MapIndex);
		}
	}

	[Fact]
	public void TheMoveMarksAreTheTilesWithinTheMoveThatTheUnitsDataGives()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			string card = player.Execute("click HandCardItemSmall(Clone) Skateb..");
			// The move is read from the summon window the same way the attack is, so the expected
			// marks follow the unit's data.
			int move = int.Parse(Regex.Match(card, @"\[CardSummon\][\s\S]*?LabelMoveRange: (\d+)").Groups[1].Value);
			player.Execute("click Panel/ButtonSummon");
			player.TapTile(12);
			player.TapTile(12);

			SortedSet<int> expected = new SortedSet<int>();
			// The expected marks are the tiles at a Manhattan distance of 1 to move from tile 12
			// (column 0, row 2), leaving out 18. With move 3, tile 15 (distance 3) is included and
			// 16 (distance 4) is not.
			for (int i = 0; i < 36; ++i)
			{
				int distance = Math.Abs(i % 6 - 0) + Math.Abs(i / 6 - 2);
				if (distance > 0 && distance <= move && i != 18) expected.Add(i);
			}
			// Because SortedSet equality ignores order, the order of the scene objects does not
			// matter.
			Assert.Equal(expected, Marks(Identifier.Type.MarkMove));
		}
	}

	[Fact]
	public void OnItsTurnTheAISummonsAndAttacksWithTheGamesOwnAI()
	{
		using (World world = NewWorld(BusySeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");

			// With BusySeed the AI has cards it can play, so its turn summons units and removes
			// the skateboarder.
			string screen = EndTurn(player, 5, 4);

			Identifier archer = Unit(Identifier.Type.Archer, Identifier.Team.Opponent);
			Assert.NotNull(archer);
			Assert.Null(Unit(Identifier.Type.Skateboarder));
			// The trailing newline keeps a health of, say, 1 from matching a label that reads 10.
			Assert.Contains("LabelHealth: " + archer.GetComponent<Ability>().CurrentHealth + "\n", screen);
		}
	}

	[Fact]
	public void TheBomberCastFromTheHandHitsTheAIsUnitsButItsLeaderOnceTheManaAllows()
	{
		using (World world = NewWorld(BusySeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			player.Execute("click HandCardItemSmall(Clone) Bomber");
			player.Execute("click Panel/ButtonSummon");
			// On turn 1 the Bomber cannot be summoned, and the summon checker's message shows
			// instead.
			Assert.Contains(TextOf(TextType.SummonChecker_Do04), player.Screen());

			EndTurn(player, 3, 4);
			// No card was played on turn 3, so the hand holds five cards by turn 5.
			EndTurn(player, 5, 5);
			// The expected damage is the first skill attack in the Bomber's entity data, as the
			// XmlEntityManager loads it.
			int damage = ((XmlEntityManager)UnityEngine.Object.FindObjectOfType(typeof(XmlEntityManager))).Load("Bomber").skillAttacks[0];
			Ability archer = Unit(Identifier.Type.Archer, Identifier.Team.Opponent).GetComponent<Ability>();
			int health = archer.CurrentHealth;

			player.Execute("click HandCardItemSmall(Clone) Bomber");
			string screen = player.Execute("click Panel/ButtonSummon");
			Assert.DoesNotContain("LabelTitle: Bomber", screen);
			player.WaitFor("LabelHealth: " + (health - damage));
			Assert.Equal(health - damage, archer.CurrentHealth);
			// The cast lowers the archer's health, but both 30-health labels remain.
			Assert.Equal(2, Count(player.Screen(), "LabelHealth: 30"));
		}
	}

	[Fact]
	public void TheChefsSkillCooksAnAllysAttackUpForTheTurnsOfItsBuff()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);
			// Tile 6 is column 0, row 1, next to entrance tile 12, so the Chef summoned on 12 can
			// reach the skateboarder there.
			player.TapTile(6);
			player.TapTile(6);
			player.Execute("wait 1");
			EndTurn(player, 5, 4);
			Summon(player, "Chef", 12);

			player.Execute("click ButtonSkill");
			player.TapTile(6);
			player.TapTile(6);

			Ability skateboarder = Unit(Identifier.Type.Skateboarder).GetComponent<Ability>();
			// The cooked attack is the unit's base Attack plus 1, e.g. 3 becomes 4.
			player.WaitFor("LabelAttack: " + (skateboarder.Attack + 1));
			Assert.Equal(skateboarder.Attack + 1, skateboarder.CurrentAttack);
			EndTurn(player, 7, 4);
			// The buff still holds on turn 7 and is gone by turn 9; no card is played on turn 7,
			// so the hand reaches five.
			Assert.Equal(skateboarder.Attack + 1, skateboarder.CurrentAttack);
			EndTurn(player, 9, 5);
			Assert.Equal(skateboarder.Attack, skateboarder.CurrentAttack);
		}
	}

	[Fact]
	public void AnEmotionShowsOverTheBoard()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);

			player.Execute("click EmotionButton");
			string screen = player.Execute("click EmotionHurryUp");

			Assert.Contains("Emotion: " + TextOf(TextType.EmotionSitHurryUp), screen);
		}
	}

	[Fact]
	public void SurrenderEndsTheMatchWithTheResultAndLeavesForTheLobby()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);

			player.Execute("click ETCButton");
			player.Execute("click ButtonSurrender");
			player.Execute("click ButtonOkCancelTypeOk");
			player.WaitFor("LabelOut: " + TextOf(TextType.ResultWnd_InitUILabelSetter01));
			// The match pays 10 gold, and the lobby's 1,010 shows the account started with 1,000.
			player.WaitFor("LabelGold: 10\n");

			player.Execute("click ButtonResult");
			Assert.Contains("LabelGold: 1,010", player.WaitFor("[Lobby]"));
		}
	}

	[Fact]
	public void AnAttackFromOffTheStraightLineOfItsRangeDealsHalfTheAttack()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");
			EndTurn(player, 5, 4);
			int attack = Unit(Identifier.Type.Skateboarder).GetComponent<Ability>().CurrentAttack;

			player.Execute("tap Skateboarder");
			// Tile 10 is column 4, row 1; from there the attack on the leader comes from off the
			// straight line of its range.
			player.TapTile(10);
			player.TapTile(10);
			player.Execute("tap LeaderWomanBeginner");
			player.Execute("tap LeaderWomanBeginner");

			// Integer division halves the attack, rounding down: an attack of 5 deals 2.
			player.WaitFor("LabelHealth: " + (30 - attack / 2));
		}
	}

	[Fact]
	public void AUnitMovesFromWhereItsTurnBeganAndOnTheNextTurnFromWhereItStands()
	{
		using (World world = NewWorld(QuietSeed))
		{
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");

			player.Execute("tap Skateboarder");
			// In the turn it moved, the unit's range is counted from tile 12, where it started, so
			// tile 16 (four steps away) gets no mark.
			Assert.DoesNotContain(16, Marks(Identifier.Type.MarkMove));

			EndTurn(player, 5, 4);
			player.Execute("tap Skateboarder");
			// On the next turn the range is counted from tile 15, so tile 16, one step away, is
			// marked.
			Assert.Contains(16, Marks(Identifier.Type.MarkMove));
			player.TapTile(16);
			player.TapTile(16);
			player.Execute("wait 1");
			Assert.Equal(16, Unit(Identifier.Type.Skateboarder).MapIndex);
		}
	}

	[Fact]
	public void AnItemThatAFallenUnitLeftIsTakenByTheUnitThatMovesOntoIt()
	{
		using (World world = NewWorld(QuietSeed))
		{
			// A 100% drop chance makes every fallen unit leave an item.
			world.Server.ItemDropPercent = 100;
			UnityPlayer player = world.Start();
			StartMatch(player);
			EndTurn(player, 3, 4);
			Summon(player, "Skateb..", 12);
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 1");
			EndTurn(player, 5, 4);
			player.Execute("tap Skateboarder");
			player.TapTile(16);
			player.TapTile(16);
			Summon(player, "Fighte..", 12);
			// The Fighter moves to tile 14 (column 2, row 2), two steps from 16.
			player.TapTile(14);
			player.TapTile(14);
			player.Execute("wait 1");

			EndTurn(player, 7, 4);
			// During the AI's turn the skateboarder on tile 16 falls and leaves an item there.
			Assert.Null(Unit(Identifier.Type.Skateboarder));
			Assert.Contains(16, Items());

			player.Execute("tap Fighter");
			player.TapTile(16);
			player.TapTile(16);
			player.Execute("wait 2");

			Assert.DoesNotContain(16, Items());
			Buff[] buffs = Unit(Identifier.Type.Fighter).GetComponents<Buff>();
			// Any of the three item buff types passes, since the item's kind is not fixed by the
			// seed.
			Assert.Contains(buffs, b => b.TheType == Buff.Type.ItemAttack || b.TheType == Buff.Type.ItemHealth || b.TheType == Buff.Type.ItemMove);
		}
	}

	// A match against the AI as a new account plays it: the starter deck shuffled by the seed, the player first.
	internal static World NewWorld(int seed)
	{
		World world = new World();
		world.Server.PlayerFirst = true;
		world.Server.MatchSeed = seed;
		return world;
	}

	// Battle from the lobby, the starting hand kept: the first turn.
	private static string StartMatch(UnityPlayer player)
	{
		player.Login();
		player.Execute("click ButtonGame");
		player.WaitFor("<ButtonOk>");
		player.Execute("click ButtonOk");
		return player.WaitFor("LabelNotice: Your turn");
	}

	// Ends my turn; the AI plays its turn; my next turn starts and its card is drawn into the hand.
	internal static string EndTurn(UnityPlayer player, int nextTurn, int handCards)
	{
		player.Execute("click ButtonTurnComplete");
		// The timeout is 60 seconds because the AI plays its whole turn in between.
		player.WaitFor("LabelTurn: " + nextTurn, 60f);
		return WaitForHand(player, handCards);
	}

	private static string WaitForHand(UnityPlayer player, int cards)
	{
		// Polls in 0.1-second frames for up to 20 seconds. The screen is returned once the hand
		// holds that many cards and DrawCardWnd reports IsWait.
		for (float waited = 0f; waited < 20f; waited += 0.1f)
		{
			string screen = player.Screen();
			if (Count(screen, "<HandCardItemSmall(Clone)>") == cards && DrawCardWnd().IsWait()) return screen;
			player.RunFrames(0.1f);
		}
		// The message includes the screen text so a failed wait shows what was on display.
		throw new TimeoutException("the hand never held " + cards + " cards:\n" + player.Screen());
	}

	private static int Count(string text, string part)
	{
		int count = 0;
		// The search restarts one character past each match, so overlapping occurrences are
		// counted too; ordinal comparison keeps culture rules out of the matching.
		for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + 1, StringComparison.Ordinal)) ++count;
		return count;
	}

	// Summons the hand card showing that title onto an entrance tile: the card, its summon button, the tile twice.
	internal static string Summon(UnityPlayer player, string title, int mapIndex)
	{
		player.Execute("click HandCardItemSmall(Clone) " + title);
		player.Execute("click Panel/ButtonSummon");
		player.TapTile(mapIndex);
		return player.TapTile(mapIndex);
	}


	// The unit of that type on the field, as the board holds it.
	private static Identifier Unit(Identifier.Type type, Identifier.Team team = Identifier.Team.My)
	{
		foreach (Identifier unit in UnityEngine.Object.FindObjectsOfType(typeof(Identifier)))
		{
			// Only units in the Field state count. The first match in FindObjectsOfType's order is
			// returned, and null if none is found.
			if (unit.TheType == type && unit.TheTeam == team && unit.TheState == Identifier.State.Field) return unit;
		}
		return null;
	}

	// The tiles that a range mark of that type shows now.
	private static SortedSet<int> Marks(Identifier.Type type)
	{
		SortedSet<int> tiles = new SortedSet<int>();
		foreach (Identifier mark in UnityEngine.Object.FindObjectsOfType(typeof(Identifier)))
		{
			// Any team and any state are collected, and a tile that has two marks is listed once.
			if (mark.TheType == type) tiles.Add(mark.MapIndex);
		}
		return tiles;
	}

	// The tiles where live items lie.
	private static List<int> Items()
	{
		List<int> tiles = new List<int>();
		foreach (Item item in UnityEngine.Object.FindObjectsOfType(typeof(Item)))
		{
			// Only items that IsLive reports are listed, each at the MapIndex of its Identifier.
			if (item.IsLive()) tiles.Add(item.GetComponent<Identifier>().MapIndex);
		}
		return tiles;
	}

	private static DrawCardWnd DrawCardWnd()
	{
		return (DrawCardWnd)UnityEngine.Object.FindObjectOfType(typeof(DrawCardWnd));
	}

	private static string TextOf(TextType type)
	{
		// The text is looked up in the loaded text table, so the expected strings follow the
		// language the game uses.
		return MonoSingleton<TextManager>.Instance.GetValue(type);
	}
}
