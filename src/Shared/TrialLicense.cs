namespace JalvoTo.Shared
{
	/// <summary>
	/// The licence ResourceLicenseProvider hands out: the storage, whose Key is the licence key.
	/// The storage may be null when nothing was registered for the type.
	/// </summary>
	internal sealed class TrialLicense : System.ComponentModel.License
	{
		internal readonly ITrialStorage Storage;

		internal TrialLicense(ITrialStorage storage)
		{
			Storage = storage;
		}

		public override string LicenseKey => Storage?.Key;

		public override void Dispose()
		{
		}
	}
}
