/*
 * Computes the standard reflected CRC-32 through the HashAlgorithm pipeline. A 256-entry table,
 * built once per type, drives HashCore byte by byte. HashFinal complements the running value into
 * Sum, returns it as bytes and resets for the next hash.
 */
using System;
using System.Security.Cryptography;

//---------------------------------
//Name: CRC32
//Desc: CRC-32 (IEEE 802.3) hash. Sum is the value of the last ComputeHash.
//---------------------------------
public class CRC32 : HashAlgorithm
{
	private const uint Polynomial = 0xEDB88320;
	private static readonly uint[] table = MakeTable();

	private uint crc = 0xFFFFFFFF;
	private uint sum = 0;

	public CRC32()
	{
		HashSizeValue = 32;
	}

	public uint Sum
	{
		get { return sum; }
	}

	private static uint[] MakeTable()
	{
		uint[] result = new uint[256];
		for (uint i = 0; i < 256; ++i)
		{
			uint value = i;
			for (int bit = 0; bit < 8; ++bit)
				value = (value & 1) != 0 ? (value >> 1) ^ Polynomial : value >> 1;
			result[i] = value;
		}
		return result;
	}

	public override void Initialize()
	{
		crc = 0xFFFFFFFF;
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
		for (int i = ibStart; i < ibStart + cbSize; ++i)
			crc = table[(crc ^ array[i]) & 0xFF] ^ (crc >> 8);
	}

	protected override byte[] HashFinal()
	{
		sum = ~crc;
		crc = 0xFFFFFFFF;
		// BitConverter uses the machine's byte order, so these four bytes are little-endian on
		// most platforms; read Sum for the numeric value.
		return BitConverter.GetBytes(sum);
	}
}
