using System;

/// <summary>
/// MD5 digest built from MD5Init, any number of MD5Update calls, then MD5Final. The convertUInts
/// scratch field is shared by every call, so one instance must not run on two threads at once
/// without a lock.
/// </summary>
public class MD5 {
	public class MD5Context {
		/// <summary>
		/// buf is the four-word chaining state, bits the message length in bits (low word first),
		/// data the partial 64-byte block.
		/// </summary>
		public uint[] buf = new uint[4];
		public uint[] bits = new uint[2];
		public byte[] data = new byte[64];
	};

	// MD5 initialization. Begins an MD5 operation, writing a new context.
	public void MD5Init (MD5Context ctx) {
		// These are the fixed MD5 starting values; changing any of them changes every digest.
		ctx.buf[0] = 0x67452301;
		ctx.buf[1] = 0xefcdab89;
		ctx.buf[2] = 0x98badcfe;
		ctx.buf[3] = 0x10325476;

		ctx.bits[0] = 0;
		ctx.bits[1] = 0;
	}

	/// <summary>
	/// Buffer.BlockCopy copies raw bytes into this array, so each block's words come out in the
	/// machine's byte order.
	/// </summary>
	protected uint[] convertUInts = new uint[16];

	// MD5 block update operation.
	// Continues  an MD5 message-digest operation, processing another message block,
	// and updating the context.
	public void MD5Update (MD5Context ctx, byte[] buffer, uint len) {
		uint t;
		uint offset = 0;

		// Update bitcount
		t = ctx.bits[0];
		if ((ctx.bits[0] = t + (len << 3)) < t)
			ctx.bits[1]++;
		ctx.bits[1] += ((len >> 29) & 7);

		// Get count of bytes already in data
		t = (t >> 3) & 0x3f;

		// Handle any Leading Odd-sized chunks
		if (t > 0) {
			uint tTemp = t;

			t = 64 - t;

			// If the input does not fill the block, it is only appended. Example: with 10 bytes
			// buffered and 20 new, 30 are buffered and no transform runs.
			if (len < t) {
				Buffer.BlockCopy(buffer, 0, ctx.data, (int)tTemp, (int)len);
				return;
			}

			Buffer.BlockCopy(buffer, (int)offset, ctx.data, (int)tTemp, (int)t);

			// The whole 64-byte block is converted each time.
			Buffer.BlockCopy(ctx.data, 0, convertUInts, 0, ctx.data.Length);
			MD5Transform(ctx.buf, convertUInts);

			offset += t;
			len -= t;
		}

		// Process Data in 64-byte chunks
		while (len >= 64) {
			Buffer.BlockCopy(buffer, (int)offset, ctx.data, 0, 64);

			Buffer.BlockCopy(ctx.data, 0, convertUInts, 0, ctx.data.Length);
			MD5Transform(ctx.buf, convertUInts);

			offset += 64;
			len -= 64;
		}

		// Handle any remaining bytes of data.
		Buffer.BlockCopy(buffer, (int)offset, ctx.data, 0, (int)len);
	}

	// MD5 finalization.
	// Ends an MD5 message-digest operation, writing the the message digest and
	// zeroizing the context.
	public void MD5Final (byte[] digest, MD5Context ctx) {
		uint cnt;
		uint offset;

		// Compute number of bytes mod 64
		cnt = (ctx.bits[0] >> 3) & 0x3f;

		// Set the first Char of padding to 0x80.  This is safe since there is
		// always at least one byte free.
		ctx.data[cnt] = 0x80;
		// After this, cnt counts the 0x80 byte and offset is the room left in the block.
		++cnt;

		// Bytes of padding needed to make 64 bytes
		offset = 64 - cnt;

		// Pad out to 56 mod 64
		if (offset < 8) {
			// Two lots of padding:  Pad the first block to 64 bytes
			Array.Clear(ctx.data, (int)cnt, (int)offset);

			// The length needs bytes 56..63, so with fewer than 8 bytes free the current block is
			// closed here and the length goes into an extra block. Example: 60 bytes buffered
			// gives cnt 61 and offset 3.
			Buffer.BlockCopy(ctx.data, 0, convertUInts, 0, ctx.data.Length);
			MD5Transform(ctx.buf, convertUInts);

			// Now fill the next block with 56 bytes
			Array.Clear(ctx.data, 0, 56);
		}
		else
			// Pad block to 56 bytes
			Array.Clear(ctx.data, (int)cnt, (int)offset - 8);

		// Append length in bits and transform
		Buffer.BlockCopy(ctx.bits, 0, ctx.data, 56, 8);

		// bits[0] then bits[1] fill bytes 56..63 in machine byte order.
		Buffer.BlockCopy(ctx.data, 0, convertUInts, 0, ctx.data.Length);
		MD5Transform(ctx.buf, convertUInts);

		// The digest is the 16 bytes of buf, starting with buf[0].
		Buffer.BlockCopy(ctx.buf, 0, digest, 0, 16);
		// Only buf[0] is cleared, so MD5Init must run before the context is used again.
		Array.Clear(ctx.buf, 0, 1);
	}

