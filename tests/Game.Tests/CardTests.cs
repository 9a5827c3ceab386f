using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Cards whose results the client leaves to the server, played as a player plays them through the Player against the
// server stand-in.
public class CardTests
{
	// The sixth beginner's challenge stage: the warrior attacks the soldier and is hurt by its fire back; the healer
	// summoned heals it by the healer's value, up to the warrior's full health.
	[Fact]
	public void TheHealersHealRaisesTheWoundedWarriorsHealthUpToItsMaximum()
	{
		using (World world = new World())
		{
			world.Server.NewAccountSetup = a => a.challengeLevel = 5;
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonChallenge");
			player.WaitFor("[ChallengeBeginning]");
			player.Execute("click Item06");
			player.Execute("click ButtonOK");
			player.WaitFor("LabelTitle: Healer");
			player.Execute("wait 1");
			player.Execute("tap Warrior");
			player.TapTile(14);
			player.TapTile(14);
			player.Execute("wait 1");
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 3");
			Ability warrior = Units(Identifier.Type.Warrior, Identifier.Team.My).First().GetComponent<Ability>();
			int wounded = warrior.CurrentHealth;
			// The expectation is worked out from the data first. The fixed numbers asserted at the
			// end then pin the stage, so a changed stage or heal value fails there.
			int healed = Math.Min(wounded + Data("Healer").values[0], warrior.Health);

			ItemTests.Summon(player, "Healer", 12);
			player.Execute("wait 1");
			player.Execute("click ButtonSkill");
			player.TapTile(14);
			string screen = player.TapTile(14);
			// The screen still shows the wounded health straight after the tap. WaitFor then waits
			// for the healed value.
			Assert.Contains("LabelAttack: 3\n    LabelHealth: " + wounded + "\n", screen);
			screen = player.WaitFor("LabelAttack: 3\n    LabelHealth: " + healed + "\n");

			Assert.Equal(1, wounded);
			Assert.Equal(4, healed);
			Assert.Equal(healed, warrior.CurrentHealth);
		}
	}

	// Magic cards tried from the card book against the AI: the rats come out on the tile and the free tiles next to it;
	// once the AI's warrior stands on the board, pain sharing hurts it and relocation moves it to another tile.
	[Fact]
	public void TheRatsPainSharingAndRelocationShowTheirResultsOnTheBoard()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			Try(player, "Rats");
			ItemTests.Summon(player, "Rats", 13);
			player.Execute("wait 3");
			List<int> rats = Units(Identifier.Type.Rat, Identifier.Team.My).Select(u => u.MapIndex).ToList();
			Assert.Equal(Data("Rats").values[0], rats.Count);
			Assert.Contains(13, rats);
			// The board's rows are six tiles long, so a difference of 1 is the tile beside 13 and
			// 6 is the tile above or below it.
			Assert.All(rats, tile => Assert.True(tile == 13 || Math.Abs(tile - 13) == 1 || Math.Abs(tile - 13) == 6));
			Leave(player);

			Try(player, "Pain S..");
			Ability warrior = TheAIsWarrior(player).GetComponent<Ability>();
			int health = warrior.CurrentHealth;
			player.Execute("click HandCardItemSmall(Clone) Pain S..");
			player.Execute("click Panel/ButtonSummon");
			player.Execute("wait 4");
			Assert.True(warrior.CurrentHealth < health);
			Assert.Contains("LabelAttack: 3\n    LabelHealth: " + warrior.CurrentHealth + "\n", player.Screen());
			Leave(player);

