using System;
using System.IO;
using Xunit;

public class MatchTests
{
	// TEMP explorer (removed before the report): runs commands from /tmp/match-x/cmds.txt
	[Fact]
	public void Explore()
	{
		string cmds = "/tmp/match-x/cmds.txt";
		if (!File.Exists(cmds)) return;
		string outPath = "/tmp/match-x/out.txt";
		using (StreamWriter output = new StreamWriter(outPath, false) { AutoFlush = true })
		using (StreamWriter err = new StreamWriter("/tmp/match-x/server.txt", false) { AutoFlush = true })
		using (World world = new World())
		{
			Console.SetError(err);
			UnityPlayer player = world.Start();
			try
			{
				foreach (string raw in File.ReadAllLines(cmds))
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					output.WriteLine("> " + line);
					if (line == "login") output.WriteLine(player.Login());
					else if (line.StartsWith("waitfor ")) output.WriteLine(player.WaitFor(line.Substring(8), 30f));
					else output.WriteLine(player.Execute(line));
				}
			}
			catch (Exception e) { output.WriteLine("EXCEPTION " + e); }
			finally
			{
				foreach (string f in new[] { "player.log", "data/log/log.txt" })
				{
					string p = Path.Combine(world.Folder, f);
					if (File.Exists(p)) File.Copy(p, "/tmp/match-x/" + Path.GetFileName(p), true);
				}
			}
		}
	}
}
