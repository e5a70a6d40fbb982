namespace JalvoTo.Services.License.Extensions
{
	/// <summary>
	/// What the main view model reads from a licence manager beyond ILicenseManager.
	/// </summary>
	public static class LicenseManagerExtensions
	{
		/// <summary>
		/// The licence type's name for the window title: Evaluation, Lite or Full.
		/// </summary>
		public static string GetLicenseTypeString(this ILicenseManager manager)
		{
			return manager.GetLicenseType().ToString();
		}
	}
}
