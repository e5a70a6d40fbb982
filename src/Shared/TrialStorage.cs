using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using JalvoTo.Enums;
using JalvoTo.Models;

namespace JalvoTo.Shared
{
	/// <summary>
	/// Keeps the licence key in StoreKey.key and the trial record in StoreKey.trial under
	/// StorePath, verifies keys against PublicKey and counts runs and days through Tracker.
	/// </summary>
	internal sealed class TrialStorage : ITrialStorage
	{
		/// <summary>
		/// The evaluation length in days while no verified licence names a day limit.
		/// </summary>
		internal const int EvaluationDays = 30;

		/// <summary>
		/// The engine's 2048-bit public key in BlockCipher's layout. Its private half was never
		/// kept, so no key that verifies against it can be made here.
		/// </summary>
		internal static readonly byte[] EnginePublicKey = Convert.FromBase64String(
			"AQAE3nB+ojLJUkleg2q7UuF+DhFCBo+Mz8ZoW3vUJU1oUrNotP8sr+MHBayN2faYOTN3aKXiKknCPZnCI9kHg/afrXkXx2kaF6xC0uM6IBPMrm8jaNCY/RbvyGgc32qByW27MfQZu2FkBx1l/fN6mTB5IKb5QGjDfvgZrUDMzK2WUcg0QVyQyMzgVJH2uHOHpCnuxiTCE0rnM5/CQ5Sh+jEaQgpBIzfdzCydSv9UzvyE+GC2ArdNDxKEHAf2QldAPPIg0Hy39YoroiC468Yv0r1gZ4vtyR/0CcBBIHkZj43KvOegf8zgtosOnOHeLO6qqV/IDOSr5utWPnl2lhhBx/rSNQEAAQ==");

		/// <summary>
		/// The verified data of the key: type|owner|start|expiry|max days|max runs|max instances,
		/// dates invariant (yyyy-MM-dd), an empty expiry or a 0 limit meaning none. Null
		/// without a verified key.
		/// </summary>
		private string[] fields;
		private Exception keyError;

		public TrialStorage()
		{
			Tracker = new TrialTracker(this);
		}

		internal TrialTracker Tracker { get; private set; }

		internal LicenseType Type => fields == null ? LicenseType.Evaluation : (LicenseType)Enum.Parse(typeof(LicenseType), fields[0]);

		public string StorePath { get; set; } = ApplicationSettingsModel.Folder;
		public string StoreKey { get; set; } = "Licence";
		public string ProductId { get; set; } = "SnapOptima";
		public string ProductVersion { get; set; }
		public string HardwareId { get; set; } = Environment.MachineName;
		public byte[] PublicKey { get; set; } = EnginePublicKey;
		/// <summary>Copied with the other settings; this storage reads no options.</summary>
		public int Options { get; set; }

		public string LicenseKey { get; set; }
		public string Key { get; set; }
		public string Value { get; private set; }
		public bool UsesGeneratedKey => StringUtil.IsNullOrEmpty(LicenseKey);
		public bool TamperCheckEnabled => true;

		public string Owner => fields?[1];
		public DateTime StartDate => fields == null ? Tracker.FirstUseDate : Date(fields[2]);
		public bool HasExpiration => fields != null && fields[3].Length > 0;
		public DateTime ExpirationDate => HasExpiration ? Date(fields[3]) : DateTime.MaxValue;
		public bool HasDayLimit => MaxDays > 0;
		public int MaxDays => fields == null ? EvaluationDays : int.Parse(fields[4]);
		public int DaysUsed => Tracker.DaysUsed;
		public bool HasRunLimit => MaxRuns > 0;
		public int MaxRuns => fields == null ? 0 : int.Parse(fields[5]);
		public int RunCount => Tracker.RunCount;
		public bool HasInstanceLimit => MaxInstances > 0;
		public int MaxInstances => fields == null ? 0 : int.Parse(fields[6]);
		public int InstanceCount => Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;

		/// <summary>
		/// InvalidKey without a verified key, Expired past the expiry, TrialExpired past the day
		/// limit or with the clock set back, LimitExceeded past the run or instance limit.
		/// </summary>
		public OptionFlags Status
		{
			get
			{
				OptionFlags status = fields == null ? OptionFlags.InvalidKey : OptionFlags.None;
				if (DateTime.Now > ExpirationDate)
					status |= OptionFlags.Expired;
				if (HasDayLimit && DaysUsed > MaxDays || IsLocked())
					status |= OptionFlags.TrialExpired;
				if (HasRunLimit && RunCount > MaxRuns || HasInstanceLimit && InstanceCount > MaxInstances)
					status |= OptionFlags.LimitExceeded;
				return status;
			}
		}

		public bool HasLimits() => HasDayLimit || HasRunLimit || HasInstanceLimit;

		public bool IsValid() => Status == OptionFlags.None;

		public bool IsLocked() => Tracker.ClockTampered;

		/// <summary>
		/// Verifies key against PublicKey through CryptoHelper.VerifyMessage, which stores its
		/// data part. A rejected key leaves the held licence as it was. extra is not used.
		/// </summary>
		public Stage Validate(string key, string extra)
		{
			Value = key;
			try
			{
				CryptoHelper.VerifyMessage(this, PublicKey);
				keyError = null;
				return Stage.Second;
			}
			catch (Exception ex)
			{
				keyError = ex;
				return Stage.First;
			}
		}

		public Exception GetError(OptionFlags flag) => (flag & OptionFlags.InvalidKey) != 0 ? keyError : null;

		public void Store(byte[] data)
		{
			fields = Encoding.UTF8.GetString(data).Split('|');
		}

		/// <summary>
		/// Takes the source's key and verifies it again here.
		/// </summary>
		public void CopyFrom(ITrialStorage source)
		{
			fields = null;
			LicenseKey = Key = source.LicenseKey;
			Validate(LicenseKey, string.Empty);
		}

		public void Save()
		{
			Directory.CreateDirectory(StorePath);
			File.WriteAllText(FilePath(".key"), LicenseKey ?? string.Empty);
		}

		public void Save(byte[] data)
		{
			Directory.CreateDirectory(StorePath);
			File.WriteAllBytes(FilePath(".trial"), data);
		}

		public byte[] Load()
		{
			string path = FilePath(".trial");
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		/// <summary>
		/// Reads the saved key into LicenseKey and Key and validates it; false when none was
		/// saved or it does not verify.
		/// </summary>
		public bool LoadKey()
		{
			string path = FilePath(".key");
			if (!File.Exists(path))
				return false;
			LicenseKey = Key = File.ReadAllText(path);
			return Validate(LicenseKey, string.Empty) == Stage.Second;
		}

		public string GenerateKey() => GetMachineCode();

		/// <summary>
		/// MD5 of HardwareId and ProductId in hex, grouped by four.
		/// </summary>
		public string GetMachineCode() => StringUtil.Group(StringUtil.Encode(CryptoHelper.ComputeHash(HardwareId + ProductId, 32771)), "-", 4, false);

		/// <summary>
		/// The storage holds no open file, so there is nothing to release.
		/// </summary>
		public void Release()
		{
		}

		/// <summary>
		/// Drops what is held and reads the saved key again; the trial record is left as it is.
		/// </summary>
		public void Reset()
		{
			fields = null;
			LicenseKey = Key = null;
			LoadKey();
		}

		private string FilePath(string extension) => Path.Combine(StorePath, StoreKey + extension);

		private static DateTime Date(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture);
	}
}
