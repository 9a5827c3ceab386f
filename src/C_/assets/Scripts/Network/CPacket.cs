/*
 * Holds one packet in a fixed 32 KB byte array whose first 16 bytes are the header (ID, total
 * size, checksum, state, each a little-endian 4-byte field) and mirrors those fields in a struct.
 * The constructors and SetBufferCopy fill the array and then re-read the header from it. The
 * setters write both the struct field and its bytes, which keeps the two in step. A cursor marks
 * where the next field is written or read, and the recorded size includes the header.
 */
using System;

public class CPacket {
	public struct PACKETHEADER {
		public uint m_ID;
		public uint m_Size;
		public uint m_CheckSum;
		public int m_iState;
	};

	/// <summary>
	/// Capacity of each packet buffer, 32768 bytes; the size checks refuse any field whose end
	/// would reach it.
	/// </summary>
	public const int MAX_BUFFER = 1024*32;

	//struct packethead
	public const int PK_ID_ADDR		= 0;
	public const int PK_SIZE_ADDR	= 4;
	public const int PK_CKSUM_ADDR	= 8;
	public const int PK_FSM_ADDR	= 12;
	//struct packethead
	public const int PK_HEADER_SIZE	= 16;

	protected int m_currentPos;

	protected PACKETHEADER m_packet_header = new PACKETHEADER();
	protected byte[] m_pBuffer = new byte[MAX_BUFFER];

	public CPacket() {
		Clear();

		return;
	}

	/// <summary>
	/// Starts an outgoing packet: writes the ID and a size of 16 into the header bytes and puts the
	/// cursor right after the header.
	/// </summary>
	public CPacket(uint ID) {
		Clear();

		m_packet_header.m_ID = ID;

		AssignUIntToBuffer(PK_ID_ADDR, ID);
		AssignUIntToBuffer(PK_SIZE_ADDR, PK_HEADER_SIZE);

		m_currentPos = PK_HEADER_SIZE;

		return;
	}

	/// <summary>
	/// Rebuilds a received packet. It needs at least the 16 header bytes, and copies the body only
	/// when the given size covers the declared size; otherwise the header is kept and the body
	/// stays zero.
	/// </summary>
	public CPacket(byte[] buffer, int size) {
		Clear();

		if (size < PK_HEADER_SIZE)
			return;

		System.Buffer.BlockCopy(buffer, 0, m_pBuffer, 0, PK_HEADER_SIZE);

		AssignBufferToIDAndSize();
		AssignBufferToCheckSumAndState();

		m_currentPos = PK_HEADER_SIZE;

		if(size >= GetBufferSize())
			System.Buffer.BlockCopy(buffer, m_currentPos, m_pBuffer, m_currentPos, GetBufferSize() - m_currentPos);

		return;
	}

	protected void AssignUIntToBuffer(int bufferIndex, uint data) {
		m_pBuffer[bufferIndex] = (byte) (data);
		m_pBuffer[bufferIndex+1] = (byte) (data >> 8);
		m_pBuffer[bufferIndex+2] = (byte) (data >> 16);
		m_pBuffer[bufferIndex+3] = (byte) (data >> 24);

		return;
	}

	protected void AssignInt64ToBuffer(int bufferIndex, Int64 data) {
		m_pBuffer[bufferIndex] = (byte) (data);
		m_pBuffer[bufferIndex+1] = (byte) (data >> 8);
		m_pBuffer[bufferIndex+2] = (byte) (data >> 16);
		m_pBuffer[bufferIndex+3] = (byte) (data >> 24);
		m_pBuffer[bufferIndex+4] = (byte) (data >> 32);
		m_pBuffer[bufferIndex+5] = (byte) (data >> 40);
		m_pBuffer[bufferIndex+6] = (byte) (data >> 48);
		m_pBuffer[bufferIndex+7] = (byte) (data >> 56);

		return;
	}

	protected void AssignBufferToIDAndSize() {
		m_packet_header.m_ID = BitConverter.ToUInt32(m_pBuffer, PK_ID_ADDR);
		m_packet_header.m_Size = BitConverter.ToUInt32(m_pBuffer, PK_SIZE_ADDR);

		return;
	}

