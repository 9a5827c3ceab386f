using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopScratch
{
	[Fact]
	public void Explore()
	{
		string cmds = Environment.GetEnvironmentVariable("SHOP_CMDS") ?? "/tmp/shop/cmds.txt";
		string[] lines = File.ReadAllLines(cmds);
		using (StreamWriter o = new StreamWriter("/tmp/shop/out.txt"))
		using (World world = new World())
		{
			int stage = 100;
			foreach (string l in lines.Where(x => x.StartsWith("prep ")))
			{
				string[] w = l.Split(' ');
				if (w[1] == "stage") stage = int.Parse(w[2]);
				if (w[1] == "gem") world.Server.PrepareAccount("device-1", a => a.gem = int.Parse(w[2]));
				if (w[1] == "fragment") world.Server.PrepareAccount("device-1", a => a.fragment = int.Parse(w[2]));
			}
			world.Server.PrepareAccount("device-1", a => a.tutorialStage = stage);
			var player = world.Start();
			o.WriteLine(player.Login());
			try {
			foreach (string line in lines)
			{
				if (line.StartsWith("#") || line.StartsWith("prep ")) continue;
				o.WriteLine("> " + line);
				if (line.StartsWith("waitfor ")) { try { o.WriteLine(player.WaitFor(line.Substring(8), 15)); } catch (Exception e) { o.WriteLine(e.Message); } }
				else if (line.StartsWith("clickn "))
				{
					string[] w = line.Split(' ');
					var buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIRoot)).Cast<UIRoot>().SelectMany(r => r.GetComponentsInChildren<UIButton>()).Where(b => b.name == w[1] && b.gameObject.activeInHierarchy).ToList();
					UICamera.Notify(buttons[int.Parse(w[2])].gameObject, "OnClick", null);
					o.WriteLine(player.Execute("wait 0.5"));
				}
				else o.WriteLine(player.Execute(line));
				o.Flush();
			}
			} finally {
			o.Flush();
			File.Copy(Path.Combine(world.Folder, "player.log"), "/tmp/shop/player.log", true);
			if (File.Exists(Path.Combine(world.Folder, "data", "log", "log.txt"))) File.Copy(Path.Combine(world.Folder, "data", "log", "log.txt"), "/tmp/shop/log.txt", true);
			}
		}
	}
}
