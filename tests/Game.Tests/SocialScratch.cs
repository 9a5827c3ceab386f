using System.IO;
using Xunit;

// Scratch driver for the social work (removed before hand-over).
public class SocialScratch
{
	[Fact]
	public void Run()
	{
		string cmds = "/tmp/social/cmds.txt";
		if (!File.Exists(cmds)) return;
		using (StreamWriter o = new StreamWriter("/tmp/social/out.txt"))
		using (World world = new World())
		{
			UnityPlayer player = world.Start(File.Exists("/tmp/social/device") ? File.ReadAllText("/tmp/social/device").Trim() : "device-1");
			o.AutoFlush = true;
			o.WriteLine(player.Login());
			foreach (string line in File.ReadAllLines(cmds))
			{
				if (line.StartsWith("#") || line.Trim() == "") continue;
				o.WriteLine("> " + line);
				try { o.WriteLine(line.StartsWith("waitfor ") ? player.WaitFor(line.Substring(8), 5) : player.Execute(line)); }
				catch (System.Exception e) { o.WriteLine("EXC " + e.Message); }
			}
			foreach (var ex in UnityEngine.Engine.Errors) o.WriteLine("ENGINE ERROR " + ex);
			File.Copy(Path.Combine(world.Folder, "data", "log", "log.txt"), "/tmp/social/log.txt", true);
			File.Copy(Path.Combine(world.Folder, "player.log"), "/tmp/social/player.log", true);
		}
	}
}
