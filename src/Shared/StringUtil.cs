using System;
using System.Text;

namespace JalvoTo.Shared
{
	/// <summary>
	/// Text helpers of the licensing engine. Encode and TryDecode use hex digits, two to a byte.
	/// </summary>
	internal static class StringUtil
	{
		internal const string Base64Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

		internal static bool IsNullOrEmpty(string text)
		{
			return string.IsNullOrEmpty(text);
		}

		internal static string Encode(byte[] data)
		{
			return BitConverter.ToString(data).Replace("-", string.Empty);
		}

		/// <summary>
		/// Reads what Encode wrote; dashes and white space between the digits are skipped. Any
		/// other character, or an odd number of digits, gives null.
		/// </summary>
		internal static byte[] TryDecode(string text)
		{
			var digits = new StringBuilder();
			foreach (char c in text)
			{
				if (Uri.IsHexDigit(c))
					digits.Append(c);
				else if (c != '-' && !char.IsWhiteSpace(c))
					return null;
			}
			if (digits.Length % 2 != 0)
				return null;
			byte[] data = new byte[digits.Length / 2];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToByte(digits.ToString(i * 2, 2), 16);
			return data;
		}

		/// <summary>
		/// Splits text into groups of groupSize characters joined by separator.
		/// </summary>
		internal static string Group(string text, string separator, int groupSize, bool lowerCase)
		{
			var result = new StringBuilder();
			for (int i = 0; i < text.Length; i += groupSize)
			{
				if (i > 0)
					result.Append(separator);
				result.Append(text, i, Math.Min(groupSize, text.Length - i));
			}
			return lowerCase ? result.ToString().ToLowerInvariant() : result.ToString();
		}

		/// <summary>
		/// False, not an exception, when either array is too short for count.
		/// </summary>
		internal static bool ArraysEqual(byte[] a, int aOffset, byte[] b, int bOffset, int count)
		{
			if (a.Length - aOffset < count || b.Length - bOffset < count)
				return false;
			for (int i = 0; i < count; i++)
			{
				if (a[aOffset + i] != b[bOffset + i])
					return false;
			}
			return true;
		}
	}
}
