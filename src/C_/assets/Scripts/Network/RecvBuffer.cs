/*
 * Accumulates received bytes in a 32 KB array. Callers write at GetFreeSpaceIndex, report the
 * count with UpdateRecvSize, and call RewindBuffer to drop consumed bytes from the front.
 */
using System;

public class RecvBuffer
{
	private int m_iCurRcvSize;
	private byte[] m_pBuf = new byte[1024*32];
	private byte[] m_pRewindBuf = new byte[1024*32];

	public RecvBuffer()
	{
		InitBuffer();

		return;
	}

	public void InitBuffer()
	{
		m_iCurRcvSize = 0;

		return;
	}

	public void UpdateRecvSize(int iCurRcvSize)
	{
		m_iCurRcvSize += iCurRcvSize;

		return;
	}

	/// <summary>
	/// Moves the unconsumed tail to index 0 by way of the second array; for example, with 100 bytes
	/// held, rewinding 40 leaves 60 at the start.
	/// </summary>
	public void RewindBuffer(int iRewindSize)
	{
		m_iCurRcvSize -= iRewindSize;

		System.Buffer.BlockCopy(m_pBuf, iRewindSize, m_pRewindBuf, 0, m_iCurRcvSize);
		System.Buffer.BlockCopy(m_pRewindBuf, 0, m_pBuf, 0, m_iCurRcvSize);

		return;
	}

	public byte[] GetBuffer()
	{
		return m_pBuf;
	}

	public int GetFreeSpaceIndex()
	{
		return m_iCurRcvSize;
	}

	public int GetCurRcvSize()
	{
		return m_iCurRcvSize;
	}

	public int GetFreeSpaceSize()
	{
		return (1024*32 - m_iCurRcvSize);
	}
}
