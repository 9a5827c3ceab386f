using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Matches between players and a match resumed, as players play them through the Player against the server stand-in.
public class FriendlyTests
{
	// Two friends, each in their own game: one invites, the other accepts; each sees the other's turn and unit; one
	// gives up and each sees the result.
	[Fact]
	public void TwoFriendsPlayAFriendlyMatchUntilOneSurrenders()
	{
		using (World world = new World())
		{
			// Ann moves first and the match uses a fixed seed. The hand checks below ("Spearm..",
			// "Skateb..") expect that start.
			world.Server.PlayerFirst = true;
			world.Server.MatchSeed = 28;
			// Each account is named by its device: device-2 is Ben, any other is Ann.
			world.Server.NewAccountSetup = a => a.name = a.loginId == "device-2" ? "Ben" : "Ann";
			UnityPlayer ann = world.Start("device-1");
			// The using ends Ben's process even if an assertion fails.
			using (OtherPlayer ben = new OtherPlayer(world, "device-2", ann))
			{
				ann.Login();
				ben.Login();
				// Ben asks, Ann accepts: friends as the server makes them
				world.Server.Act("Ben", ClientPacketID.ClientFriends, SendActionFriends.SubType.Add, world.Server.AccountNamed("Ann").id);
				world.Server.Act("Ann", ClientPacketID.ClientFriends, SendActionFriends.SubType.Accept, world.Server.AccountNamed("Ben").id);

				ann.Execute("click ButtonFriends");
				ann.WaitFor("LabelNickName: Ben");
				ann.Execute("click ButtonFriendlyMatch");
				ann.Execute("click ButtonOkCancelTypeOk");
				ben.WaitFor("[FriendlyMatch]");
				ben.Execute("click ButtonAccept");
				// Both clients must see the match made; this can take up to a minute.
				ann.WaitFor("<ButtonOk>", 60f);
				ben.WaitFor("<ButtonOk>", 60f);
				ann.Execute("click ButtonOk");
				ben.Execute("click ButtonOk");
				ann.WaitFor("LabelNotice: Your turn");

				ann.Execute("click ButtonTurnComplete");
				// Ben's screen at his turn is kept here and checked for turn 2 after the match.
				string bensTurn = ben.WaitFor("LabelNotice: Your turn");
				ben.Execute("click ButtonTurnComplete");
				// Hand titles are cut short as the client shows them, hence "Spearm.." and
				// "Skateb..".
				ann.WaitFor("LabelTitle: Spearm..");
				ann.Execute("click HandCardItemSmall(Clone) Skateb..");
				ann.Execute("click Panel/ButtonSummon");
				ann.TapTile(12);
				ann.TapTile(12);
				string summoned = ben.WaitFor("LabelAttack: 2");
				ben.Execute("click ETCButton");
				ben.Execute("click ButtonSurrender");
				ben.Execute("click ButtonOkCancelTypeOk");

				Assert.Contains("LabelTurn: 2", bensTurn);
				// Ben sees Ann with three cards left after her summon.
				Assert.Contains("LabelOpponentHand: 3", summoned);
				Assert.Contains("LabelVictory: Victory", ann.WaitFor("[Result]"));
				Assert.Contains("LabelDefeat: Defeat", ben.WaitFor("[Result]"));
			}
		}
	}

	// A match against the AI whose game closed: the game started again logs in and is back at the same turn, hand
	// and board, and the match goes on.
	[Fact]
	public void APlayerWhoseGameWentLogsInAgainAndIsBackInTheMatch()
	{
		using (World world = new World())
		{
			world.Server.PlayerFirst = true;
			world.Server.MatchSeed = 28;
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonGame");
			player.WaitFor("<ButtonOk>");
			player.Execute("click ButtonOk");
			player.WaitFor("LabelNotice: Your turn");
			player.Execute("click ButtonTurnComplete");
			player.WaitFor("LabelTitle: Spearm..", 60f);
			player.Execute("click HandCardItemSmall(Clone) Skateb..");
			player.Execute("click Panel/ButtonSummon");
			player.TapTile(12);
			player.TapTile(12);

			// the game closes (its connection goes) and starts again: it logs in by itself, the lobby resumes the match
			player.Execute("quit");
			player = new UnityPlayer(Path.Combine(world.Folder, "data"), "device-1");
			player.WaitFor("<ButtonStart>");
			player.Execute("click ButtonStart");
			string resumed = player.WaitFor("LabelAttack: 2", 40f);
			player.Execute("click ButtonTurnComplete");
			// Turn 5 comes after the AI's turn 4, which is why the wait is up to 60 seconds.
			string next = player.WaitFor("LabelTurn: 5", 60f);

			Assert.Contains("LabelTurn: 3", resumed);
			Assert.Contains("LabelTitle: Spearm..", resumed);
			// The skateboarder was summoned before the quit, so it is on the board, not in the
			// hand.
			Assert.DoesNotContain("LabelTitle: Skateb..", resumed);
			Assert.Contains("LabelAttack: 2", next);
		}
	}

