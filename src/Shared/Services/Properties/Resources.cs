namespace JalvoTo.Services.Properties
{
	/// <summary>
	/// Texts of the licence services.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// The name the evaluation is requested under from the licence server. It is not a
		/// licence key and verifies as none.
		/// </summary>
		public const string TrialLicenseKey = "SnapOptima-Evaluation";
	}
}
