using System.Security.Cryptography;

namespace JalvoTo.Shared
{
	/// <summary>
	/// MD5 fed in parts; DoFinal writes the 16-byte digest.
	/// </summary>
	internal sealed class Md5Hash
	{
		private readonly MD5 md5 = MD5.Create();

		public void Update(byte[] buffer, int offset, int count)
		{
			md5.TransformBlock(buffer, offset, count, null, 0);
		}

		public int DoFinal(byte[] output, int outOffset)
		{
			md5.TransformFinalBlock(new byte[0], 0, 0);
			md5.Hash.CopyTo(output, outOffset);
			return md5.Hash.Length;
		}
	}
}