	// MD5 basic transformation. Transforms state based on block.
	protected void MD5Transform(uint[] theBuf /* state */ , uint[] theData /* block */ ) {
		// Four rounds of 16 steps. The constants, shift amounts and word order are fixed by MD5,
		// and changing any of them gives digests that no other MD5 will match.
		uint a, b, c, d;

		a = theBuf[0];
		b = theBuf[1];
		c = theBuf[2];
		d = theBuf[3];

		MD5Step(1, ref a, b, c, d, theData[0] + 0xd76aa478, 7);
		MD5Step(1, ref d, a, b, c, theData[1] + 0xe8c7b756, 12);
		MD5Step(1, ref c, d, a, b, theData[2] + 0x242070db, 17);
		MD5Step(1, ref b, c, d, a, theData[3] + 0xc1bdceee, 22);
		MD5Step(1, ref a, b, c, d, theData[4] + 0xf57c0faf, 7);
		MD5Step(1, ref d, a, b, c, theData[5] + 0x4787c62a, 12);
		MD5Step(1, ref c, d, a, b, theData[6] + 0xa8304613, 17);
		MD5Step(1, ref b, c, d, a, theData[7] + 0xfd469501, 22);
		MD5Step(1, ref a, b, c, d, theData[8] + 0x698098d8, 7);
		MD5Step(1, ref d, a, b, c, theData[9] + 0x8b44f7af, 12);
		MD5Step(1, ref c, d, a, b, theData[10] + 0xffff5bb1, 17);
		MD5Step(1, ref b, c, d, a, theData[11] + 0x895cd7be, 22);
		MD5Step(1, ref a, b, c, d, theData[12] + 0x6b901122, 7);
		MD5Step(1, ref d, a, b, c, theData[13] + 0xfd987193, 12);
		MD5Step(1, ref c, d, a, b, theData[14] + 0xa679438e, 17);
		MD5Step(1, ref b, c, d, a, theData[15] + 0x49b40821, 22);
		/* Round 2 */
		MD5Step(2, ref a, b, c, d, theData[1] + 0xf61e2562, 5);
		MD5Step(2, ref d, a, b, c, theData[6] + 0xc040b340, 9);
		MD5Step(2, ref c, d, a, b, theData[11] + 0x265e5a51, 14);
		MD5Step(2, ref b, c, d, a, theData[0] + 0xe9b6c7aa, 20);
		MD5Step(2, ref a, b, c, d, theData[5] + 0xd62f105d, 5);
		MD5Step(2, ref d, a, b, c, theData[10] + 0x02441453, 9);
		MD5Step(2, ref c, d, a, b, theData[15] + 0xd8a1e681, 14);
		MD5Step(2, ref b, c, d, a, theData[4] + 0xe7d3fbc8, 20);
		MD5Step(2, ref a, b, c, d, theData[9] + 0x21e1cde6, 5);
		MD5Step(2, ref d, a, b, c, theData[14] + 0xc33707d6, 9);
		MD5Step(2, ref c, d, a, b, theData[3] + 0xf4d50d87, 14);
		MD5Step(2, ref b, c, d, a, theData[8] + 0x455a14ed, 20);
		MD5Step(2, ref a, b, c, d, theData[13] + 0xa9e3e905, 5);
		MD5Step(2, ref d, a, b, c, theData[2] + 0xfcefa3f8, 9);
		MD5Step(2, ref c, d, a, b, theData[7] + 0x676f02d9, 14);
		MD5Step(2, ref b, c, d, a, theData[12] + 0x8d2a4c8a, 20);
		/* Round 3 */
		MD5Step(3, ref a, b, c, d, theData[5] + 0xfffa3942, 4);
		MD5Step(3, ref d, a, b, c, theData[8] + 0x8771f681, 11);
		MD5Step(3, ref c, d, a, b, theData[11] + 0x6d9d6122, 16);
		MD5Step(3, ref b, c, d, a, theData[14] + 0xfde5380c, 23);
		MD5Step(3, ref a, b, c, d, theData[1] + 0xa4beea44, 4);
		MD5Step(3, ref d, a, b, c, theData[4] + 0x4bdecfa9, 11);
		MD5Step(3, ref c, d, a, b, theData[7] + 0xf6bb4b60, 16);
		MD5Step(3, ref b, c, d, a, theData[10] + 0xbebfbc70, 23);
		MD5Step(3, ref a, b, c, d, theData[13] + 0x289b7ec6, 4);
		MD5Step(3, ref d, a, b, c, theData[0] + 0xeaa127fa, 11);
		MD5Step(3, ref c, d, a, b, theData[3] + 0xd4ef3085, 16);
		MD5Step(3, ref b, c, d, a, theData[6] + 0x04881d05, 23);
		MD5Step(3, ref a, b, c, d, theData[9] + 0xd9d4d039, 4);
		MD5Step(3, ref d, a, b, c, theData[12] + 0xe6db99e5, 11);
		MD5Step(3, ref c, d, a, b, theData[15] + 0x1fa27cf8, 16);
		MD5Step(3, ref b, c, d, a, theData[2] + 0xc4ac5665, 23);
		/* Round 4 */
		MD5Step(4, ref a, b, c, d, theData[0] + 0xf4292244, 6);
		MD5Step(4, ref d, a, b, c, theData[7] + 0x432aff97, 10);
		MD5Step(4, ref c, d, a, b, theData[14] + 0xab9423a7, 15);
		MD5Step(4, ref b, c, d, a, theData[5] + 0xfc93a039, 21);
		MD5Step(4, ref a, b, c, d, theData[12] + 0x655b59c3, 6);
		MD5Step(4, ref d, a, b, c, theData[3] + 0x8f0ccc92, 10);
		MD5Step(4, ref c, d, a, b, theData[10] + 0xffeff47d, 15);
		MD5Step(4, ref b, c, d, a, theData[1] + 0x85845dd1, 21);
		MD5Step(4, ref a, b, c, d, theData[8] + 0x6fa87e4f, 6);
		MD5Step(4, ref d, a, b, c, theData[15] + 0xfe2ce6e0, 10);
		MD5Step(4, ref c, d, a, b, theData[6] + 0xa3014314, 15);
		MD5Step(4, ref b, c, d, a, theData[13] + 0x4e0811a1, 21);
		MD5Step(4, ref a, b, c, d, theData[4] + 0xf7537e82, 6);
		MD5Step(4, ref d, a, b, c, theData[11] + 0xbd3af235, 10);
		MD5Step(4, ref c, d, a, b, theData[2] + 0x2ad7d2bb, 15);
		MD5Step(4, ref b, c, d, a, theData[9] + 0xeb86d391, 21);

		// Each round's result is added into the chaining state, not stored over it.
		theBuf[0] += a;
		theBuf[1] += b;
		theBuf[2] += c;
		theBuf[3] += d;

		return;
	}

	/// <summary>
	/// One MD5 step. type 1 to 4 picks the round function, and any other value leaves temp at 0.
	/// The caller has already added the round constant to theData, and s is between 4 and 23 here.
	/// </summary>
	protected void MD5Step(int type, ref uint w, uint x, uint y, uint z, uint theData, uint s) {
		uint temp = 0;

		// Type 1 is the usual (x & y) | (~x & z) written with fewer operations, and type 2 is the
		// same form with the roles moved.
		if(type == 1)
			temp = z ^ (x & (y ^ z));
		else if(type == 2)
			temp = y ^ (z & (x ^ y));
		else if(type == 3)
			temp = x ^ y ^ z;
		else if(type == 4)
			temp = y ^ (x | ~z);

		// Add, rotate left by s, then add x. Wrapping on overflow is part of the algorithm.
		w = w + (temp + theData);
		w = (w << (int) s) | (w >> (int)(32 - s));
		w = w + x;

		return;
	}
};
