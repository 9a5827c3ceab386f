// Stand-in for the Unity player's start (the Unity player can't be had here): `Player [DATA_FOLDER] [--device ID]`.
// Runs the game and reads one command a line from standard input; prints the screen after each.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");
		string deviceId = null;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--device" && i + 1 < args.Length) deviceId = args[++i];
			else dataPath = args[i];
		}
		Directory.CreateDirectory(dataPath);
		StreamWriter log = new StreamWriter(Path.Combine(dataPath, "player.log"), false);
		log.AutoFlush = true;
		UnityEngine.Debug.Output = log;

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		});
		reader.IsBackground = true;

		UnityPlayer player = new UnityPlayer(dataPath, deviceId);
		reader.Start();
		Console.WriteLine(player.Screen());
		while (!player.Quit)
		{
			string command;
			if (commands.TryTake(out command))
			{
				Console.WriteLine("> " + command);
				Console.WriteLine(player.Execute(command));
			}
			else
			{
				player.RunFrames(UnityPlayer.FrameTime);
			}
		}
		return 0;
	}
}