	// A match resumed twice against the AI: first with the chef just summoned, whose skill is ready at once as before
	// (its energy is back) and cooks for the skateboarder; then the skateboarder has the chef's buff and its attack, and
	// the chef's skill shows the turns it must wait again.
	[Fact]
	public void AResumedMatchGivesBackTheUnitsBuffsAndTheirSkillsEnergy()
	{
		using (World world = MatchTests.NewWorld(MatchTests.QuietSeed))
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.Execute("click ButtonGame");
			player.WaitFor("<ButtonOk>");
			player.Execute("click ButtonOk");
			player.WaitFor("LabelNotice: Your turn");
			MatchTests.EndTurn(player, 3, 4);
			MatchTests.Summon(player, "Skateb..", 12);
			player.TapTile(6);
			player.TapTile(6);
			player.Execute("wait 1");
			MatchTests.EndTurn(player, 5, 4);
			MatchTests.Summon(player, "Chef", 12);
			player.Execute("wait 1");

			player = Resume(world, player, "LabelTitle: Spearm..");
			string ready = player.Execute("tap Chef");
			player.Execute("click ButtonSkill");
			player.TapTile(6);
			player.TapTile(6);
			player.WaitFor("LabelAttack: 3");
			player.Execute("wait 1");

			player = Resume(world, player, "LabelAttack: 3");
			Identifier skateboarder = UnityEngine.Object.FindObjectsOfType(typeof(Identifier)).Cast<Identifier>()
				.First(u => u.TheType == Identifier.Type.Skateboarder && u.TheState == Identifier.State.Field);
			string waiting = player.Execute("tap Chef");

			// No skill-time label means the chef's skill is ready at once.
			Assert.DoesNotContain("LabelSkillTime:", ready);
			Assert.Equal(3, skateboarder.GetComponent<Ability>().CurrentAttack);
			Assert.Contains(skateboarder.GetComponents<Buff>(), b => b.TheType == Buff.Type.Chef);
			Assert.Contains("LabelSkillTime: 3", waiting);
		}
	}

	// The game closes and starts again: it logs in by itself and the lobby resumes the match.
	private static UnityPlayer Resume(World world, UnityPlayer player, string text)
	{
		player.Execute("quit");
		player = new UnityPlayer(Path.Combine(world.Folder, "data"), "device-1");
		player.WaitFor("<ButtonStart>");
		player.Execute("click ButtonStart");
		player.WaitFor(text, 40f);
		// Gives the resumed board a second to settle after the text shows.
		player.Execute("wait 1");
		return player;
	}

	// A second player: the Player program in its own process (the engine stand-in runs one game a process), with its
	// own data folder pointed at the test's servers. The test's own game keeps running while this one is waited for.
	internal sealed class OtherPlayer : IDisposable
	{
		private readonly Process process;
		private readonly UnityPlayer mine;
		/// <summary>
		/// Filled by the output event on another thread, and drained by Next.
		/// </summary>
		private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public OtherPlayer(World world, string device, UnityPlayer mine)
		{
			this.mine = mine;
			string data = Path.Combine(world.Folder, device);
			Directory.CreateDirectory(Path.Combine(data, "save"));
			// The copied config points the second process at the same test servers.
			File.Copy(Path.Combine(world.Folder, "data", "save", "CustomConfig.xml"), Path.Combine(data, "save", "CustomConfig.xml"));
			ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
			{
				WorkingDirectory = Path.GetDirectoryName(UnityEngine.Application.dataPath),
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			};
			foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), data, "--device", device }) start.ArgumentList.Add(arg);
			process = Process.Start(start);
			// The handler is attached before BeginOutputReadLine, so no line is lost. A null line
			// (end of output) is dropped.
			process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
			process.BeginOutputReadLine();
			try
			{
				// Reads the start screen up to its first empty line, without waiting for an echoed
				// command.
				Read(null);
			}
			catch
			{
				// A constructor that throws is never disposed by its using, so the process is
				// ended here.
				Dispose();
				throw;
			}
		}

		// Runs one command and returns the screen that the Player prints after it (it ends with an empty line).
		public string Execute(string command)
		{
			process.StandardInput.WriteLine(command);
			// Lines before the echoed prompt belong to earlier output and are skipped.
			return Read("> " + command);
		}

		public string WaitFor(string text, float seconds = 30f)
		{
			Stopwatch clock = Stopwatch.StartNew();
			string screen;
			while (!(screen = Execute("screen")).Contains(text))
			{
				if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("the other player never saw \"" + text + "\":\n" + screen);
				// The test's own game keeps running frames while this one is polled, so it can
				// answer the server too.
				mine.RunFrames(0.1f);
			}
			return screen;
		}

		public void Login()
		{
			WaitFor("<ButtonOkTypeOk>");
			Execute("click ButtonOkTypeOk");
			WaitFor("<ButtonStart>");
			Execute("click ButtonStart");
			WaitFor("<ButtonGuest>");
			Execute("click ButtonGuest");
			WaitFor("[Lobby]");
		}

		private string Read(string prompt)
		{
			string line;
			Stopwatch clock = Stopwatch.StartNew();
			while (prompt != null && (line = Next(clock)) != prompt) { }
			System.Text.StringBuilder screen = new System.Text.StringBuilder();
			while ((line = Next(clock)) != "") screen.Append(line).Append('\n');
			return screen.ToString();
		}

		private string Next(Stopwatch clock)
		{
			string line;
			// Polls every 10 ms and runs the test's own game in between. Gives up after 60 seconds
			// or when the process has exited.
			while (!lines.TryTake(out line, 10))
			{
				if (clock.Elapsed.TotalSeconds > 60 || process.HasExited) throw new InvalidOperationException("the other player stopped answering");
				mine.RunFrames(UnityPlayer.FrameTime);
			}
			return line;
		}

		public void Dispose()
		{
			try
			{
				// Kill(true) also ends the process's children. It throws InvalidOperationException
				// if the process has already gone, which is ignored.
				process.Kill(true);
				process.WaitForExit();
			}
			catch (InvalidOperationException) { }
			process.Dispose();
		}
	}
}
