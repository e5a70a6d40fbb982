using System;

namespace JalvoTo.Shared
{
	/// <summary>
	/// Where a licence lives: its key and what the verified key says, the trial record that
	/// TrialTracker writes, and the settings a key is checked with.
	/// </summary>
	internal interface ITrialStorage
	{
		string ProductId { get; set; }
		string ProductVersion { get; set; }
		byte[] PublicKey { get; set; }
		/// <summary>The folder of the stored files.</summary>
		string StorePath { get; set; }
		/// <summary>The name of the stored files.</summary>
		string StoreKey { get; set; }
		string HardwareId { get; set; }
		int Options { get; set; }

		/// <summary>The licence key entered and saved.</summary>
		string LicenseKey { get; set; }
		/// <summary>The key a licence provider hands out.</summary>
		string Key { get; set; }
		/// <summary>The key text under validation, read by CryptoHelper.VerifyMessage.</summary>
		string Value { get; }
		bool UsesGeneratedKey { get; }
		bool TamperCheckEnabled { get; }

		string Owner { get; }
		DateTime StartDate { get; }
		bool HasExpiration { get; }
		/// <summary>DateTime.MaxValue when the licence does not expire.</summary>
		DateTime ExpirationDate { get; }
		bool HasRunLimit { get; }
		int MaxRuns { get; }
		int RunCount { get; }
		bool HasDayLimit { get; }
		int MaxDays { get; }
		int DaysUsed { get; }
		bool HasInstanceLimit { get; }
		int MaxInstances { get; }
		int InstanceCount { get; }
		OptionFlags Status { get; }

		bool HasLimits();
		bool IsValid();
		bool IsLocked();
		/// <summary>Checks key; the licence it holds is kept only when it verifies.</summary>
		Stage Validate(string key, string extra);
		/// <summary>The error behind flag, or null.</summary>
		Exception GetError(OptionFlags flag);
		/// <summary>Takes the verified data part of a key.</summary>
		void Store(byte[] data);
		void CopyFrom(ITrialStorage source);
		/// <summary>Saves LicenseKey.</summary>
		void Save();
		/// <summary>Saves the trial record.</summary>
		void Save(byte[] data);
		/// <summary>The trial record, or null when none was saved.</summary>
		byte[] Load();
		bool LoadKey();
		string GenerateKey();
		string GetMachineCode();
		void Release();
		void Reset();
	}
}
