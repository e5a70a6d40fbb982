using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using JalvoTo.Enums;
using JalvoTo.Models;
using JalvoTo.Shared;

namespace JalvoTo.Services.License
{
	/// <summary>
	/// Keeps the licence in the engine's TrialStorage and asks the licence server at
	/// Settings.LicenseServerUrl: GET ping answers "pong"; GET activated?key=..&amp;machine=..
	/// answers "true" or "false"; POST apply (form fields key, machine, user, team, email)
	/// answers 200 with a signed licence key, or another status with the reason as text.
	/// </summary>
	[LicenseProvider(typeof(ResourceLicenseProvider))]
	public class LicenseManager : ILicenseManager
	{
		private static readonly HttpClient Http = new HttpClient();
		private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(1);
		private readonly ApplicationSettingsModel _settings;
		private readonly TrialStorage _storage;
		private EventHandler _licenseExpired;
		private Timer _expiryTimer;

		public LicenseManager(ApplicationSettingsModel settings) : this(settings, new TrialStorage())
		{
		}

		/// <summary>
		/// Registers storage for this type; validating the type through the licence provider
		/// loads and verifies the saved key. Then this run is counted.
		/// </summary>
		internal LicenseManager(ApplicationSettingsModel settings, TrialStorage storage)
		{
			_settings = settings;
			_storage = storage;
			lock (ResourceLicenseProvider.LicenseCache)
			{
				ResourceLicenseProvider.SetCachedLicense(typeof(LicenseManager), storage);
				System.ComponentModel.LicenseManager.Validate(typeof(LicenseManager), this);
			}
			storage.Tracker.RecordUsage();
		}

		public event EventHandler LicenseExpired
		{
			add
			{
				_licenseExpired += value;
				SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
				if (_expiryTimer == null)
					_expiryTimer = new Timer(state => CheckExpiry(context), null, CheckInterval, CheckInterval);
			}
			remove { _licenseExpired -= value; }
		}

		/// <summary>
		/// Posts LicenseExpired to context when the licence is not valid.
		/// </summary>
		internal void CheckExpiry(SynchronizationContext context)
		{
			if (!IsValid())
				context.Post(state => _licenseExpired?.Invoke(this, EventArgs.Empty), null);
		}

		public bool IsValid() => _storage.IsValid();

		public bool HasLicenseCodeEntered() => !StringUtil.IsNullOrEmpty(_storage.LicenseKey);

		public bool IsEvaluationExpired() => IsEvaluation() && (_storage.Status & OptionFlags.TrialExpired) != 0;

		public bool IsEvaluation() => GetLicenseType() == LicenseType.Evaluation;

		public bool IsLite() => GetLicenseType() == LicenseType.Lite;

		public bool IsFull() => GetLicenseType() == LicenseType.Full;

		public OptionFlags GetRawStatus() => _storage.Status;

		public string GetMachineId() => _storage.GetMachineCode();

		public LicenseType GetLicenseType() => _storage.Type;

		public int GetDaysRemaining()
		{
			if (_storage.HasExpiration)
				return (_storage.ExpirationDate.Date - DateTime.Today).Days;
			if (!_storage.HasDayLimit)
				return int.MaxValue;
			// As ActivationForm counts them: today is included, and past the limit it is 0.
			return Math.Max(0, Math.Min(_storage.MaxDays, _storage.MaxDays - _storage.DaysUsed + 1));
		}

		public Task<bool> PingLicenseServiceAsync()
		{
			return Call(async () => await Http.GetStringAsync(Url("ping")).ConfigureAwait(false) == "pong", ex => false);
		}

		public Task<bool> CheckIsCurrentMachineActivatedAsync(string licenseKey)
		{
			string query = "activated?key=" + Uri.EscapeDataString(licenseKey) + "&machine=" + Uri.EscapeDataString(GetMachineId());
			return Call(async () => await Http.GetStringAsync(Url(query)).ConfigureAwait(false) == "true", ex => false);
		}

		public Task<Exception> ApplyLicenseAsync(string licenseCode, string userName, string teamName, string email)
		{
			return Call(async () =>
			{
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "key", licenseCode }, { "machine", GetMachineId() }, { "user", userName }, { "team", teamName }, { "email", email } });
				using (HttpResponseMessage response = await Http.PostAsync(Url("apply"), form).ConfigureAwait(false))
				{
					string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						return new Exception(body);
					if (_storage.Validate(body, string.Empty) == Stage.First)
						return _storage.GetError(OptionFlags.InvalidKey);
					_storage.LicenseKey = body;
					_storage.Save();
					return null;
				}
			}, ex => ex);
		}

		private string Url(string path) => _settings.Settings.LicenseServerUrl.TrimEnd('/') + "/" + path;

		/// <summary>
		/// Runs a server call on the thread pool, so it never completes on the caller's thread;
		/// a failure gives onError's result instead of an exception.
		/// </summary>
		private static Task<T> Call<T>(Func<Task<T>> call, Func<Exception, T> onError)
		{
			return Task.Run(async () =>
			{
				try
				{
					return await call().ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					return onError(ex);
				}
			});
		}
	}
}
