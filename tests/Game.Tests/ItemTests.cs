using System.Collections.Generic;
using System.Linq;
using Xunit;

// The items that skills place on the board, as a player tries their units from the card book against the AI.
public class ItemTests
{
	// The hider puts its hiding place on a tile and another hider that moves onto it hides there (the place stays);
	// the ent plants its sapling and the landmine robot its mine on the tile their skills aim at.
	[Fact]
	public void TheHiderEntAndLandmineRobotPlaceTheirItemsAndAnAllyHidesInTheHidingPlace()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			CardTests.Try(player, "Hider");
			Summon(player, "Hider", 12);
			// The first hider's skill puts the hiding place on 7.
			CardTests.Skill(player, 7);
			// A second hider is summoned on 6 and then moved onto 7, where it hides.
			Summon(player, "Hider", 6);
			player.TapTile(7);
			player.TapTile(7);
			player.Execute("wait 2");
			Identifier hidden = Units(Identifier.Type.Hider).First(u => u.MapIndex == 7);
			Assert.Contains(hidden.GetComponents<Buff>(), b => b.TheType == Buff.Type.ItemHider);
			// Exactly one item, and it is still on 7 after the hider entered.
			Assert.Equal(new[] { "ItemHider@7" }, Items());
			CardTests.Leave(player);

			// "Landmi.." is the hand's cut-off title. The item class is ItemLandmineRobot.
			foreach (string card in new[] { "Ent", "Landmi.." })
			{
				CardTests.Try(player, card);
				Summon(player, card, 12);
				CardTests.Skill(player, 13);
				Assert.Equal(new[] { (card == "Ent" ? "ItemEnt" : "ItemLandmineRobot") + "@13" }, Items());
				CardTests.Leave(player);
			}
		}
	}

	// Against the AI at its top level, the mine and the sapling put on 19 by my landmine robot and ent on 12: the AI's
	// warrior goes from 21 to 19 on its next turn; the mine goes off under it and is gone, the sapling binds it and
	// stays.
	[Fact]
	public void TheAIsWarriorSetsOffTheMineAndIsBoundByTheSaplingOnItsWay()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonCardBook");

			// My unit's skill puts its item on 19, where the AI's warrior moves next.
			Ability warrior = CardTests.TriedAgainstTheAIsWarrior(player, "Landmi..", 19).GetComponent<Ability>();
			CardTests.NextTurn(player, 5);
			Assert.Equal(19, warrior.GetComponent<Identifier>().MapIndex);
			Assert.True(warrior.CurrentHealth < warrior.Health);
			// The mine went off, so no live item is left.
			Assert.Empty(Items());
			CardTests.Leave(player);

			Identifier bound = CardTests.TriedAgainstTheAIsWarrior(player, "Ent", 19);
			CardTests.NextTurn(player, 5);
			Assert.Equal(19, bound.MapIndex);
			// The sapling binds the warrior and is still on the board after it.
			Assert.Contains(bound.GetComponents<Buff>(), b => b is BuffEnt);
			Assert.Equal(new[] { "ItemEnt@19" }, Items());
			CardTests.Leave(player);
		}
	}

	// The hand card, its summon button, the tile twice.
	internal static void Summon(UnityPlayer player, string card, int mapIndex)
	{
		player.Execute("click HandCardItemSmall(Clone) " + card);
		player.Execute("click Panel/ButtonSummon");
		player.TapTile(mapIndex);
		player.TapTile(mapIndex);
	}

	private static IEnumerable<Identifier> Units(Identifier.Type type)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Identifier)).Cast<Identifier>()
			.Where(u => u.TheType == type && u.TheState == Identifier.State.Field);
	}

	// The live items on the board: their class and tile.
	private static string[] Items()
	{
		// Only live items count. Each is written as class@tile, e.g. "ItemEnt@13".
		return UnityEngine.Object.FindObjectsOfType(typeof(Item)).Cast<Item>().Where(i => i.IsLive())
			.Select(i => i.GetType().Name + "@" + i.GetComponent<Identifier>().MapIndex).ToArray();
	}
}
