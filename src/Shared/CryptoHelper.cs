/*
 * Provides the hashing, signature-checking and byte-packing helpers that the licensing code builds
 * on. VerifyMessage decodes a stored text value, splits the bytes into data and a trailing
 * signature, and passes them to VerifyParts. VerifyParts decrypts the signature with BlockCipher
 * and compares it with a hash of the data. DeriveKeyMaterial builds the same hash and encrypts it,
 * so the two must keep their hashing and zero-fixing steps identical. GetPayloadLength reads a
 * size from the key, and that size picks both the decoding path and how many trailing bytes are
 * signature.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace JalvoTo.Shared {
	internal sealed class CryptoHelper {
		public CryptoHelper() {
		}
		/// <summary>
		/// Returns null for null or empty text; otherwise hashes the UTF-8 bytes.
		/// </summary>
		internal static byte[] ComputeHash(string text, uint algorithm) {
			if (StringUtil.IsNullOrEmpty(text)) {
				return null;
			}
			var bytes = System.Text.Encoding.UTF8.GetBytes(text);
			return ComputeHash(bytes, algorithm);
		}
		/// <summary>
		/// Wraps the single buffer as a one-part array so both overloads share the multi-part path.
		/// </summary>
		internal static byte[] ComputeHash(byte[] data, uint algorithm) {
			byte[][] parts;
			byte[][] single = new byte[][] { data };
			parts = single;
			return ComputeHash(parts, algorithm);
		}
		/// <summary>
		/// Algorithm 32772 feeds every part to SHA1 in order; any other value, such as 32771, feeds
		/// them to Md5Hash with a 16-byte output. The SHA1 path passes data[0] to close the hash,
		/// so data needs at least one part.
		/// </summary>
		internal static byte[] ComputeHash(byte[][] data, uint algorithm) {
			byte[] hash = null;
			if (algorithm == 32772) {
				using (var sha = SHA1.Create()) {
					foreach (byte[] part in data) {
						sha.TransformBlock(part, 0, part.Length, part, 0);
					}
					// A zero-length final block finishes the hash without adding bytes.
					sha.TransformFinalBlock(data[0], 0, 0);
					hash = sha.Hash;
				}
			} else {
				Md5Hash md5 = new Md5Hash();
				hash = new byte[16];
				foreach (byte[] part in data) {
					md5.Update(part, 0, part.Length);
				}
				md5.DoFinal(hash, 0);
			}
			return hash;
		}
		/// <summary>
		/// Decodes storage.Value, takes the last length/8 bytes as the signature and the rest as
		/// data, and stores the data only if it verifies. It throws instead of returning false, so
		/// a true return is the only normal outcome.
		/// </summary>
		internal static bool VerifyMessage(ITrialStorage storage, byte[] key) {
			int length = GetPayloadLength(key);
			byte[] raw = null;
			try {
				switch (length) {
				// When the key's length is 64, the value goes through StringUtil.TryDecode, and a
				// null result becomes an ArgumentException.
				case 64:
					raw = StringUtil.TryDecode(storage.Value);
					if (raw == null) {
						throw new System.ArgumentException(StringTable.Get(37927));
					}
					break;
				default:
				{
					// Before Base64 decoding, the character just before the matched ending must
					// have an alphabet index divisible by 16 (or by 4 for the second ending). A
					// character missing from the alphabet gives -1, which fails the check.
					if (storage.Value.EndsWith(StringTable.Get(37968))) {
						char last = storage.Value[storage.Value.Length - 3];
						int index = StringUtil.Base64Alphabet.IndexOf(last);
						if (index % 16 != 0) {
							throw new System.FormatException();
						}
					} else if (storage.Value.EndsWith(StringTable.Get(37642))) {
						char last = storage.Value[storage.Value.Length - 2];
						int index = StringUtil.Base64Alphabet.IndexOf(last);
						if (index % 4 != 0) {
							throw new System.FormatException();
						}
					}
					raw = Convert.FromBase64String(storage.Value);
					break;
				}
				}
			} catch (System.FormatException ex) {
				throw new System.Exception(StringTable.Get(37973), ex);
			}
			// Example: with a length of 128 and 40 raw bytes, 16 bytes are signature and the first
			// 24 are data.
			int dataLength = raw.Length - length / 8;
			var data = new byte[dataLength];
			System.Buffer.BlockCopy(raw, 0, data, 0, dataLength);
			var signature = new byte[raw.Length - dataLength];
			System.Buffer.BlockCopy(raw, dataLength, signature, 0, signature.Length);
			bool valid = VerifyParts(data, signature, key);
			if (valid) {
				storage.Store(data);
			} else {
				throw new System.Exception(StringTable.Get(38187));
			}
			return valid;
		}
		/// <summary>
		/// Keys whose length is at most 128 use the 7-byte ShortHash; larger keys use the full hash
		/// from the non-32772 path.
		/// </summary>
		internal static bool VerifyParts(byte[] data, byte[] signature, byte[] key) {
			byte[] decrypted = BlockCipher.Decrypt(signature, key);
			byte[] hash = null;
			if (GetPayloadLength(key) <= 128) {
				hash = ShortHash(data);
			} else {
				hash = ComputeHash(data, 32771);
			}
			// Leading zero bytes become their position plus one until the first nonzero byte, so
			// 00 00 7F turns into 01 02 7F. DeriveKeyMaterial repeats this step, so the two stay
			// in step.
			for (int i = 0; i < hash.Length; i++) {
				if (hash[i] != 0) {
					break;
				}
				hash[i] = (byte)(i+1);
			}
			// Only the first hash.Length bytes of the decrypted value are compared.
			bool equal = StringUtil.ArraysEqual(decrypted, 0, hash, 0, hash.Length);
			return equal;
		}
		internal static byte[] GenerateNonZeroBytes(int count) {
			var bytes = new byte[count];
			using (var rng = new RNGCryptoServiceProvider()) {
				rng.GetNonZeroBytes(bytes);
			}
			return bytes;
		}
		/// <summary>
		/// Reads a 16-bit value starting at byte 1 and doubles it; for example, bytes 1 and 2 of 40
		/// 00 give 64 * 2 = 128.
		/// </summary>
		internal static int GetPayloadLength(byte[] key) {
			return System.BitConverter.ToInt16(key, 1) * 2;
		}
		internal static string ConcatToBase64(byte[] first, byte[] second) {
			var combined = new byte[first.Length + second.Length];
			first.CopyTo(combined, 0);
			second.CopyTo(combined, first.Length);
			return Convert.ToBase64String(combined);
		}
		internal static string ConcatToEncodedString(byte[] first, byte[] second, int groupSize, bool flag) {
			var combined = new byte[first.Length + second.Length];
			first.CopyTo(combined, 0);
			second.CopyTo(combined, first.Length);
			var text = StringUtil.Encode(combined);
			text = StringUtil.Group(text, StringTable.Get(20964), groupSize, flag);
			return text;
		}
		/// <summary>
		/// Takes the even-indexed bytes 0, 2, ... 12 of the 16-byte hash, giving exactly the 7
		/// bytes the result holds.
		/// </summary>
		private static byte[] ShortHash(byte[] data) {
			var hash = ComputeHash(data, 32771);
			var result = new byte[7];
			int index = 0;
			for (int i = 0; i < hash.Length-2; i += 2) {
				result[index] = hash[i];
				index++;
			}
			return result;
		}
		/// <summary>
		/// Builds the hash the same way VerifyParts does and encrypts it with the key, so its
		/// output is the form VerifyParts expects after decryption.
		/// </summary>
		internal static byte[] DeriveKeyMaterial(byte[] key, byte[] data) {
			byte[] hash = null;
			if (GetPayloadLength(key) <= 128) {
				hash = ShortHash(data);
			} else {
				hash = ComputeHash(data, 32771);
			}
			for (int i = 0; i < hash.Length; i++) {
				if (hash[i] != 0) {
					break;
				}
				hash[i] = (byte)(i+1);
			}
			byte[] result = BlockCipher.Encrypt(hash, key);
			return result;
		}
		internal static byte[] ProcessEnvelope(byte[] key) {
			TiledBitmap envelope = TiledBitmap.Parse(key);
			return envelope.GetPayload();
		}
	}
}
