using System.IO;
using Xunit;

public class FxScratchTests
{
	[Fact]
	public void Dump()
	{
		using (World world = new World())
		{
			UnityPlayer player = world.Start();
			player.Login();
			player.RunFrames(3f);
			File.Copy(Path.Combine(world.Folder, "data", "log", "log.txt"), "/tmp/fx/log.txt", true);
			File.Copy(Path.Combine(world.Folder, "player.log"), "/tmp/fx/player.log", true);
		}
	}
}
