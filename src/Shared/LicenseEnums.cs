using System;

namespace JalvoTo.Shared
{
	/// <summary>
	/// A licence's state as distinct bits; None means the licence is good.
	/// </summary>
	[Flags]
	public enum OptionFlags
	{
		None = 0,
		Expired = 1,
		LimitExceeded = 2,
		TrialExpired = 4,
		InvalidKey = 8
	}

	/// <summary>
	/// What ITrialStorage.Validate made of a key: First rejected it, Second verified it.
	/// </summary>
	internal enum Stage
	{
		First,
		Second
	}

	/// <summary>
	/// How ActivationForm opens: Normal on the status page, KeyEntry on the key page.
	/// </summary>
	internal enum AccessMode
	{
		Normal,
		KeyEntry
	}
}
