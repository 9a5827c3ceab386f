// Stand-in for the game server (the game's server can't be had here): listens on loopback, keeps one small state per
// account in memory, and answers each request with the packets that the client's receive actions read, in their
// order, computed from the request and that state. Handlers live in the partial files beside this one.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class Server
{
	private readonly TcpListener listener;
	private readonly Dictionary<ClientPacketID, Action<Connection, SP2Packet>> handlers = new Dictionary<ClientPacketID, Action<Connection, SP2Packet>>();
	private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	private readonly List<Connection> connections = new List<Connection>();
	private readonly System.Random random = new System.Random();
	private readonly object state = new object();
	private int nextAccountId = 1000;
	private int nextCardId = 1;

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public Server(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		AddLoginHandlers();
		AddCollectionHandlers();
		AddShopHandlers();
		AddRewardHandlers();
		AddSocialHandlers();
		AddBattleHandlers();
	}

	// Each area of the server registers its answers in its own file.
	partial void AddCollectionHandlers();
	partial void AddShopHandlers();
	partial void AddRewardHandlers();
	partial void AddSocialHandlers();
	partial void AddBattleHandlers();

	public void Start()
	{
		listener.Start();
		Thread accept = new Thread(Accept);
		accept.IsBackground = true;
		accept.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (state)
		{
			foreach (Connection c in connections) c.Close();
		}
	}

	private void Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = listener.AcceptTcpClient();
			}
			catch (SocketException)
			{
				return;
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			Connection connection = new Connection(client, random.Next(1, int.MaxValue));
			lock (state) connections.Add(connection);
			Thread thread = new Thread(() =>
			{
				connection.Run(Handle);
				lock (state) connections.Remove(connection);
			});
			thread.IsBackground = true;
			thread.Start();
		}
	}

	private void Handle(Connection connection, SP2Packet packet)
	{
		ClientPacketID id = (ClientPacketID)packet.GetPacketID();
		Action<Connection, SP2Packet> handler;
		if (!handlers.TryGetValue(id, out handler))
		{
			Console.Error.WriteLine("server: no answer for " + id);
			return;
		}
		lock (state)
		{
			try
			{
				handler(connection, packet);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("server: " + id + ": " + e);
			}
		}
	}

	private static SP2Packet Packet(ServerPacketID id, params object[] values)
	{
		SP2Packet packet = new SP2Packet((uint)id);
		foreach (object value in values) Push(packet, value);
		return packet;
	}

	private static void Push(SP2Packet packet, object value)
	{
		if (value is int i) packet.Push(i);
		else if (value is bool b) packet.Push(b);
		else if (value is float f) packet.Push(f);
		else if (value is string s) packet.Push(s);
		else if (value is byte[] bytes) packet.Push(bytes);
		else if (value is Enum e) packet.Push(Convert.ToInt32(e));
		else if (value is System.Collections.IEnumerable list) foreach (object item in list) Push(packet, item);
		else throw new ArgumentException("can't push " + value);
	}
}
