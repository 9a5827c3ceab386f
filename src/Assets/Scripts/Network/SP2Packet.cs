/*
 * Extends CPacket with typed fields. Push calls append a value at the cursor and rewrite the
 * header size after each one, so the buffer can be sent at any point. Pop calls read values back
 * from the cursor in the order they were pushed. Strings are UTF-16 with a two-byte zero
 * terminator, and byte arrays end with one zero byte. Neither terminator is written; both come
 * from the zeroed buffer that Clear leaves.
 */
using System;
using System.Text;

public class SP2Packet : CPacket
{
	public SP2Packet() {}

	/// <summary>
	/// Copies only the source's used bytes into a freshly cleared buffer and takes its cursor, then
	/// re-reads the header fields from those bytes so the struct matches them.
	/// </summary>
	public SP2Packet(SP2Packet rhs) {
		Clear();

		System.Buffer.BlockCopy(rhs.GetBuffer(), 0, m_pBuffer, 0, rhs.GetBufferSize());
		m_currentPos = rhs.m_currentPos;

		AssignBufferToIDAndSize();
		AssignBufferToCheckSumAndState();

		return;
	}

	public SP2Packet(uint ID) : base(ID) {}

	public SP2Packet(ClientPacketID ID) : base((uint) ID) {}

	public SP2Packet(byte[] buffer, int size) : base(buffer, size) {}

	/// <summary>
	/// Moves the cursor back to just after the 16-byte header, so the payload can be popped again
	/// from its first field.
	/// </summary>
	public void SetPosBegin(){
		m_currentPos = CPacket.PK_HEADER_SIZE;
	}

	public void Push(SP2Packet packet) {
		Clear();

		System.Buffer.BlockCopy(packet.GetBuffer(), 0, m_pBuffer, 0, packet.GetBufferSize());
		m_currentPos = packet.m_currentPos;

		AssignBufferToIDAndSize();
		AssignBufferToCheckSumAndState();

		return;
	}

	public void Push(bool arg) {
		if (!CheckLeftPacketSize(1))
			return;
		
		m_pBuffer[m_currentPos] = Convert.ToByte(arg);
		++m_currentPos;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	public void Push(int arg) {
		if (!CheckLeftPacketSize(4))
			return;

		AssignUIntToBuffer(m_currentPos, (uint) arg);
		m_currentPos += 4;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	public void Push(float arg) {
		if (!CheckLeftPacketSize(4))
			return;
		
		byte[] byteBuf = BitConverter.GetBytes(arg);
		if (byteBuf == null || byteBuf.Length != 4)
			return;

		System.Buffer.BlockCopy(byteBuf, 0, m_pBuffer, m_currentPos, byteBuf.Length);
		m_currentPos += 4;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	public void Push(uint arg) {
		if (!CheckLeftPacketSize(4))
			return;

		AssignUIntToBuffer(m_currentPos, (uint) arg);
		m_currentPos += 4;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	public void Push(Int64 arg) {
		if (!CheckLeftPacketSize(8))
			return;

		AssignInt64ToBuffer(m_currentPos, (Int64) arg);
		m_currentPos += 8;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	/// <summary>
	/// Encodes two bytes per UTF-16 unit and reserves two more for the terminator, which stays zero
	/// from Clear; for "ab", 4 bytes are copied and the cursor moves 6.
	/// </summary>
	public void Push(string arg) {
		byte[] byteBuf = Encoding.Unicode.GetBytes(arg);

		int len = byteBuf.Length + 2;
		if (!CheckLeftPacketSize(len))
			return;

		System.Buffer.BlockCopy(byteBuf, 0, m_pBuffer, m_currentPos, byteBuf.Length);
		m_currentPos += (len);

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	/// <summary>
	/// A null array writes nothing; otherwise one extra zero byte is reserved as the end marker,
	/// and PopBytes stops at the first zero byte it meets.
	/// </summary>
	public void Push(byte[] bytes) {
		if (bytes == null) return;

		int len = bytes.Length + 1;
		if (!CheckLeftPacketSize(len))
			return;

		System.Buffer.BlockCopy(bytes, 0, m_pBuffer, m_currentPos, bytes.Length);
		m_currentPos += (len);

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	/// <summary>
	/// Pop bounds checks compare against the 32 KB capacity, not the header size, and return a
	/// default without moving the cursor; any nonzero byte reads as true.
	/// </summary>
	public bool PopBool() {
		if (!CheckRightPacketSize(1))
			return false;
		
		bool arg = Convert.ToBoolean(m_pBuffer[m_currentPos]);

		++m_currentPos;

		return arg;
	}

	public int PopInt() {
		if (!CheckRightPacketSize(4))
			return 0;

		int arg = (int) BitConverter.ToInt32(m_pBuffer, m_currentPos);

		m_currentPos += 4;

		return arg;
	}

	public float PopFloat() {
		if (!CheckRightPacketSize(4))
			return 0.0f;

		float arg = (float) BitConverter.ToSingle(m_pBuffer, m_currentPos);

		m_currentPos += 4;

		return arg;
	}

	public uint PopUInt() {
		if (!CheckRightPacketSize(4))
			return 0;

		uint arg = (uint) BitConverter.ToUInt32(m_pBuffer, m_currentPos);

		m_currentPos += 4;

		return arg;
	}

	public Int64 PopInt64() {
		if (!CheckRightPacketSize(8))
			return 0;

		Int64 arg = BitConverter.ToInt64(m_pBuffer, m_currentPos);

		m_currentPos += 8;

		return arg;
	}

	/// <summary>
	/// Gives an empty string without moving the cursor when no terminator lies within the packet
	/// size; otherwise decodes the bytes before the terminator and skips past it, so a pushed empty
	/// string pops as empty and advances 2.
	/// </summary>
	public void PopString(out string arg) {
		int len = CurrentStringLength();
		if (len == 0) {
			arg = string.Empty;
			return;
		}

		if (!CheckRightPacketSize(len)) {
			arg = string.Empty;
			return;
		}

		int l = 2;

		arg = Encoding.Unicode.GetString(m_pBuffer, m_currentPos, len - l);

		m_currentPos += len;
	}

	/// <summary>
	/// Scans two bytes at a time from the cursor and returns the length up to and including the
	/// first zero pair, or 0 if none is found before the packet size.
	/// </summary>
	private int CurrentStringLength() {
		int ch_size = 2;

		int len = 0;
		int index = m_currentPos;
		while ((ulong) index < m_packet_header.m_Size) {
			len += ch_size;

			if (m_pBuffer[index] == 0 && m_pBuffer[index + 1] == 0) {
				return len;
			}

			index += ch_size;
		}

		return 0;
	}

	/// <summary>
	/// Returns null when no zero byte is found; a pushed empty array pops as a zero-length array,
	/// because its length counts only the marker.
	/// </summary>
	public byte[] PopBytes() {
		int len = CurrentBytesLength();
		if (len == 0) {
			return null;
		}

		if (!CheckRightPacketSize(len)) {
			return null;
		}

		int l = 1;

		byte[] bytes = new byte[len - l];
		System.Buffer.BlockCopy(m_pBuffer, m_currentPos, bytes, 0, bytes.Length);

		m_currentPos += len;

		return bytes;
	}

	private int CurrentBytesLength() {
		int byte_size = 1;

		int len = 0;
		int index = m_currentPos;
		while ((ulong) index < m_packet_header.m_Size) {
			len += byte_size;

			if (m_pBuffer[index] == 0) {
				return len;
			}

			index += byte_size;
		}

		return 0;
	}
}
