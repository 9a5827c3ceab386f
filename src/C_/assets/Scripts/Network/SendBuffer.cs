/*
 * Queues outgoing bytes in a 32 KB ring stored in a double-length array, so the pending bytes from
 * start can be handed out as one contiguous run. Writes that spill past 32 KB are copied back to
 * the front. The block flag is only stored and returned here.
 */
using System;

public class SendBuffer
{
	public const int MAX_TEMP_BUFF = 1024*32;

	private int start;
	private int end;
	private int restCnt;

	private bool block;

	private byte[] buffer = new byte[MAX_TEMP_BUFF * 2];

	public SendBuffer()
	{
		InitBuffer();

		return;
	}

	public void InitBuffer()
	{
		System.Array.Clear(buffer, 0, buffer.Length);

		start = 0;
		end = 0;
		restCnt = 0;

		block = false;

		return;
	}

	public bool EnqueueData(byte[] data, int iPacketSize) {
		if (restCnt + iPacketSize > MAX_TEMP_BUFF)
			return false;

		System.Buffer.BlockCopy(data, 0, buffer, end, iPacketSize);

		int tmp = 0;
		// Overflow past the ring end: for example, end 32760 plus 20 bytes gives 12, and those 12
		// bytes are copied to the front and become the new end.
		tmp = end + iPacketSize - MAX_TEMP_BUFF;
		if (tmp >= 0) {
			System.Buffer.BlockCopy(buffer, MAX_TEMP_BUFF, buffer, 0, tmp);

			end = tmp;
		}
		else {
			end += iPacketSize;
		}

		restCnt += iPacketSize;

		return true;
	}

	public int DequeueData(int iTransfered) {
		int tmp = start + iTransfered - MAX_TEMP_BUFF;
		if (tmp >= 0) {
			start = tmp;
		}
		else {
			start += iTransfered;
		}

		restCnt -= iTransfered;

		int iRestCnt = restCnt;
		if (iRestCnt > 0) {
			if (iRestCnt > MAX_TEMP_BUFF)
				iRestCnt = MAX_TEMP_BUFF;

			// When the pending bytes wrap, the front part is copied past the 32 KB mark, as
			// GetRestCnt also does, so buffer from start onward reads contiguously.
			tmp = MAX_TEMP_BUFF - start;
			if (tmp < iRestCnt)
				System.Buffer.BlockCopy(buffer, 0, buffer, MAX_TEMP_BUFF, iRestCnt - tmp);
		}

		return iRestCnt;
	}

	public int GetRestCnt()
	{
		int iRestCnt = restCnt;
		int tmp = 0;

		if (iRestCnt > 0) {
			if (iRestCnt > MAX_TEMP_BUFF)
				iRestCnt = MAX_TEMP_BUFF;

			tmp = MAX_TEMP_BUFF - start;
			if (tmp < iRestCnt)
				System.Buffer.BlockCopy(buffer, 0, buffer, MAX_TEMP_BUFF, iRestCnt - tmp);
		}

		return iRestCnt;
	}

	public byte[] GetBuffer()
	{
		return buffer;
	}

	public int GetStart()
	{
		return start;
	}

	public void SetBlock(bool bBlock)
	{
		block = bBlock;

		return;
	}

	public bool IsBlocked()
	{
		return block;
	}
}
