// Stand-in for the game server (the game's server can't be had here): one client's connection. It frames packets as
// the client does (16-byte header, size at offset 4), and uses the client's own packet, cipher, checksum and state
// classes: the first packet it sends seeds the client's state sequence.
using System;
using System.Net.Sockets;
using System.Threading;

public class Connection
{
	private readonly TcpClient client;
	private readonly NetworkStream stream;
	private readonly Cryption cryption = new Cryption();
	private readonly NetworkSecurityFSM sendState = new NetworkSecurityFSM();
	private readonly object sendLock = new object();

	public Account Account;
	public byte[] Key;

	public Connection(TcpClient client, int seed)
	{
		this.client = client;
		stream = client.GetStream();
		sendState.InitState();
		sendState.SetState(seed);
	}

	public bool Connected { get { return client.Connected; } }

	// Reads packets until the client goes; each one, decrypted, goes to the handler.
	public void Run(Action<Connection, SP2Packet> handle)
	{
		byte[] buffer = new byte[CPacket.MAX_BUFFER * 2];
		int length = 0;
		try
		{
			while (true)
			{
				int read = stream.Read(buffer, length, buffer.Length - length);
				if (read <= 0) break;
				length += read;
				while (length >= CPacket.PK_HEADER_SIZE)
				{
					int size = BitConverter.ToInt32(buffer, CPacket.PK_SIZE_ADDR);
					if (size < CPacket.PK_HEADER_SIZE || size >= CPacket.MAX_BUFFER) return;
					if (length < size) break;
					cryption.Decrypt(buffer, CPacket.PK_CKSUM_ADDR, size - CPacket.PK_CKSUM_ADDR);
					SP2Packet packet = new SP2Packet(buffer, size);
					Buffer.BlockCopy(buffer, size, buffer, 0, length - size);
					length -= size;
					handle(this, packet);
				}
			}
		}
		catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException)
		{
		}
		finally
		{
			client.Close();
		}
	}

	public void Send(SP2Packet packet)
	{
		lock (sendLock)
		{
			packet.SetState(sendState.GetState());
			packet.SetCheckSum(0);
			packet.SetCheckSum(cryption.MakeDigest(packet.GetBuffer(), packet.GetBufferSize()));
			byte[] bytes = new byte[packet.GetBufferSize()];
			Buffer.BlockCopy(packet.GetBuffer(), 0, bytes, 0, bytes.Length);
			cryption.Encrypt(bytes, CPacket.PK_CKSUM_ADDR, bytes.Length - CPacket.PK_CKSUM_ADDR);
			sendState.UpdateState();
			try
			{
				stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
			{
			}
		}
	}

	public void Close()
	{
		client.Close();
	}
}
