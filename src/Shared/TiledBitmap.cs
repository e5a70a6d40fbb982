using System;

namespace JalvoTo.Shared
{
	/// <summary>
	/// An envelope around a payload: a 4-byte little-endian length, then the payload; any
	/// padding after it is ignored.
	/// </summary>
	internal sealed class TiledBitmap
	{
		private byte[] payload;

		internal static TiledBitmap Parse(byte[] data)
		{
			byte[] payload = new byte[BitConverter.ToInt32(data, 0)];
			Array.Copy(data, 4, payload, 0, payload.Length);
			return new TiledBitmap { payload = payload };
		}

		internal byte[] GetPayload()
		{
			return payload;
		}
	}
}
