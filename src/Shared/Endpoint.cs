namespace JalvoTo.Shared
{
	/// <summary>
	/// One end of an EndpointPair.
	/// </summary>
	internal sealed class Endpoint
	{
		internal Endpoint(bool isTarget)
		{
			IsTarget = isTarget;
		}

		internal bool IsTarget { get; private set; }
	}
}
