/*
 * Scrambles packet bytes in place by a reversible per-byte transform and derives a 32-bit checksum
 * from an MD5 digest.
 */
using System;

public class Cryption
{
	private MD5 md5 = new MD5();
	private MD5.MD5Context md5_ctx = new MD5.MD5Context();
	private byte[] byteDigest = new byte[16];
	private UInt32[] dwDigest = new UInt32[16 / 4];

	public Cryption()
	{

	}

	/// <summary>
	/// Each byte is inverted and then rotated left by 3; for example, 0x01 becomes 0xFE, then 0xF7.
	/// </summary>
	public void Encrypt(byte[] szSrc, int srcIndex, int len)
	{
		{
			byte value, chg;

			for (int i=0 ; i < len ; i++)
			{
				value = szSrc[i+srcIndex];

				// XOR
				value = (byte) (value ^ 0xff);

				// Shift
				chg = (byte) ((value & 0xE0) >> 5);	// Temporary (3비트를 shift하여 뒤로보낸다.)
				value = (byte) (value << 3);				// 5비트로 처리한다.
				value = (byte) (value | chg);			// 뒤로 보냈던 3비트를 앞으로 가져온다.

				szSrc[i+srcIndex] = value;
			}
		}
	}

	/// <summary>
	/// Undoes Encrypt in reverse order, rotating right by 3 and then inverting, so 0xF7 returns to
	/// 0x01.
	/// </summary>
	public void Decrypt(byte[] szSrc, int srcIndex, int len)
	{
		{
			byte value, chg;
			for (int i=0 ; i < len ; i++)
			{
				value = szSrc[i+srcIndex];

				chg	= (byte) ((value & 0x07) << 5);
				value = (byte) (value >> 3);
				value = (byte) (value | chg);
				value = (byte) (value ^ 0xff);

				szSrc[i+srcIndex] = value;

			}
		}
	}

	/// <summary>
	/// Hashes the first len bytes with MD5 and XORs the digest's four 32-bit words into one value;
	/// the lock guards the shared context and scratch arrays, which MD5Init resets on each call.
	/// </summary>
	public UInt32 MakeDigest(byte[] szSrc, int len) {
		// 보낼 때(메인 스레드)와 받을 때(소켓 콜백 스레드) 함께 불린다.
		lock (md5_ctx) {
			md5.MD5Init(md5_ctx);
			md5.MD5Update(md5_ctx, szSrc, (uint)len);
			md5.MD5Final(byteDigest, md5_ctx);

			Buffer.BlockCopy(byteDigest, 0, dwDigest, 0, byteDigest.Length);

			UInt32 sum = dwDigest[0] ^ dwDigest[1] ^ dwDigest[2] ^ dwDigest[3];
			return sum;
		}
	}
}
