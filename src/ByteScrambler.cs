/// <summary>
/// XORs each byte in place with key[1], the preceding input byte plus 3, and a keystream from a
/// linear congruential generator seeded by the key and length.
/// </summary>
static class ByteScrambler
{
	public static byte[] ApplyKeystream(byte[] key, byte[] data)
	{
		byte seed = key[1];
		int length = data.Length;
		byte previous = (byte)((length + 11) ^ (seed + 7));
		uint state = (uint)(key[0] | (key[2] << 8)) + ((uint)previous << 3);
		ushort bits = 0;
		for (int i = 0; i < length; i++)
		{
			// One generator step serves two positions: the low byte of its upper half masks an
			// even index, and the high byte masks the next index.
			if ((i & 1) == 0)
			{
				state = unchecked(state * 214013u + 2531011u);
				bits = (ushort)(state >> 16);
			}
			byte mask = (byte)bits;
			bits = (ushort)(bits >> 8);
			byte current = data[i];
			data[i] = (byte)(current ^ seed ^ (previous + 3) ^ mask);
			previous = current;
		}
		return data;
	}
}
