// Stand-in for the game server and the patch web server: `GameServer [--web DIR]`. Both listen on the ports that the
// game's own settings (Assets/Resources/XML/Config.xml) name, on loopback. Its input takes the operator's commands
// (Operator.cs), one a line. Runs until its input ends or it is stopped.
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class Program
{
	public static XmlConfig ReadConfig(string assets)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(XmlConfig));
		using (FileStream stream = File.OpenRead(Path.Combine(assets, "Resources", "XML", "Config.xml")))
			return (XmlConfig)serializer.Deserialize(stream);
	}

	public static int Main(string[] args)
	{
		string web = Path.Combine(Directory.GetCurrentDirectory(), "run", "web");
		bool make = true;
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--web" && i + 1 < args.Length)
			{
				web = args[++i];
				make = false;
			}
		}
		UnityEngine.Debug.Enabled = false;
		string assets = Application.dataPath;
		XmlConfig config = ReadConfig(assets);
		if (make) Web.Make(web, assets);

		Web site = new Web(web, new Uri(config.liveURL).Port);
		site.Start();
		Server server = new Server(config.liveGameServerIpPorts[0].port);
		// A new player begins with the lobby tutorial's intro.
		server.NewAccountTutorialStage = (int)TutorialStage.TutorialStageType.Intro;
		server.Start();
		Console.WriteLine("game server on " + server.Port + ", web on " + config.liveURL + " serving " + Path.GetFullPath(web));

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string answer = server.Command(line);
			if (answer != null) Console.WriteLine(answer);
		}
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		return 0;
	}
}
