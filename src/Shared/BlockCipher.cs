using System;
using System.Numerics;

namespace JalvoTo.Shared
{
	/// <summary>
	/// The public-key operation on one block: block ^ exponent mod modulus, all big-endian. A key
	/// is a format byte, half the modulus bits (Int16), the modulus, then the exponent. With
	/// only a public key, decrypting a signature and encrypting a hash are the same operation.
	/// </summary>
	internal static class BlockCipher
	{
		internal static byte[] Decrypt(byte[] data, byte[] key)
		{
			return Apply(data, key);
		}

		internal static byte[] Encrypt(byte[] data, byte[] key)
		{
			return Apply(data, key);
		}

		private static byte[] Apply(byte[] block, byte[] key)
		{
			int size = CryptoHelper.GetPayloadLength(key) / 8;
			BigInteger modulus = ToInteger(key, 3, size);
			BigInteger exponent = ToInteger(key, 3 + size, key.Length - 3 - size);
			byte[] result = BigInteger.ModPow(ToInteger(block, 0, block.Length), exponent, modulus).ToByteArray();
			// ToByteArray is little-endian with a sign byte; the result is big-endian without it.
			Array.Reverse(result);
			int skip = result.Length > 1 && result[0] == 0 ? 1 : 0;
			byte[] trimmed = new byte[result.Length - skip];
			Array.Copy(result, skip, trimmed, 0, trimmed.Length);
			return trimmed;
		}

		private static BigInteger ToInteger(byte[] bytes, int offset, int count)
		{
			// Reversed to little-endian, with a zero byte on top so the value is never negative.
			byte[] little = new byte[count + 1];
			for (int i = 0; i < count; i++)
				little[i] = bytes[offset + count - 1 - i];
			return new BigInteger(little);
		}
	}
}