	public void AssignBufferToCheckSumAndState() {
		m_packet_header.m_CheckSum = BitConverter.ToUInt32(m_pBuffer, PK_CKSUM_ADDR);
		m_packet_header.m_iState = BitConverter.ToInt32(m_pBuffer, PK_FSM_ADDR);

		return;
	}

	/// <summary>
	/// Used by every write. For example, with the cursor at 32760 an 8-byte field ends at 32768,
	/// which fails and is logged.
	/// </summary>
	protected bool CheckLeftPacketSize(int iAddSize) {
		if (m_currentPos + iAddSize >= MAX_BUFFER) {
			int iSize = m_currentPos + iAddSize;
			MonoSingleton<CLog>.Instance.Log("[ID:" + GetPacketID().ToString() + " - SIZE:" + iSize.ToString() + "] << Packat Size Overflow!");
			return false;
		}

		return true;
	}

	protected bool CheckRightPacketSize(int iAddSize) {
		if (m_currentPos + iAddSize >= MAX_BUFFER) {
			int iSize = m_currentPos + iAddSize;
			MonoSingleton<CLog>.Instance.Log("[ID:" + GetPacketID().ToString() + " - SIZE:" + iSize.ToString() + "] >> Packat Size Overflow!");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Zeroes the whole array, which the string and byte-array pushes rely on for their
	/// terminators; the struct size goes back to 16, but the size bytes are left at zero and the
	/// cursor at 0.
	/// </summary>
	public void Clear(){
		Array.Clear(m_pBuffer, 0, MAX_BUFFER);

		m_currentPos = 0;

		m_packet_header.m_ID = 0;
		m_packet_header.m_CheckSum = 0;
		m_packet_header.m_iState = 0;
		m_packet_header.m_Size = 16;

		return;
	}

	public void SetBufferCopy(byte[] pBuf, int size) {
		Clear();

		System.Buffer.BlockCopy(pBuf, 0, m_pBuffer, 0, size);

		AssignBufferToIDAndSize();
		AssignBufferToCheckSumAndState();

		m_currentPos = PK_HEADER_SIZE;

		return;
	}

	public void SetDataAdd(byte[] pBuf, int size) {
		System.Buffer.BlockCopy(pBuf, 0, m_pBuffer, m_currentPos, size);
		m_currentPos += size;

		m_packet_header.m_Size = (uint) m_currentPos;

		AssignUIntToBuffer(PK_SIZE_ADDR, m_packet_header.m_Size);

		return;
	}

	public void SetCheckSum(uint dwSum) {
		m_packet_header.m_CheckSum = dwSum;

		AssignUIntToBuffer(PK_CKSUM_ADDR, m_packet_header.m_CheckSum);

		return;
	}

	public void SetState(int iState) {
		m_packet_header.m_iState = iState;

		AssignUIntToBuffer(PK_FSM_ADDR, (uint) m_packet_header.m_iState);

		return;
	}

	public byte[] GetBuffer()
	{
		return m_pBuffer;
	}

	public int GetBufferSize()
	{
		return (int)m_packet_header.m_Size;
	}

	public int GetDataSize() {
		return ((int)m_packet_header.m_Size - PK_HEADER_SIZE);
	}

	public uint GetPacketID() {
		return m_packet_header.m_ID;
	}
    
	public uint GetCheckSum() {
		return m_packet_header.m_CheckSum;
	}

	public int GetState() {
		return m_packet_header.m_iState;
	}

	public bool IsValidHeader() {
		if (GetBufferSize() < PK_HEADER_SIZE)
			return false;

		return true;
	}

	/// <summary>
	/// A packet is valid when its declared size covers at least the header and is not behind the
	/// cursor.
	/// </summary>
	public bool IsValidPacket() {
		if (!IsValidHeader())
			return false;

		if (GetBufferSize() < m_currentPos)
			return false;

		return true;
	}
}
