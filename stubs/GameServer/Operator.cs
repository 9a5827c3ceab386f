// Stand-in for the game server: what the server's operator does to the running server, one command a line on its
// standard input (Program.cs; ./start feeds it from the named pipe run/server.in): `announce N` posts the team's
// announcement number N; `season` ends the season, whose rewards show at each ranked player's next login; `limit N`
// lets at most N players on at once, and a login beyond them is refused (`limit` alone: no limit).
using System.Linq;

public partial class Server
{
	// How many players may be on at once (null: any number).
	public int? PlayerLimit;

	// Runs an operator's command; says what it did.
	public string Command(string line)
	{
		string[] words = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		int number;
		if (words.Length == 2 && words[0] == "announce" && int.TryParse(words[1], out number))
		{
			Announce(number);
			return "announcement " + number + " posted";
		}
		if (words.Length == 1 && words[0] == "season")
		{
			EndSeason();
			return "season " + (Season - 1) + " ended";
		}
		if (words.Length >= 1 && words[0] == "limit" && (words.Length == 1 || int.TryParse(words[1], out number)))
		{
			PlayerLimit = words.Length == 1 ? (int?)null : int.Parse(words[1]);
			return PlayerLimit == null ? "no player limit" : "at most " + PlayerLimit + " players";
		}
		return words.Length == 0 ? null : "commands: announce N, season, limit [N]";
	}

	// A login when the server has its players already: ServerLimit (i the limit) refuses it.
	private bool Full(Connection c)
	{
		if (PlayerLimit == null || connections.Count(x => x != c && x.Account != null && x.Connected) < PlayerLimit) return false;
		c.Send(Packet(ServerPacketID.ServerLimit, PlayerLimit.Value));
		return true;
	}
}
