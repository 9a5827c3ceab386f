using System;
using System.IO;
using Xunit;

public class ShopScratch
{
	[Fact]
	public void Explore()
	{
		string cmds = Environment.GetEnvironmentVariable("SHOP_CMDS") ?? "/tmp/shop/cmds.txt";
		using (StreamWriter o = new StreamWriter("/tmp/shop/out.txt"))
		using (World world = new World())
		{
			var player = world.Start();
			o.WriteLine(player.Login());
			foreach (string line in File.ReadAllLines(cmds))
			{
				if (line.StartsWith("#")) continue;
				o.WriteLine("> " + line);
				if (line.StartsWith("waitfor ")) { try { o.WriteLine(player.WaitFor(line.Substring(8), 10)); } catch (Exception e) { o.WriteLine(e.Message); } }
				else o.WriteLine(player.Execute(line));
			}
			o.Flush();
			File.Copy(Path.Combine(world.Folder, "player.log"), "/tmp/shop/player.log", true);
			if (File.Exists(Path.Combine(world.Folder, "data", "log", "log.txt"))) File.Copy(Path.Combine(world.Folder, "data", "log", "log.txt"), "/tmp/shop/log.txt", true);
		}
	}
}
