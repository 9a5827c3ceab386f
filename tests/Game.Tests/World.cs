using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// The game as a player runs it: the patch web server and the game server stand-ins on free loopback ports, and a
// Player whose data folder points the game at them (the game's own /save/CustomConfig.xml).
public sealed class World : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
	public readonly Server Server;
	public readonly Web Web;
	/// <summary>
	/// The web content is built once per run and shared by every world; ownWeb copies it, so a
	/// test's changes don't reach the others.
	/// </summary>
	private static string madeWeb;

	public string WebFolder;
	public string Url;

	// ownWeb: the web folder is this world's own copy, for a test that changes it.
	public World(bool withWeb = true, bool withServer = true, bool ownWeb = false)
	{
		Directory.CreateDirectory(Folder);
		int webPort = FreePort(), gamePort = FreePort();
		if (withWeb)
		{
			if (madeWeb == null)
			{
				madeWeb = Path.Combine(Path.GetTempPath(), "game-test-web-" + Path.GetRandomFileName());
				Web.Make(madeWeb, Application.dataPath);
			}
			WebFolder = madeWeb;
			if (ownWeb)
			{
				WebFolder = Path.Combine(Folder, "web");
				foreach (string file in Directory.GetFiles(madeWeb, "*", SearchOption.AllDirectories))
				{
					string target = Path.Combine(WebFolder, Path.GetRelativePath(madeWeb, file));
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(file, target);
				}
			}
			Web = new Web(WebFolder, webPort);
			Web.Start();
		}
		if (withServer)
		{
			Server = new Server(gamePort);
			Server.Start();
		}
		// Url is set even without a web server, so the game's requests go to an unbound port and
		// fail.
		string url = Url = "http://127.0.0.1:" + webPort + "/";
		Directory.CreateDirectory(Path.Combine(Folder, "data", "save"));
		File.WriteAllText(Path.Combine(Folder, "data", "save", "CustomConfig.xml"),
			"<XmlCustomConfig><url>" + url + "</url><cdn>" + url + "</cdn><updatePath>update/</updatePath>" +
			"<noticePath>notice/</noticePath><gameServerIpPorts><IpPort><ip>127.0.0.1</ip><port>" + gamePort +
			"</port></IpPort></gameServerIpPorts></XmlCustomConfig>");
	}

	public static int FreePort()
	{
		// Port 0 lets the system pick a free loopback port; the listener is stopped so a server
		// can bind it.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public UnityPlayer Start(string device = "device-1")
	{
		// Appends, so every Start in one world writes to one log; AutoFlush keeps it complete when
		// a test throws.
		StreamWriter log = new StreamWriter(Path.Combine(Folder, "player.log"), true);
		log.AutoFlush = true;
		UnityEngine.Debug.Output = log;
		return new UnityPlayer(Path.Combine(Folder, "data"), device);
	}

	public void Dispose()
	{
		if (Server != null) Server.Stop();
		if (Web != null) Web.Stop();
		Engine.Reset();
		// Console.Error is not disposed.
		if (UnityEngine.Debug.Output != Console.Error) UnityEngine.Debug.Output.Dispose();
		UnityEngine.Debug.Output = Console.Error;
		// A file still open leaves the folder behind instead of failing the test.
		try { Directory.Delete(Folder, true); }
		catch (IOException) { }
	}
}

public static class PlayerExtensions
{
	// Runs the game until the screen shows the text, or fails after the given seconds.
	public static string WaitFor(this UnityPlayer player, string text, float seconds = 20f)
	{
		for (float waited = 0f; waited < seconds; waited += 0.1f)
		{
			string screen = player.Screen();
			if (screen.Contains(text)) return screen;
			player.RunFrames(0.1f);
		}
		// The message carries the last screen to show what was there instead.
		throw new TimeoutException("the screen never showed \"" + text + "\":\n" + player.Screen());
	}

	// The title and its patch, up to the start button.
	public static string Patch(this UnityPlayer player)
	{
		player.WaitFor("<ButtonOkTypeOk>");
		player.Execute("click ButtonOkTypeOk");
		return player.WaitFor("<ButtonStart>");
	}

	// Title, patch and guest login, to the lobby.
	public static string Login(this UnityPlayer player)
	{
		player.WaitFor("<ButtonOkTypeOk>");
		player.Execute("click ButtonOkTypeOk");
		player.WaitFor("<ButtonStart>");
		player.Execute("click ButtonStart");
		player.WaitFor("<ButtonGuest>");
		player.Execute("click ButtonGuest");
		return player.WaitFor("[Lobby]");
	}

	// Taps the board's tile at that map index (as the player sees the board) where the main camera shows it.
	public static string TapTile(this UnityPlayer player, int mapIndex)
	{
		foreach (IdentifierTile tile in UnityEngine.Object.FindObjectsOfType(typeof(IdentifierTile)))
		{
			if (tile.MapIndex != mapIndex) continue;
			// The collider's centre is projected to screen; a tile without one throws.
			UnityEngine.Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(tile.GetComponent<UnityEngine.Collider>().bounds.center);
			// InvariantCulture keeps a dot in the coordinates whatever the machine's culture.
			return player.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
		}
		throw new InvalidOperationException("no tile " + mapIndex);
	}
}
