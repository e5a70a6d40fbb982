using System;
using System.Threading.Tasks;
using JalvoTo.Enums;
using JalvoTo.Shared;

namespace JalvoTo.Services.License
{
	/// <summary>
	/// The program's licence on this machine, and the licence server's answers about it.
	/// </summary>
	public interface ILicenseManager
	{
		/// <summary>
		/// Raised on the subscriber's thread when a later check finds the licence no longer valid.
		/// </summary>
		event EventHandler LicenseExpired;

		/// <summary>
		/// True only for a saved licence key that verifies against the engine's public key and
		/// is within its dates, days and limits.
		/// </summary>
		bool IsValid();

		bool HasLicenseCodeEntered();

		bool IsEvaluationExpired();

		bool IsEvaluation();

		bool IsLite();

		bool IsFull();

		OptionFlags GetRawStatus();

		string GetMachineId();

		/// <summary>
		/// Days to the licence's expiry, or the days left of its day limit (the evaluation length
		/// without a licence), counting today; int.MaxValue with neither.
		/// </summary>
		int GetDaysRemaining();

		/// <summary>
		/// The verified licence's type; Evaluation without one.
		/// </summary>
		LicenseType GetLicenseType();

		/// <summary>
		/// True when the licence server answers; never throws.
		/// </summary>
		Task<bool> PingLicenseServiceAsync();

		/// <summary>
		/// True when the server reports licenseKey as already activated on this machine; false
		/// also when it cannot be asked.
		/// </summary>
		Task<bool> CheckIsCurrentMachineActivatedAsync(string licenseKey);

		/// <summary>
		/// Asks the server for a licence and keeps the one it returns once it verifies. Null on
		/// success, otherwise the error with its Message; never throws.
		/// </summary>
		Task<Exception> ApplyLicenseAsync(string licenseCode, string userName, string teamName, string email);
	}
}