			Try(player, "Reloca..");
			Identifier moved = TheAIsWarrior(player);
			int tile = moved.MapIndex;
			player.Execute("click HandCardItemSmall(Clone) Reloca..");
			player.Execute("click Panel/ButtonSummon");
			player.Execute("wait 4");
			Assert.NotEqual(tile, moved.MapIndex);
			Assert.Equal(Identifier.State.Field, moved.TheState);
			Leave(player);
		}
	}

	// Units tried from the card book against the AI: the pirate's skill puts its cannon on the free tile it aims at,
	// and the mole digs through to the free tile that its skill aims at.
	[Fact]
	public void ThePiratesCannonAndTheMolesDigShowOnTheBoard()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			Try(player, "Pirate");
			ItemTests.Summon(player, "Pirate", 12);
			player.Execute("wait 1");
			Skill(player, 6);
			Assert.Equal(new[] { 6 }, Units(Identifier.Type.PirateCannon, Identifier.Team.My).Select(u => u.MapIndex));
			Assert.Equal(new[] { 12 }, Units(Identifier.Type.Pirate, Identifier.Team.My).Select(u => u.MapIndex));
			Leave(player);

			Try(player, "Mole");
			ItemTests.Summon(player, "Mole", 12);
			player.Execute("wait 1");
			Skill(player, 14);
			Assert.Equal(new[] { 14 }, Units(Identifier.Type.Mole, Identifier.Team.My).Select(u => u.MapIndex));
			Leave(player);
		}
	}

	// The werewolf tried from the card book stands its turns as a man, then the beast takes its tile and the man waits
	// behind it (the AI's warrior can hit it once by then, which it outlives).
	[Fact]
	public void TheWerewolfBecomesTheBeastOnItsTileAfterItsTurns()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			Try(player, "Werewo..");
			ItemTests.Summon(player, "Werewo..", 12);
			player.Execute("wait 1");
			Identifier man = Units(Identifier.Type.WerewolfMan, Identifier.Team.My).Single();
			TheAIsWarrior(player);
			Assert.Equal(Identifier.State.Field, man.TheState);
			Assert.Empty(Units(Identifier.Type.WerewolfBeast, Identifier.Team.My));

			player.Execute("click ButtonTurnComplete");
			player.WaitFor("LabelTurn: 5", 60f);
			// This waits for the beast for at most 10 s of frames, since it may appear a little
			// after the turn number.
			for (int i = 0; i < 100 && !Units(Identifier.Type.WerewolfBeast, Identifier.Team.My).Any(); ++i) player.RunFrames(0.1f);
			Assert.Equal(new[] { 12 }, Units(Identifier.Type.WerewolfBeast, Identifier.Team.My).Select(u => u.MapIndex));
			Assert.Equal(Identifier.State.Suspend, man.TheState);
			Leave(player);
		}
	}

	// Challenge stages with set boards: the magnet moved up its column pulls the marine two tiles below it to the tile
	// next to it; Jason, hit back to death by the marine he attacks, leaves his tomb on his tile.
	[Fact]
	public void TheMagnetPullsAnEnemyAndJasonLeavesHisTombInTheirChallengeStages()
	{
		using (World world = new World())
		{
			// The account is put past the tenth advanced stage, so the intermediate and advanced
			// lists are open.
			world.Server.NewAccountSetup = a => a.challengeLevel = (int)Challenge.ChallengeLevel.ChallengeAdvanced10;
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonChallenge");
			player.WaitFor("[ChallengeAdvanced]");
			player.Execute("click ButtonIntermediate");
			Stage(player, "[ChallengeIntermediate]", "Item02");
			// The marine is taken by its tile before anything moves. Single fails if no marine, or
			// more than one, stands on 15.
			Identifier marine = Units(Identifier.Type.MarineShortTop01, Identifier.Team.Opponent).Single(u => u.MapIndex == 15);
			player.Execute("tap Magnet");
			player.TapTile(3);
			player.TapTile(3);
			player.Execute("wait 2");
			player.Execute("click ButtonSkill");
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 3");
			// The marine is pulled from 15 to 9, the tile just below the magnet on 3.
			Assert.Equal(9, marine.MapIndex);
			player.Execute("click ETCButton");
			player.Execute("click ButtonSurrender");
			player.Execute("click ButtonOkCancelTypeOk");
			player.WaitFor("[Challenge]");
			player.Execute("click ButtonAdvanced");

			Stage(player, "[ChallengeAdvanced]", "Item02");
			player.Execute("tap Jason");
			player.TapTile(15);
			player.TapTile(15);
			player.Execute("wait 4");
			Assert.Empty(Units(Identifier.Type.Jason, Identifier.Team.My));
			Assert.Equal(new[] { 14 }, Units(Identifier.Type.JasonTomb, Identifier.Team.My).Select(u => u.MapIndex));
		}
	}

	// Units tried from the card book against the AI at its top level, whose choices have no noise: with my unit on 12
	// its warrior comes to 21. The biker run from 19 knocks the warrior a tile on and hurts it by its skill's two
	// attacks; the energy sword's blast from 19 hurts it by its skill attack, the artillery's shell by 1 to its skill
	// attack; the pirate's cannon shoots one of the enemies for 1 to its skill attack.
	[Fact]
	public void TheBikerEnergySwordArtilleryAndPiratesCannonHitTheAIsWarrior()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			Ability warrior = TriedAgainstTheAIsWarrior(player, "Biker").GetComponent<Ability>();
			Move(player, 12, 19);
			Skill(player, 21);
			XmlEntity biker = Data("Biker");
			// The biker runs from 19 over 21 and knocks the warrior on by one, from 21 to 22.
			Assert.Equal(22, warrior.GetComponent<Identifier>().MapIndex);
			Assert.Equal(warrior.Health - biker.skillAttacks[0] - biker.skillExplosionAttacks[0], warrior.CurrentHealth);
			Leave(player);

			warrior = TriedAgainstTheAIsWarrior(player, "Energy..").GetComponent<Ability>();
			Move(player, 12, 19);
			Skill(player, 21);
			Assert.Equal(warrior.Health - Data("EnergySword").skillAttacks[0], warrior.CurrentHealth);
			Leave(player);

			warrior = TriedAgainstTheAIsWarrior(player, "Artill..").GetComponent<Ability>();
			// The artillery is only selected and stays on 12. It shoots from there.
			player.TapTile(12);
			Skill(player, 21);
			Assert.InRange(warrior.Health - warrior.CurrentHealth, 1, Data("Artillery").skillAttacks[0]);
			Leave(player);

			TriedAgainstTheAIsWarrior(player, "Pirate", 6);
			// Which enemy the cannon hits is not fixed, so the damage is taken over the summed
			// health of all the opponent's units.
			int health = Units(Identifier.Type.None, Identifier.Team.Opponent).Sum(u => u.GetComponent<Ability>().CurrentHealth);
			player.TapTile(6);
			Skill(player, 6);
			int damage = health - Units(Identifier.Type.None, Identifier.Team.Opponent).Sum(u => u.GetComponent<Ability>().CurrentHealth);
			Assert.InRange(damage, 1, Data("PirateCannon").skillAttacks[0]);
			Leave(player);
		}
	}

	// Against the AI at its top level, my unit on 12 goes next to the AI's warrior on 19 and attacks it; hurt by its
	// fire back, it falls on the AI's turn, and my other unit on 6 shows the death: the mourner gains its value of
	// attack, the jack-o'-lantern's skill takes the fallen card back into my hand.
	[Fact]
	public void TheMournerGainsAttackAndTheJackolanternTakesBackTheCardOfAFallenAlly()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			foreach (string card in new[] { "Mourne..", "Jack-o.." })
			{
				TriedAgainstTheAIsWarrior(player, card);
				Identifier.Type type = card == "Mourne.." ? Identifier.Type.Mourner : Identifier.Type.Jackolantern;
				// Taken before the second one is summoned, this is the unit on 12 that will attack
				// and fall.
				Identifier fallen = Units(type, Identifier.Team.My).Single();
				ItemTests.Summon(player, card, 6);
				player.Execute("wait 2");
				NextTurn(player, 5);
				// From 13, the warrior on 19 is the tile below (13 + 6).
				Move(player, 12, 13);
				player.TapTile(19);
				player.TapTile(19);
				player.Execute("wait 4");
				NextTurn(player, 7);
				// By turn 7 the AI's turn has killed it.
				Assert.NotEqual(Identifier.State.Field, fallen.TheState);
				// Single fails unless exactly the unit on 6 is left.
				Identifier other = Units(type, Identifier.Team.My).Single();
				Assert.Equal(6, other.MapIndex);

				if (type == Identifier.Type.Mourner)
				{
					Assert.Equal(Data("Mourner").attack + Data("Mourner").values[0], other.GetComponent<Ability>().CurrentAttack);
				}
				else
				{
					// The hand is counted before the skill, so the check sees exactly one card
					// taken back.
					int hand = InHand(type);
					player.TapTile(6);
					Skill(player, 6);
					Assert.Equal(hand + 1, InHand(type));
				}
				Leave(player);
			}
		}
	}

	// A friendly match of Ann's deck of Jasons against Ben's of marines, both played: the marine kills Jason, whose tomb
	// raises him again after its four turns with his full health; his second death leaves no tomb. Both stacks run
	// out: each side's draw brings back the card of its grave into its own hand only, and the other side is told.
	[Fact]
	public void JasonRisesFromHisTombAndAnEmptyStackRespawnsTheGravesCard()
	{
		using (World world = new World())
		{
			world.Server.PlayerFirst = true;
			world.Server.MatchSeed = 28;
			world.Server.NewAccountSetup = a =>
			{
				// Only the login "device-2" becomes Ben, and every other login becomes Ann. This
				// matches the two devices started below.
				a.name = a.loginId == "device-2" ? "Ben" : "Ann";
				a.decks[0].cards.Clear();
				for (int i = 0; i < 24; ++i)
				{
					// The ids stay apart between the two accounts: Ann's are 3006500 + i and Ben's
					// are 3006600 + i. This holds while there are fewer than 100 cards.
					Account.Card card = new Account.Card { id = a.name.Length * 1000000 + a.name[0] * 100 + i };
					card.type = (int)(a.name == "Ben" ? Identifier.Type.MarineShortTop01 : Identifier.Type.Jason);
					a.cards.Add(card);
					a.decks[0].cards.Add(card);
				}
			};
			UnityPlayer ann = world.Start("device-1");
			using (FriendlyTests.OtherPlayer ben = new FriendlyTests.OtherPlayer(world, "device-2", ann))
			{
				ann.Login();
				ben.Login();
				world.Server.Act("Ben", ClientPacketID.ClientFriends, SendActionFriends.SubType.Add, world.Server.AccountNamed("Ann").id);
				world.Server.Act("Ann", ClientPacketID.ClientFriends, SendActionFriends.SubType.Accept, world.Server.AccountNamed("Ben").id);
				ann.Execute("click ButtonFriends");
				ann.WaitFor("LabelNickName: Ben");
				ann.Execute("click ButtonFriendlyMatch");
				ann.Execute("click ButtonOkCancelTypeOk");
				ben.WaitFor("[FriendlyMatch]");
				ben.Execute("click ButtonAccept");
				ann.WaitFor("<ButtonOk>", 60f);
				ben.WaitFor("<ButtonOk>", 60f);
				ann.Execute("click ButtonOk");
				ben.Execute("click ButtonOk");
				ann.WaitFor("LabelNotice: Your turn");
				// Ann plays first, so her turns are the odd ones. The counter always holds the
				// turn now being played.
				int turn = 1;
				// Ben sees the board turned: his tile is 35 less Ann's
				System.Action<int> benTaps = tile => ben.Execute(TapTileCommand(35 - tile));
				System.Action pass = () =>
				{
					// The post-increment tests the turn being ended, then leaves the counter on
					// the next turn. That is the number each side waits for.
					if (turn++ % 2 == 1)
					{
						ann.Execute("click ButtonTurnComplete");
						ben.WaitFor("LabelTurn: " + turn, 60f);
						// This gives Ben's draw time to play out before the next step.
						ben.Execute("wait 3");
						return;
					}
					ben.Execute("click ButtonTurnComplete");
					NextTurn(ann, turn);
				};
				while (turn < 8) pass();
				ben.Execute("click HandCardItemSmall(Clone) Marine..");
				ben.Execute("click Panel/ButtonSummon");
				// Ann's tile 23 is tile 12 on Ben's screen.
				benTaps(23);
				benTaps(23);
				ben.Execute("wait 2");
				pass();
				ItemTests.Summon(ann, "Jason", 12);
				ann.Execute("wait 2");
				pass();
				// From here Ben walks the marine 23 to 21 to 15, and Jason goes from 12 to 14. The
				// marine then attacks Jason on 14 in the same turn.
				benTaps(23);
				benTaps(21);
				benTaps(21);
				ben.Execute("wait 2");
				pass();
				Move(ann, 12, 14);
				pass();
				benTaps(21);
				benTaps(15);
				benTaps(15);
				ben.Execute("wait 2");
				benTaps(14);
				benTaps(14);
				ben.Execute("wait 3");
				ann.Execute("wait 2");
				// This waits for the tomb for at most 100 × 0.1 s = 10 s of frames.
				for (int i = 0; i < 100 && !Units(Identifier.Type.JasonTomb, Identifier.Team.My).Any(); ++i) ann.RunFrames(0.1f);
				Assert.Equal(new[] { 14 }, Units(Identifier.Type.JasonTomb, Identifier.Team.My).Select(u => u.MapIndex));
				while (turn < 16) pass();
				ann.Execute("wait 3");
				for (int i = 0; i < 100 && !Units(Identifier.Type.Jason, Identifier.Team.My).Any(); ++i) ann.RunFrames(0.1f);
				Identifier jason = Units(Identifier.Type.Jason, Identifier.Team.My).Single();
				Assert.Equal(14, jason.MapIndex);
				Assert.Equal(Data("Jason").health, jason.GetComponent<Ability>().CurrentHealth);
				Assert.Empty(Units(Identifier.Type.JasonTomb, Identifier.Team.My));

				pass();
				ann.TapTile(14);
				ann.TapTile(15);
				ann.TapTile(15);
				ann.Execute("wait 4");
				// Jason attacks the marine on 15 and both fall. The wait ends once no unit but the
				// leaders stands on either side.
				for (int i = 0; i < 100 && Units(Identifier.Type.None, Identifier.Team.My).Concat(Units(Identifier.Type.None, Identifier.Team.Opponent)).Any(u => !u.IsLeader()); ++i) ann.RunFrames(0.1f);
				Assert.Empty(Units(Identifier.Type.None, Identifier.Team.My).Where(u => !u.IsLeader()));
				Assert.Empty(Units(Identifier.Type.None, Identifier.Team.Opponent).Where(u => !u.IsLeader()));
				while (turn < 39) pass();
				int jasons = InHand(Identifier.Type.Jason);
				ann.Execute("click ButtonTurnComplete");
				ann.WaitFor("NoticeItem(Clone): The opponent's card has respawned.", 60f);
				turn++;
				ben.WaitFor("LabelTurn: 40", 60f);
				ben.Execute("wait 3");
				// InHand counts only Ann's own cards, so Ben's respawned marine must not show
				// there.
				Assert.Equal(0, InHand(Identifier.Type.MarineShortTop01));
				ben.Execute("click ButtonTurnComplete");
				string bens = ben.WaitFor("NoticeItem(Clone): The opponent's card has respawned.", 60f);
				NextTurn(ann, 41);
				Assert.Equal(jasons + 1, InHand(Identifier.Type.Jason));
				Assert.Contains("LabelTitle: Marine..", bens);
				Assert.DoesNotContain("LabelTitle: Jason", bens);
			}
		}
	}

	// My cards of that type in the hand.
	private static int InHand(Identifier.Type type)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Identifier)).Cast<Identifier>()
			.Count(u => u.TheType == type && u.TheTeam == Identifier.Team.My && u.TheState == Identifier.State.Hand);
	}

	// A challenge stage from its list, begun: my turn, the hand dealt.
	private static void Stage(UnityPlayer player, string list, string item)
	{
		player.WaitFor(list);
		player.Execute("click " + item);
		player.Execute("click ButtonOK");
		player.WaitFor("LabelTitle: ");
		player.Execute("wait 2");
	}

	// The card tried against the AI at its top level, summoned on 12 (and its skill at a tile, if one is given); the
	// AI's warrior on 21 at my next turn.
	internal static Identifier TriedAgainstTheAIsWarrior(UnityPlayer player, string card, int skillAt = -1)
	{
		Try(player, card);
		((AIEntityManager)UnityEngine.Object.FindObjectOfType(typeof(AIEntityManager))).Level = 4;
		ItemTests.Summon(player, card, 12);
		player.Execute("wait 1");
		if (skillAt != -1) Skill(player, skillAt);
		Identifier warrior = TheAIsWarrior(player);
		// The other card tests rely on the warrior standing on 21.
		Assert.Equal(21, warrior.MapIndex);
		return warrior;
	}

	// The tap on a tile (as the player sees the board) where the main camera shows it, for another player's game.
	private static string TapTileCommand(int mapIndex)
	{
		// Single fails unless exactly one tile has that index.
		IdentifierTile tile = UnityEngine.Object.FindObjectsOfType(typeof(IdentifierTile)).Cast<IdentifierTile>().Single(t => t.MapIndex == mapIndex);
		UnityEngine.Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(tile.GetComponent<UnityEngine.Collider>().bounds.center);
		// The invariant culture keeps a point, not a comma, in the coordinates of the command.
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
	}

	private static void Move(UnityPlayer player, int from, int to)
	{
		player.TapTile(from);
		player.TapTile(to);
		player.TapTile(to);
		player.Execute("wait 2");
	}

	// The selected unit's skill at the tile, played out.
	internal static void Skill(UnityPlayer player, int mapIndex)
	{
		player.Execute("click ButtonSkill");
		player.TapTile(mapIndex);
		player.TapTile(mapIndex);
		player.Execute("wait 4");
	}

	// My turn passed: the AI summons its warrior; my next turn.
	private static Identifier TheAIsWarrior(UnityPlayer player)
	{
		// Turn 1 is mine, turn 2 the AI's, and turn 3 my next.
		NextTurn(player, 3);
		return Units(Identifier.Type.Warrior, Identifier.Team.Opponent).Single();
	}

	// My turn passed: the AI plays its turn; my next turn (its number), its card drawn.
	internal static void NextTurn(UnityPlayer player, int turn)
	{
		player.Execute("click ButtonTurnComplete");
		// The AI's turn gets up to 60 s to end.
		player.WaitFor("LabelTurn: " + turn, 60f);
		// This waits for the draw window to settle, for at most 100 × 0.1 s = 10 s of frames.
		for (int i = 0; i < 100 && !((DrawCardWnd)UnityEngine.Object.FindObjectOfType(typeof(DrawCardWnd))).IsWait(); ++i) player.RunFrames(0.1f);
		player.Execute("wait 1");
	}

	// Pages the card book to the card and tries it: the first turn, the hand dealt.
	internal static void Try(UnityPlayer player, string card)
	{
		player.WaitFor("[BookCardList]");
		player.Execute("click ButtonTabAll");
		// The newline keeps a title from matching a longer title that begins with it. The search
		// gives up after 20 pages.
		for (int i = 0; i < 20 && !player.Screen().Contains("LabelTitle: " + card + "\n"); ++i) player.Execute("click ButtonArrowRight");
		player.Execute("click CardItemSmall(Clone) " + card);
		player.WaitFor("<ButtonTry>");
		player.Execute("click ButtonTry");
		player.WaitFor("LabelNotice: Your turn", 30f);
		// A card in the hand shows the deal is done.
		player.WaitFor("<HandCardItemSmall(Clone)>");
		for (int i = 0; i < 100 && !((DrawCardWnd)UnityEngine.Object.FindObjectOfType(typeof(DrawCardWnd))).IsWait(); ++i) player.RunFrames(0.1f);
		player.Execute("wait 1");
	}

	// Gives up the unit tried: back to the card book's list.
	internal static void Leave(UnityPlayer player)
	{
		player.Execute("click ETCButton");
		player.Execute("click ButtonSurrender");
		player.Execute("click ButtonOkCancelTypeOk");
		player.WaitFor("[Book]");
		player.Execute("click ButtonBack");
	}

	// The units of that type (None: all) and side on the board.
	private static IEnumerable<Identifier> Units(Identifier.Type type, Identifier.Team team)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Identifier)).Cast<Identifier>()
			.Where(u => (u.TheType == type || type == Identifier.Type.None) && u.TheTeam == team && u.TheState == Identifier.State.Field);
	}

	private static XmlEntity Data(string type)
	{
		return ((XmlEntityManager)UnityEngine.Object.FindObjectOfType(typeof(XmlEntityManager))).Load(type);
	}
}
