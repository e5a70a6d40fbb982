/*
 * Connects the weather and fuel-condition part of the shared EvterexRacerModel to a view and runs
 * a weather-station service for it. Editable properties read and write _model.Weather (plus two
 * FuelSystem flags) and raise change notifications for linked values, such as one temperature in
 * two units or pressure in three units and altitude. Mediator events for a loaded file or changed
 * weather settings copy those settings onto the model; the settings event also rewires handlers on
 * IWeatherService. Service events and a one-second timer move CurrentState between Connecting,
 * Receiving, Updating and Failing, and that state feeds the button flags. The IDataErrorInfo
 * members route through IsFieldValid, which records range errors per field behind HasErrors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using JalvoTo.Calculator.Data;
using JalvoTo.Calculator.Model;
using JalvoTo.Commands;
using JalvoTo.Commands.Weather;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using JalvoTo.Service.Weather;
using Jalvoto.Communication.Communication;
using Jalvoto.Communication.Exceptions;
using Autofac;
using ToastNotifications;
using ToastNotifications.Messages;

namespace JalvoTo.ViewModels
{
	/// <summary>
	/// Exported for MEF under its own concrete type; construction takes its collaborators,
	/// including an Autofac scope, through the constructor.
	/// </summary>
	[Export(typeof(WeatherViewModel))]
	public class WeatherViewModel : BaseViewModel, IDataValidation, ISingleInstance, IShell, IAmObserver<LoadFileEventArgs>, IAmObserver<WeatherSettingsChangedEventArgs>, IDataErrorInfo
	{
		private readonly EvterexRacerModel _model;
		private readonly IWeatherService _weatherService;
		private readonly IMediator _mediator;
		private readonly ApplicationSettingsModel _settings;
		private readonly IWindowService _windowService;
		/// <summary>
		/// Created on the constructing thread and ticking every second, so it drives both the
		/// countdown display and the automatic update request.
		/// </summary>
		private readonly DispatcherTimer _countDownTimer;
		private readonly Notifier _weatherNotifier;
		private DateTime _lastSaveTime;
		private TryConnectWeatherStationCommand _tryConnectWeatherStationCommand;
		private readonly ShowLeanoutsCommand _showLeanoutsCommand;
		/// <summary>
		/// Field name to whether its last range check failed; entries are overwritten but never
		/// removed, so a field stays counted until it is checked again.
		/// </summary>
		private Dictionary<string, bool> errors = new Dictionary<string, bool>();
    
		/// <summary>
		/// Starts the timer and subscribes to the model and the mediator before any weather
		/// settings arrive, so ticks run from construction onward.
		/// </summary>
		public WeatherViewModel(EvterexRacerModel model,
			ApplicationSettingsModel settings,
			ShowLeanoutsCommand showLeanoutsCommand,
			TryConnectWeatherStationCommand tryConnectWeatherStationCommand,
			IWeatherService weatherService,
			IMediator mediator,
			IWindowService windowService,
			ILifetimeScope scope)
		{
			_model = model;
			_mediator = mediator;
         _showLeanoutsCommand = showLeanoutsCommand;
			// Goes through the property, so it raises a change notification and, via this class's
			// OnPropertyChanged, a fuel calculation; _model must already be set above or that call
			// would fail.
			TryConnectWeatherStationCommand = tryConnectWeatherStationCommand;
			// The toast notifier is resolved by the registration name "notifiers.weather", so that
			// name must be registered in the container.
			_weatherNotifier = scope.ResolveNamed<Notifier>(@"notifiers.weather");
			_weatherService = weatherService;
			_windowService = windowService;

			_countDownTimer = new DispatcherTimer();
			_countDownTimer.Tick += _countDownTimer_Tick;
			_countDownTimer.Interval = TimeSpan.FromSeconds(1);
			_countDownTimer.Start();

			model.Weather.CalculationUpdated += Weather_CalculationUpdated;
			mediator.Subscribe<LoadFileEventArgs>(this);
			mediator.Subscribe<WeatherSettingsChangedEventArgs>(this);
		}

		/// <summary>
		/// Hides rather than overrides the base method, so only calls bound to WeatherViewModel
		/// reach it, such as every setter below; each such notification also starts
		/// FuelSystem.CalculateAsync.
		/// </summary>
		public new void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			_model.FuelSystem.CalculateAsync();
		}

		/// <summary>
		/// Refreshes the countdown binding each second and, once it reaches zero, asks for fresh
		/// data only when the data is live. Example: state Receiving with TimeLeftToUpdate 0 gives
		/// Updating and one RequestUpdate; on later ticks the state is Updating, so no further
		/// request is sent while the countdown stays at zero.
		/// </summary>
		private void _countDownTimer_Tick(object sender, EventArgs e)
		{
			NotifyOfPropertyChange(() => TimeLeftToUpdate);

			if (TimeLeftToUpdate <= 0)
			{
				if (_weatherService.CurrentState != WeatherServiceState.Updating)
				{
					if (IsLiveData)
					{
						_weatherService.CurrentState = WeatherServiceState.Updating;
						_weatherService.RequestUpdate();
						RaiseButtonsAttributesChanged();
					}
				}
			}
		}

		/// <summary>
		/// Any recalculation of the weather model refreshes every bound property, since derived
		/// values such as dew point may change.
		/// </summary>
		private void Weather_CalculationUpdated(object sender, CalculationUpdatedEventArgs eArgs)
		{
			UpdateAllProperties();
		}

		/// <summary>
		/// Invokes synchronously on the application dispatcher, so the button notifications run on
		/// the UI thread whichever thread calls it, including service event handlers.
		/// </summary>
		private void RaiseButtonsAttributesChanged()
		{
			Application.Current.Dispatcher.Invoke(new Action(RaiseButtonAttributesChanged));
		}

		#region mediator interactions

		/// <summary>
		/// Copies the six weather-station settings stored in a loaded file onto the model; it
		/// leaves the service and its handlers untouched, and then renotifies the four unit
		/// selections.
		/// </summary>
		public void Handle(LoadFileEventArgs eventArgs)
		{
			Calculation.WeatherStationSelectedFolder = eventArgs.File.WeatherStationSelectedFolder;
			Calculation.IsWeatherStationComPortAutomaticSelection = eventArgs.File.IsWeatherStationComPortAutomaticSelection;
			Calculation.IsWeatherStationEnabled = eventArgs.File.IsWeatherStationEnabled;
			Calculation.WeatherStationComPort = eventArgs.File.WeatherStationComPort;
			Calculation.WeatherStationUpdatePeriod = eventArgs.File.WeatherStationUpdatePeriod;
			Calculation.SelectedWeatherStationType = eventArgs.File.SelectedWeatherStationType;
			UpdateAllProperties();
			
			NotifyOfPropertyChange(() => FuelTemperatureUnits);
			NotifyOfPropertyChange(() => DewPointUnits);
			NotifyOfPropertyChange(() => SelectedPressureUnit);
			NotifyOfPropertyChange(() => TemperatureUnits);
		}

		/// <summary>
		/// Applies new station settings: it copies them onto the model, detaches the service
		/// handlers, and then connects, marks failure, or stops, depending on IsEnabled,
		/// SelectedType and IsFromLoad.
		/// </summary>
		public void Handle(WeatherSettingsChangedEventArgs eventArgs)
		{
			// Rounded up to whole seconds, so a period of 2.3 s becomes 3.
			Calculation.WeatherStationUpdatePeriod = (int)Math.Ceiling(eventArgs.UpdatePeriod.TotalSeconds);
			Calculation.IsWeatherStationEnabled = eventArgs.IsEnabled;
			// A missing station type disables the station even when IsEnabled is true, which also
			// keeps SelectedType.Value below from being read without a value.
			if (!eventArgs.SelectedType.HasValue) Calculation.IsWeatherStationEnabled = false;
			Calculation.SelectedWeatherStationType = eventArgs.SelectedType;
			Calculation.IsWeatherStationComPortAutomaticSelection = eventArgs.IsAutomaticDetection;
			Calculation.WeatherStationComPort = eventArgs.ComPort;
			Calculation.WeatherStationSelectedFolder = eventArgs.SourceFolder;
			UpdateAllProperties();
			
			// Detaching first means repeated settings changes never leave a handler attached
			// twice.
			_weatherService.Error -= WeatherCommunicationSource_Error;
			_weatherService.Validating -= WeatherCommunicationSource_Validating;
			_weatherService.Validated -= WeatherCommunicationSource_Validated;
			_weatherService.DataReceived -= WeatherCommunicationSource_DataReceived;
			_weatherService.Stopped -= WeatherService_Stopped;

			if (Calculation.IsWeatherStationEnabled)
			{
				// When the settings come from a load, the service is stopped and marked Failing,
				// and the method returns before any handler is attached or a source is created.
				if (eventArgs.IsFromLoad.HasValue && eventArgs.IsFromLoad.Value == true)
				{
					_weatherService.Stop();
					_weatherService.CurrentState = WeatherServiceState.Failing;
					UpdateAllProperties();
					RaiseButtonsAttributesChanged();
					return;
				}
				else
				{
					_weatherService.CurrentState = WeatherServiceState.Connecting;
					UpdateAllProperties();
					RaiseButtonsAttributesChanged();
				}

				var commStateMachine =
					CommunicationStateMachineFactory.CreateInstance(eventArgs.SelectedType.Value,
						TimeSpan.FromSeconds(Calculation.WeatherStationUpdatePeriod),
						// No port name makes the factory detect the port automatically.
						eventArgs.IsAutomaticDetection ? string.Empty : eventArgs.ComPort,
						eventArgs.SourceFolder);
				_weatherService.Error += WeatherCommunicationSource_Error;
				_weatherService.Validating += WeatherCommunicationSource_Validating;
				_weatherService.Validated += WeatherCommunicationSource_Validated;
				_weatherService.DataReceived += WeatherCommunicationSource_DataReceived;
				_weatherService.Stopped += WeatherService_Stopped;

				// Only an explicit false installs the new source with the rounded period; when
				// IsFromLoad is null, the state becomes Failing instead, with the handlers still
				// attached.
				if (eventArgs.IsFromLoad.HasValue && eventArgs.IsFromLoad.Value == false)
				{
					_weatherService.SetCommunicationSource(commStateMachine, TimeSpan.FromSeconds(Calculation.WeatherStationUpdatePeriod));
				}
				else
				{
					_weatherService.CurrentState = WeatherServiceState.Failing;
				}
			}
			else
			{
				// The disabled path stops the service and tells other mediator subscribers that
				// the station stopped.
				_weatherService.Stop();
				_mediator.RaiseEvent(new WeatherStationStoppedEventArgs());
			}
			
			UpdateAllProperties();
         RaiseButtonsAttributesChanged();
		}

		private void WeatherService_Stopped(object sender, EventArgs e)
		{
			RaiseButtonsAttributesChanged();
		}

		/// <summary>
		/// Sets the values through the properties, so each setter raises its own notifications and
		/// a fuel calculation; assigning PBar also clears UseAltitude.
		/// </summary>
		private void WeatherCommunicationSource_DataReceived(object sender, WeatherDataReceivedEventArgs eventArgs)
		{
			TemperatureFahrenheit = eventArgs.Fahrenheit;
			RelativeHumidity = eventArgs.RelativeHumidity;
			PBar = eventArgs.PBar;
			UpdateAllProperties();
			
			_weatherService.CurrentState = WeatherServiceState.Receiving;
			RaiseButtonsAttributesChanged();
		}

		/// <summary>
		/// Validation success moves the state to Receiving.
		/// </summary>
		private void WeatherCommunicationSource_Validated(object sender, EventArgs e)
		{
			_weatherService.CurrentState = WeatherServiceState.Receiving;
			RaiseButtonsAttributesChanged();
		}

		/// <summary>
		/// Validation in progress shows as Connecting.
		/// </summary>
		private void WeatherCommunicationSource_Validating(object sender, EventArgs e)
		{
			_weatherService.CurrentState = WeatherServiceState.Connecting;
			RaiseButtonsAttributesChanged();
		}

		/// <summary>
		/// Marks the service Failing and stops it, then shows one toast on the main window's
		/// dispatcher, chosen by exception type. The specific station exceptions come first, then
		/// any other exception's own message, and then a generic text when no exception is
		/// attached. With no dispatcher, no toast is shown.
		/// </summary>
		private void WeatherCommunicationSource_Error(object sender, ErrorReceivedEventArgs e)
		{
			_weatherService.CurrentState = WeatherServiceState.Failing;
			_weatherService.Stop();
			RaiseButtonsAttributesChanged();

			var dispatcher = _windowService.GetMainApplicationWindow().Dispatcher;
			if (dispatcher == null) return;

			dispatcher.Invoke(new Action(() =>
				{
					if (e.UnderlyingException is NoDataReceivedInIntervalException)
					{
						var exc = e.UnderlyingException as NoDataReceivedInIntervalException;
						_weatherNotifier.ShowError(string.Format(
							@"The data has not been updated for the last {0} seconds. Review the Weather station connection.",
							exc.IntervalTimeInSeconds
							));
					}
					else if (e.UnderlyingException is NoWeatherDataFileFoundException)
					{
						var exc = e.UnderlyingException as NoWeatherDataFileFoundException;
						_weatherNotifier.ShowError(string.Format(@"Cannot find weather station data in source folder.
Folder: {0}"
							, exc.FolderName));
					}
					else if (e.UnderlyingException is UnableToReadDataFromWeatherStationException)
					{
						_weatherNotifier.ShowError(string.Format(@"Unable to read data from weather station.
Plesae, verify you still have permissions to access the folder."));
					}
					else if (e.UnderlyingException is UnableToValidateWeatherStationException)
					{
						_weatherNotifier.ShowError(string.Format(@"Unable to connect to weather station.
Plesae, verify the connection is stable."));
					}
					else if (e.UnderlyingException != null)
					{
						_weatherNotifier.ShowError(string.Format(@"{0}", e.UnderlyingException.Message));
					}
					else
					{
						_weatherNotifier.ShowError(string.Format(@"An unknown error occured with the weather station service. Please try again."));
					}
				}));
		}

		#endregion

		#region Weather view model properties

		/// <summary>
		/// The read-only properties expose values computed by the model and are refreshed through
		/// UpdateAllProperties.
		/// </summary>
		[ReadOnlyProperty]
		public double? AbsoluteHumidity { get { return _model.Weather.AbsoluteHumidity; } }

		[ReadOnlyProperty]
		public double DewPointFahrenheit { get { return _model.Weather.DewPointFahrenheit; } }

		[ReadOnlyProperty]
		public double DewPointCelsius { get { return _model.Weather.DewPointCelsius; } }

		/// <summary>
		/// The unit setters compare with string.Equals, so setting the current unit again raises no
		/// notification and no fuel calculation.
		/// </summary>
		[WriteableProperty]
		public string DewPointUnits
		{
			get { return _model.Weather.DewPointUnits; }
			set
			{
				if (string.Equals(DewPointUnits, value)) return;
				_model.Weather.DewPointUnits = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"DewPointUnits"));
			}
		}


		/// <summary>
		/// Notifies the Fahrenheit twin so the view rereads it from the model, then the two
		/// temperature error names, then itself.
		/// </summary>
		[WriteableProperty]
		public double FuelTemperatureCelsius
		{
			get { return _model.Weather.FuelTempCelsius; }
			set
			{
				if (FuelTemperatureCelsius == value) return;
				_model.Weather.FuelTempCelsius = value;
				NotifyOfPropertyChange(() => FuelTemperatureFahrenheit);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"FuelTemperatureCelsius"));
			}
		}

		/// <summary>
		/// Comparing nullable values means null and a number are unequal, so changing between them
		/// still updates the model.
		/// </summary>
		[WriteableProperty]
		public double? FuelTemperatureFahrenheit
		{
			get { return _model.Weather.FuelTempFahrenheit; }
			set
			{
				if (FuelTemperatureFahrenheit == value) return;
				_model.Weather.FuelTempFahrenheit = value;
				NotifyOfPropertyChange(() => FuelTemperatureCelsius);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"FuelTemperatureFahrenheit"));
			}
		}

		[WriteableProperty]
		public string FuelTemperatureUnits
		{
			get { return _model.Weather.FuelTempUnits; }
			set
			{
				if (string.Equals(FuelTemperatureUnits, value)) return;
				_model.Weather.FuelTempUnits = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"FuelTemperatureUnits"));
			}
		}

		/// <summary>
		/// Follows the same order as the fuel temperature pair: the other unit, both error names,
		/// then itself.
		/// </summary>
		[WriteableProperty]
		public double TemperatureCelsius
		{
			get { return _model.Weather.Celsius; }
			set
			{
				if (TemperatureCelsius == value) return;
				_model.Weather.Celsius = value;
				NotifyOfPropertyChange(() => TemperatureFahrenheit);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsius"));
			}
		}

		[WriteableProperty]
		public double? TemperatureFahrenheit
		{
			get { return _model.Weather.Fahrenheit; }
			set
			{
				if (TemperatureFahrenheit == value) return;
				_model.Weather.Fahrenheit = value;
				NotifyOfPropertyChange(() => TemperatureCelsius);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheit"));
			}
		}

		[WriteableProperty]
		public string TemperatureUnits
		{
			get { return _model.Weather.TempUnits; }
			set
			{
				if (string.Equals(TemperatureUnits, value)) return;
				_model.Weather.TempUnits = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureUnits"));
			}
		}


		/// <summary>
		/// Stored on FuelSystem rather than Weather, but it raises its notification through the
		/// same OnPropertyChanged, so it also triggers a fuel calculation.
		/// </summary>
		[WriteableProperty]
		public bool UseSGCorrection
		{
			get { return _model.FuelSystem.UseSGCorrection; }
			set
			{
				if (UseSGCorrection == value) return;
				_model.FuelSystem.UseSGCorrection = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"UseSGCorrection"));
			}
		}

		[WriteableProperty]
		public bool UseMSatADI
		{
			get { return _model.FuelSystem.UseMSatADI; }
			set
			{
				if (UseMSatADI == value) return;
				_model.FuelSystem.UseMSatADI = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"UseMSatADI"));
			}
		}

		[WriteableProperty]
		public bool FuelChiller
		{
			get { return _model.Weather.FuelChiller; }
			set
			{
				if (FuelChiller == value) return;
				_model.Weather.FuelChiller = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"FuelChiller"));
			}
		}


		/// <summary>
		/// Humidity raises both temperature error names as well as its own.
		/// </summary>
		[WriteableProperty]
		public double? RelativeHumidity
		{
			get { return _model.Weather.RelativeHumidity; }
			set
			{
				if (RelativeHumidity == value) return;
				_model.Weather.RelativeHumidity = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"RelativeHumidity"));
			}
		}

		/// <summary>
		/// Entering a pressure clears UseAltitude before storing the value, then notifies the other
		/// two pressure units and Altitude.
		/// </summary>
		[WriteableProperty]
		public double? PBar
		{
			get { return _model.Weather.PBar; }
			set
			{
				if (PBar == value) return;
				_model.Weather.UseAltitude = false;
				_model.Weather.PBar = value;
				NotifyOfPropertyChange(() => mmHg);
				NotifyOfPropertyChange(() => Altitude);
				NotifyOfPropertyChange(() => hPa);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"PBar"));
			}
		}

		/// <summary>
		/// Sets the same UseAltitude flag and notifies the other pressure units in the same way as
		/// PBar.
		/// </summary>
		[WriteableProperty]
		public double mmHg
		{
			get { return _model.Weather.mmHg; }
			set
			{
				if (mmHg == value) return;
				_model.Weather.UseAltitude = false;
				_model.Weather.mmHg = value;
				NotifyOfPropertyChange(() => PBar);
				NotifyOfPropertyChange(() => Altitude);
				NotifyOfPropertyChange(() => hPa);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"mmHg"));
			}
		}
		/// <summary>
		/// The opposite case: entering an altitude sets UseAltitude to true, then notifies all
		/// three pressure units and raises WeatherButtonError.
		/// </summary>
		[WriteableProperty]
		public double? Altitude
		{
			get { return _model.Weather.Altitude; }
			set
			{
				if (Altitude == value) return;
				_model.Weather.UseAltitude = true;
				_model.Weather.Altitude = value;
				NotifyOfPropertyChange(() => PBar);
				NotifyOfPropertyChange(() => mmHg);
				NotifyOfPropertyChange(() => hPa);
				OnPropertyChanged(new PropertyChangedEventArgs(@"WeatherButtonError"));
			}
		}

		[WriteableProperty]
		public string SelectedPressureUnit
		{
			get { return _model.Weather.PBarUnits; }
			set
			{
				if (string.Equals(SelectedPressureUnit, value)) return;
				_model.Weather.PBarUnits = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"SelectedPressureUnit"));
			}
		}

		/// <summary>
		/// Behaves like the PBar and mmHg setters, with UseAltitude cleared and the other units
		/// notified.
		/// </summary>
		[WriteableProperty]
		public double hPa
		{
			get { return _model.Weather.hPa; }
			set
			{
				if (hPa == value) return;
				_model.Weather.UseAltitude = false;
				_model.Weather.hPa = value;
				NotifyOfPropertyChange(() => PBar);
				NotifyOfPropertyChange(() => mmHg);
				NotifyOfPropertyChange(() => Altitude);
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureCelsiusError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"TemperatureFahrenheitError"));
				OnPropertyChanged(new PropertyChangedEventArgs(@"hPa"));
			}
		}

		#endregion

		/// <summary>
		/// The shared model, through which both mediator handlers write the station settings.
		/// </summary>
		public EvterexRacerModel Calculation
		{
			get { return _model; }
		}

		#region weather connection

		/// <summary>
		/// True only when the station is enabled on the model and the service is in the Failing
		/// state.
		/// </summary>
		[ReadOnlyProperty]
		public bool WeatherEnabledWithError
		{
			get { return _model.IsWeatherStationEnabled && this._weatherService.CurrentState == WeatherServiceState.Failing; }
		}

		/// <summary>
		/// Receiving counts as live whether or not the station is enabled; Updating counts only
		/// when it is enabled. The timer tick depends on this to decide whether to request data.
		/// </summary>
		[ReadOnlyProperty]
		public bool IsLiveData
		{
			get
			{
				return (this._weatherService.CurrentState == WeatherServiceState.Receiving ||
					(this._weatherService.CurrentState == WeatherServiceState.Updating && _model.IsWeatherStationEnabled));
			}
		}
		[ReadOnlyProperty]
		public bool IsUpdating
		{
			get { return _weatherService.CurrentState == WeatherServiceState.Updating && _model.IsWeatherStationEnabled; }
		}

		[ReadOnlyProperty]
		public bool IsConnecting
		{
			get { return _weatherService.CurrentState == WeatherServiceState.Connecting && _model.IsWeatherStationEnabled; }
		}

		/// <summary>
		/// Read from the service on every access, and renotified by each timer tick.
		/// </summary>
		[ReadOnlyProperty]
		public int TimeLeftToUpdate { get { return _weatherService.TimeLeftToUpdate; } }

		/// <summary>
		/// The setter skips equal values, so reassigning the same command raises nothing.
		/// </summary>
		public TryConnectWeatherStationCommand TryConnectWeatherStationCommand
		{
			get { return _tryConnectWeatherStationCommand; }
			set
			{
				if (Equals(_tryConnectWeatherStationCommand, value)) return;
				_tryConnectWeatherStationCommand = value;
				OnPropertyChanged(new PropertyChangedEventArgs(@"TryConnectWeatherStationCommand"));
			}
		}

		public ShowLeanoutsCommand ShowLeanoutsCommand { get { return _showLeanoutsCommand; } }

		#endregion

		#region edit boxes errors

		/// <summary>
		/// True if any recorded field currently fails its range check.
		/// </summary>
		[ReadOnlyProperty]
		public bool HasErrors { get { return errors.Any(item => item.Value); } }

		#region IDataErrorInfo interface

        /// <summary>
        /// WPF asks this for each bound property name. For names that IsFieldValid does not handle,
        /// this is the only place an entry, always false, is written to the errors map.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
					var errorInfo = IsFieldValid(columnName);

					// The whole-object lookup made by Error has a null key and is not recorded.
					if (columnName != null)
					{
						if (!string.IsNullOrEmpty(errorInfo))
							errors[columnName] = true;
						else
							errors[columnName] = false;
					}

					NotifyOfPropertyChange(() => HasErrors);
					return errorInfo;
				}
			}

			public string Error
			{
				get { return this[null]; }
			}

		#endregion

		/// <summary>
		/// With a value, it checks that candidate; without one, it checks the current property.
		/// Bounds are inclusive, and a null current value passes because comparisons with null are
		/// false. Example: RelativeHumidity 105 returns the range message and records true, while
		/// 100 returns an empty string and records false. Unknown names return early without
		/// touching the errors map.
		/// </summary>
		public string IsFieldValid(string columnName, double? value = null)
		{
			var result = string.Empty;
			switch (columnName)
			{
				case "FuelTemperatureFahrenheit":
					if ((value.HasValue && (value.Value < -50 || value.Value > 130)) ||
						(!value.HasValue && (FuelTemperatureFahrenheit < -50 || FuelTemperatureFahrenheit > 130)))
					{
						result = "Max range is -50°f - 130°f";
					}
					break;
				case "FuelTemperatureCelsius":
					if ((value.HasValue && (value.Value < -45.56 || value.Value > 54.44)) ||
						(!value.HasValue && (FuelTemperatureCelsius < -45.56 || FuelTemperatureCelsius > 54.44)))
					{
						result = "Max range is -45.56°c - 54.44°c";
					}
					break;
				case "TemperatureFahrenheit":
					if ((value.HasValue && (value.Value < 0 || value.Value > 130)) ||
						(!value.HasValue && (TemperatureFahrenheit < 0 || TemperatureFahrenheit > 130)))
					{
						result = "Max Range is 0°F - 130°f";
					}
					break;
				case "TemperatureCelsius":
					// The Celsius bounds are the Fahrenheit bounds converted: 0°F is about
					// -17.78°C and 130°F is about 54.44°C.
					if ((value.HasValue && (value.Value < -17.78 || value.Value > 54.44)) ||
						(!value.HasValue && (TemperatureCelsius < -17.78 || TemperatureCelsius > 54.44)))
					{
						result = "Max range is -17.78°c - 54.44°c";
					}
					break;
				case "RelativeHumidity":
					if ((value.HasValue && (value.Value < 0 || value.Value > 100)) ||
						(!value.HasValue && (RelativeHumidity < 0 || RelativeHumidity > 100)))
					{
						result = "Max range is 0% - 100%";
					}
					break;
				case "hPa":
					if ((value.HasValue && (value.Value < 778.8690 || value.Value > 1114.36)) ||
						(!value.HasValue && (hPa < 778.8690 || hPa > 1114.3605)))
					{
						result = "Max range is 778.869 hPa - 1114.3605 hPa";
					}
					break;
				case "mmHg":
					if ((value.HasValue && (value.Value < 584.2 || value.Value > 838.1970)) ||
						(!value.HasValue && (mmHg < 584.2 || mmHg > 838.1970)))
					{
						result = "Max range is 584.2 mmHg - 838.197 mmHg";
					}
					break;
				case "PBar":
					if ((value.HasValue && (value.Value < 23.0 || value.Value > 33.0)) ||
						(!value.HasValue && (PBar < 23.0 || PBar > 33.0)))
					{
						result = "Max range is 23.0 inHg - 33.0 inHg";
					}
					break;
				default:
					return string.Empty;
			}

			if (!string.IsNullOrEmpty(result))
				errors[columnName] = true;
			else
				errors[columnName] = false;

			NotifyOfPropertyChange(() => HasErrors);
			return result;
		}        
		#endregion

		/// <summary>
		/// Renotifies the four state-derived flags; call it through RaiseButtonsAttributesChanged
		/// so this runs on the UI thread.
		/// </summary>
		private void RaiseButtonAttributesChanged()
		{
			NotifyOfPropertyChange(() => WeatherEnabledWithError);
			NotifyOfPropertyChange(() => IsConnecting);
			NotifyOfPropertyChange(() => IsLiveData);
			NotifyOfPropertyChange(() => IsUpdating);
		}
	}
}
