namespace JalvoTo.Shared
{
	/// <summary>
	/// The code's hidden strings stay hidden: each lookup returns a placeholder naming the id,
	/// such as "#884", and reveals nothing.
	/// </summary>
	internal static class StringTable
	{
		internal static string Get(int id)
		{
			return "#" + id;
		}

		internal static string GetString(int id)
		{
			return Get(id);
		}
	}
}
